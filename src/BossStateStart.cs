/*
 * Entry sequence: shakes the camera, puts the boss at y -7, raises it to -3.5 over two seconds and
 * then to -0.5 over one, while three Spine animations play in a chain. Each step subscribes to the
 * Complete event of the track entry it has just set, so the chain runs start, start1, start2 and
 * then the idle state.
 */
using garlavio;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine;
public class BossStateStart : IStateBossEnemy
{

    BossController enemy;

    public BossStateStart(BossController _enemy)
    {
        enemy = _enemy;
    }
    public void StartState()
    {
        enemy.SendMessage(new ShakeCameraMsg(0.03f, 3));

        enemy.transform.position = new Vector3(0, -7, 0);
        Start();
        SoundController.Instance.BossAlert();
        enemy.transform.DOMoveY(-3.5f, 2).SetEase(Ease.Linear).OnComplete(() =>
        {

            enemy.transform.DOMoveY(-0.5f, 1).SetEase(Ease.Linear);
        });
    }
    
    void Start()
    {
        enemy.UpdateAnimBoss(enemy.startAnimation, true);
        // The start entry loops, and Spine raises Complete at the end of each loop, so Start1 runs
        // after the first pass.
        enemy.skeletonAnimation.state.GetCurrent(0).Complete+=Start1;
    }
    void ShakeGround(TrackEntry trackEntry,Spine.Event e)
    {
        // Only Spine events named "rung", which start1 fires, trigger the stronger shake and the
        // second earthquake sound.
        if(e.Data.Name=="rung")
        {
            SoundController.Instance.TurnOnEarthQuake2Sound();
            enemy.SendMessage(new ShakeCameraMsg(0.07f, 1));
        }
    }
    void Start1(TrackEntry trackEntry)
    {
        enemy.UpdateAnimBoss(enemy.start1Animation, false);
        enemy.skeletonAnimation.state.GetCurrent(0).Event+=ShakeGround;
        enemy.skeletonAnimation.state.GetCurrent(0).Complete+=Start2;
    }
    void Start2(TrackEntry trackEntry)
    {
        enemy.UpdateAnimBoss(enemy.start2Animation, false);

        enemy.skeletonAnimation.state.GetCurrent(0).Complete+=ToIdleState;

    }
    void ToIdleState(TrackEntry trackEntry)
    {
     enemy.SwitchState(StateBossEnemy.Idle);
    }
}
