/// <summary>
/// Carries the damage to deal to the player: an enemy's damage field, or 1 from a boss hand's
/// strike.
/// </summary>
public class HitPlayerMsg
 {
     public readonly int Hp;

     public HitPlayerMsg (int hp)
     {
         Hp = hp;
     }
}
