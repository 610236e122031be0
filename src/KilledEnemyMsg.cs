/// <summary>
/// An enemy is done: killed, or gone after its hit.
/// </summary>
public class KilledEnemyMsg
{
    public readonly EnemyController Enemy;

    public KilledEnemyMsg(EnemyController enemy)
    {
        Enemy = enemy;
    }
}
