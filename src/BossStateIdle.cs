/*
 * Idle state: loops the idle animation and spawns both hands at x ±6, sliding each one to ±4.7
 * over one second. When the right hand arrives, the boss enters the attack state.
 */
using garlavio;
using DG.Tweening;
using UnityEngine;
public class BossStateIdle : IStateBossEnemy
{


    BossController enemy;
    public BossStateIdle(BossController _enemy)
    {
        enemy = _enemy;
    }
    public void StartState()
    {
        enemy.UpdateAnimBoss(enemy.idleAnimation,true);
        InitHand();

    }
    
   
    void InitHand()
    {
        enemy.leftHandObj = enemy.leftHand.Spawn(enemy.transform.parent, true);
        enemy.leftHandObj.transform.position = new Vector3(-6,0,0);
        enemy.leftHandObj.transform.DOMoveX(-4.7f,1);
        // The left hand is turned 180 degrees about y, mirroring it; the right hand is set to no
        // rotation.
        enemy.leftHandObj.transform.DORotate(new Vector3(0,180,0),0);
        enemy.rightHandObj = enemy.rightHand.Spawn(enemy.transform.parent, true);
        enemy.rightHandObj.transform.position = new Vector3(6,0,0);

        // Only the right hand's tween triggers the transition; both tweens last one second, so
        // both hands are in place by then.
        enemy.rightHandObj.transform.DOMoveX(4.7f,1).OnComplete(ToAttackState);
        enemy.rightHandObj.transform.DORotate(new Vector3(0,0,0),0);

        
    }
    void ToAttackState()
    {
        enemy.SwitchState(StateBossEnemy.Attack);
    }
   
   

}
