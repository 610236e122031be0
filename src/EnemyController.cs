/*
 * Base behavior for pooled Spine enemies. Each spawn resets hp, the flags and the move animation.
 * Update switches to the attack animation once the enemy is close enough to its destination, and
 * each completion of that animation sends HitPlayerMsg with the enemy's damage. Damage lowers hp
 * and kills at zero, and a special attack kills outright. A kill adds score, reports
 * KilledEnemyMsg and despawns the enemy when the die animation completes.
 */
using garlavio;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine;

public class EnemyController : MonoBehaviour,PlayerAttack,ISpawnHandler,IDespawnHandler
{
    /// <summary>
    /// Copied into hp on every spawn.
    /// </summary>
    public int hPDefaul;
    public int hp;
	public int damage;
	public float destinationDefault;
    [HideInInspector]
    public float destination;

    /// <summary>
    /// Cleared on despawn; the special-attack handler ignores an enemy while it is false.
    /// </summary>
    public bool checkSpawn;
	public GameObject HitEff;
    [Range(0.5f, 5f)]public float moveTime;
    [SpineAnimation("", "")] public string dieAnimation;
    [SpineAnimation("","")]
    public string moveAnimation;
	[SpineAnimation("","")]
    public string attackAnimation;
    public SkeletonAnimation skeletonAnimation;

    [HideInInspector]
    public bool isAttacking;

    public bool isDead;

    /// <summary>
    /// Holds the time scale from before a skill-delay pause, so resuming restores any speed set by
    /// SetMoveSpeed rather than 1.
    /// </summary>
    float pausedTimeScale = 1;
    
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public virtual void Awake()
    {

       // Added once per instance and removed only in OnDestroy, so these listeners stay active
       // through pool cycles.
       this.AddListener<SpecialAttackMsg>(HandleSpecialAttackMsg,-1);
       this.AddListener<SkillDelayMsg>(HandleSkillDelayMsg,-1);

       skeletonAnimation=GetComponent<SkeletonAnimation>();
    }

    public virtual void OnSpawn ()
    {
        GetComponent<BoxCollider2D>().enabled=true;
        skeletonAnimation.state.SetAnimation(0,moveAnimation, true);
		isAttacking=false;
        isDead=false;
        hp=hPDefaul;
		
    }

    void HandleSkillDelayMsg(SkillDelayMsg msg,object sender)
    {
        if(msg.DelayTrend==0)
        {
            // DelayTrend 0 freezes the enemy: the current time scale is kept for the resume
            // branch, then the skeleton and the transform's tweens are paused.
            pausedTimeScale = skeletonAnimation.timeScale;
            skeletonAnimation.timeScale = 0;
             transform.DOPause();
        }
        else
        {
            skeletonAnimation.timeScale = pausedTimeScale;
            transform.DOPlay();
        }
    }

    void HandleSpecialAttackMsg(SpecialAttackMsg message,object sender)
    {
        // isDead keeps an enemy that is already dying from being killed and scored a second time.
        if(checkSpawn&&!isDead)
        {
             KillEnemy();
        }
       
    }
   
    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    public virtual void Update()
    {
        // Compares absolute x values, so one check covers enemies coming from either side. With
        // destination -2, an enemy at x 2.05 or -2.05 passes, since 2.05 <= 2.1.
        float posX = Mathf.Abs(transform.position.x);
        if(posX<=Mathf.Abs(destination)+0.1f&&!isAttacking&&!isDead)
        {
            // Setting isAttacking first keeps this block from running again every frame and adding
            // the handler more than once.
            isAttacking=true;
            skeletonAnimation.AnimationName = attackAnimation;
            // HitPlayer runs each time the attack entry raises Complete, which for a looping entry
            // is every pass.
            skeletonAnimation.state.GetCurrent(0).Complete+=HitPlayer;
        }
    }
	public virtual void HitPlayer(TrackEntry hit)
	{
		this.SendMessage(new HitPlayerMsg(damage));
	}

   

    /// <summary>
    /// This function is called when the MonoBehaviour will be destroyed.
    /// </summary>
    void OnDestroy()
    {
        this.RemoveListener<SpecialAttackMsg>(HandleSpecialAttackMsg);    
        this.RemoveListener<SkillDelayMsg>(HandleSkillDelayMsg);   
    }

    /// <summary>
    /// Ignored once the enemy is dead. With hp 2, the second hit brings hp to 0 and kills; the hit
    /// effect spawns on every hit, including the last.
    /// </summary>
    public virtual void ApplyDamage()
    {
        if(isDead==false)
        {
            hp--;
        
        if(HitEff!=null)
        {
            GameObject hit = HitEff.Spawn(transform.parent, false);
            hit.transform.position=transform.position;
            
        }
        if(hp==0)
        {
           
            KillEnemy();
            
        }
        }
    }

	/// <summary>
	/// Moves a part along one jump arc to (directionAnim, -7) over timeAnim while adding rotateAnim
	/// degrees around z.
	/// </summary>
	public virtual void DieAnim (GameObject partAnim,float timeAnim,float rotateAnim,float jumpPowerAnim,float directionAnim)
	{
		partAnim.transform.DOJump(new Vector2(directionAnim,-7),jumpPowerAnim,1,timeAnim).SetEase(Ease.OutQuad);
		partAnim.transform.DORotate(new Vector3(0,0,rotateAnim),timeAnim,RotateMode.LocalAxisAdd);
	}

    /// <summary>
    /// isDead is set and the collider disabled before anything else, so later hits and special
    /// attacks are ignored. Completion of the die animation returns the enemy to the pool.
    /// </summary>
    public virtual void KillEnemy()
    {
        DispatcherEvent.Instance.Score++;
        isDead=true;
        transform.DOKill();
        GetComponent<BoxCollider2D>().enabled=false;
        skeletonAnimation.AnimationName = dieAnimation;
        skeletonAnimation.state.GetCurrent(0).Complete+=DespawnEnemy;
        
            this.SendMessage(new KilledEnemyMsg(this));
        
    }

    /// <summary>
    /// Skips the die animation, the score and KilledEnemyMsg, and sends the enemy straight back to
    /// the pool.
    /// </summary>
    public virtual void ForceKill()
    {
        
        transform.DOKill();
        gameObject.Despawn();
    }

    /// <summary>
    /// Detaches HitPlayer and DespawnEnemy from the current track entry and restores destination to
    /// its default for the next spawn.
    /// </summary>
    public virtual void OnDespawn()
    {
        checkSpawn=false;
        skeletonAnimation.state.GetCurrent(0).Complete-=HitPlayer;
        destination=destinationDefault;
         transform.rotation = new Quaternion(0,0,0,0);
        skeletonAnimation.state.GetCurrent(0).Complete-=DespawnEnemy;
        
    }

    void DespawnEnemy(TrackEntry trackEntry)
    {
        gameObject.Despawn();

    }

    public virtual void OnInitialized()
    {
    }


    /// <summary>
    /// A shorter moveTime goes with a faster skeleton: Speed0 sets 2 at 1.5x, Speed2 sets 1.5 at 2x
    /// and Speed3 sets 1 at 3x. Any other value leaves both unchanged.
    /// </summary>
    public virtual void SetMoveSpeed(SpeedType speed)
    {
        switch (speed)
        {
            case SpeedType.Speed0:
                moveTime=2;
                skeletonAnimation.timeScale = 1.5f;
            break;
            case SpeedType.Speed2:
                moveTime=1.5f;
                skeletonAnimation.timeScale = 2;
            break;
            case SpeedType.Speed3:
                moveTime=1;
                skeletonAnimation.timeScale = 3;
            break;
            default:
            break;
        }
    }


}
