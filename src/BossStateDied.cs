/*
 * Death sequence: puts an explosion at each side, despawns and clears both hands, reports the
 * kill, then sinks the boss to y -7 over three seconds and despawns it.
 */
using garlavio;
using DG.Tweening;
using UnityEngine;
public class BossStateDied : IStateBossEnemy
{
    BossController enemy;

    public BossStateDied(BossController _enemy)
    {
        enemy = _enemy;
    }
    public void StartState()
    {
        // The explosions are spawned before the hands are despawned because their parent is read
        // from the hand objects.
        GameObject handEx1 = enemy.HandExplosion.Spawn(enemy.leftHandObj.transform.parent, true);
        handEx1.transform.position = new Vector3(-3,0,0);

        GameObject handEx2 = enemy.HandExplosion.Spawn(enemy.rightHandObj.transform.parent, true);
        handEx2.transform.position = new Vector3(3,0,0);

        

        enemy.leftHandObj.Despawn();
        // Clearing the reference tells SkillHitBoss and ForceKill that no hands remain.
        enemy.leftHandObj=null;

        enemy.rightHandObj.Despawn();
        enemy.rightHandObj = null;
        

        enemy.SendMessage(new KilledEnemyMsg(enemy));
        enemy.transform.DOMoveY(-7,3).SetEase(Ease.Linear).OnComplete(()=>{
            enemy.gameObject.Despawn();
        });
    }
}
