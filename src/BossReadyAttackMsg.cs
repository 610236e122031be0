/// <summary>
/// Empty signal sent by a boss hand when it is ready for the next round; BossController answers it
/// by entering the attack state.
/// </summary>
public class BossReadyAttackMsg
{
    public BossReadyAttackMsg()
    {
    }
}
