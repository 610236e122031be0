/// <summary>
/// Empty message type with no data; its arrival alone is the signal.
/// </summary>
public class SkillHitBossMsg
{
    public SkillHitBossMsg()
    {
    }
}
