/*
 * Attack state of the boss: each start fetches the hand controllers from the hand objects spawned
 * at that moment and has one of them, picked at random, shake and strike.
 */
using System;
using garlavio;
using DG.Tweening;
using Spine;
using UnityEngine;
public class BossStateAttack : IStateBossEnemy
{
    BossController enemy;

    BossHandController leftHandController;
    BossHandController rightHandController;

    public BossStateAttack(BossController _enemy)
    {
        enemy = _enemy;
    }
    public void StartState()
    {
         AttackPlayer();
    }
    void AttackPlayer()
    {
     // Range(0, 2) on ints gives 0 or 1, so exactly one hand attacks: 1 picks the left hand, 0 the
     // right.
     int rdHand = UnityEngine.Random.Range(0, 2);
     leftHandController = enemy.leftHandObj.GetComponent<BossHandController>();
     rightHandController = enemy.rightHandObj.GetComponent<BossHandController>();

      if (rdHand == 1)
        {
            leftHandController.ShakeToAttack();
        }
      else if(rdHand==0)
        {
            rightHandController.ShakeToAttack();
        }
      
     
 
    }
   

}
