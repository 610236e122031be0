/*
 * Runs a boss enemy as a small state machine made of four state objects, which are created once in
 * Awake and reused on every spawn. OnSpawn registers the message listeners, restores hp and
 * selects the start state, and OnInitialized then runs it. The start state moves on to idle, which
 * spawns the hands, and idle moves on to attack. After that the hands drive the changes:
 * BossReadyAttackMsg starts another attack round, while HitBossMsg and SpecialAttackMsg take hp
 * and switch to the died state at zero. The base movement, damage and speed overrides are left
 * empty.
 */
using garlavio;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine;
public class BossController : EnemyController,IDespawnHandler,ISpawnHandler
{
    [SpineAnimation("","")]public string startAnimation;
    [SpineAnimation("","")]public string start1Animation;
    [SpineAnimation("","")]public string start2Animation;
    [SpineAnimation("","")]public string idleAnimation;
    public GameObject leftHand;
    [HideInInspector]public GameObject leftHandObj;
    public GameObject rightHand;
    [HideInInspector]public GameObject rightHandObj;
    public GameObject HandExplosion;
    /// <summary>
    /// Set by OnSpawn and SwitchState; it is null until the first spawn, so OnInitialized depends
    /// on OnSpawn having run first.
    /// </summary>
    IStateBossEnemy currentStateBoss;
    public BossStateAttack stateAttack;
    public BossStateStart stateStart;
    public BossStateIdle stateIdle;
    public BossStateDied stateDied;
    /// <summary>
    /// Replaces the base Awake without calling it, so the base SpecialAttackMsg and SkillDelayMsg
    /// listeners are never added; the boss adds its own listeners in OnSpawn.
    /// </summary>
    public override void Awake()
    {

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        stateAttack = new BossStateAttack(this);
        stateDied = new BossStateDied(this);
        stateIdle = new BossStateIdle(this);
        stateStart = new BossStateStart(this);
    }
    void HandleAttackPlayer(BossReadyAttackMsg msg,object sender)
    {

        SwitchState(StateBossEnemy.Attack);

    }
    public override void ApplyDamage()
    {

    }
    /// <summary>
    /// Acts only while leftHandObj is set, that is, between idle spawning the hands and died
    /// clearing them. Each hit costs 2 hp: from 3 hp the boss drops to 1 and starts another attack;
    /// from 2 or 1 hp it reaches 0 or below and dies.
    /// </summary>
    void SkillHitBoss(SpecialAttackMsg msg,object sender)
    {
        if(leftHandObj!=null)
        {
            hp-=2;
            if(hp<=0)
            {
                SwitchState(StateBossEnemy.Died);
            }
            else
            {
                SwitchState(StateBossEnemy.Attack);
                
            }

        }
    }
   
    /// <summary>
    /// Each hand hit costs 1 hp, and death fires when hp passes from 1 to exactly 0.
    /// </summary>
    public void HitBoss(HitBossMsg msg, object sender)
    {
        

        hp--;
        if (hp == 0)
        {
            SwitchState(StateBossEnemy.Died);
        }

       
    }

     /// <summary>
     /// Left empty so the base distance check never switches the boss to an attack animation.
     /// </summary>
     public override void Update()
     {
     }
    /// <summary>
    /// The hands exist only while leftHandObj is set, and both hand references are set and cleared
    /// together.
    /// </summary>
    public override void ForceKill()
    {
        
        gameObject.Despawn();
        
        if(leftHandObj!=null)
        {
            leftHandObj.Despawn();
            rightHandObj.Despawn();
        }
    }
    public void UpdateAnimBoss(string _name,bool _loop)
    {
        skeletonAnimation.state.SetAnimation(0,_name,_loop);
    }
    /// <summary>
    /// A value with no matching case leaves currentStateBoss as it is, so the current state is
    /// started again.
    /// </summary>
    public void SwitchState(StateBossEnemy _state)
    {
        switch (_state)
        {
            case StateBossEnemy.Attack:
                currentStateBoss = stateAttack;
                break;
            case StateBossEnemy.Died:
                currentStateBoss = stateDied;
                break;
            case StateBossEnemy.Start:
                currentStateBoss = stateStart;
                break;
            case StateBossEnemy.Idle:
                currentStateBoss = stateIdle;
                break;
            default:
                break;

        }
        currentStateBoss.StartState();
     }
    public override void OnInitialized()
    {
        currentStateBoss.StartState();
    }
    /// <summary>
    /// Does not call the base OnSpawn, so the base collider and move-animation setup are skipped.
    /// The start state is only selected here; OnInitialized is what runs it.
    /// </summary>
    public override void OnSpawn()
     {
        this.AddListener<BossReadyAttackMsg>(HandleAttackPlayer,-1);
        this.AddListener<HitBossMsg>(HitBoss,-1);
        this.AddListener<SpecialAttackMsg>(SkillHitBoss,-1);
        SoundController.Instance.TurnOnEarthQuake1Sound();
        currentStateBoss = stateStart;
        hp=hPDefaul;
     }
     public void ApplyDamageBoss()
     {

     }
     /// <summary>
     /// The base call clears checkSpawn and resets destination and rotation. The removals pair with
     /// the additions in OnSpawn, so a reused instance never listens twice.
     /// </summary>
     public override void OnDespawn()
     {
        base.OnDespawn();
        this.RemoveListener<BossReadyAttackMsg>(HandleAttackPlayer);
         this.RemoveListener<HitBossMsg>(HitBoss);
        this.RemoveListener<SpecialAttackMsg>(SkillHitBoss);
     }
     public override void SetMoveSpeed(SpeedType speed)
     {

     }
}

public enum StateBossEnemy
{
    Start,
    Idle,
    Attack,
    Died
}

public interface IStateBossEnemy
{
    void StartState();
}
