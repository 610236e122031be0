/// <summary>
/// Empty signal sent by a boss hand each time it takes damage; BossController subtracts 1 hp for
/// each one.
/// </summary>
public class HitBossMsg
{
    public HitBossMsg()
    {
    }
}
