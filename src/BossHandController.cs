using System.Collections;
using garlavio;
 using DG.Tweening;
using UnityEngine;
using DG.Tweening.Core;
/// <summary>
/// A boss hand: shakes, lunges at the player, returns, and recoils when hit.
/// </summary>
public class BossHandController : MonoBehaviour,PlayerAttack,IDespawnHandler,ISpawnHandler
{
   
    public float speed;
    public float startPos;
    public float posCanAttack;
    public float posCantAttack;
    public float destination;
    bool checkFirstApplyDamage;
    bool checkSpawn;
    bool checkAttack;

    Sequence recoilSequence;

    /// <summary>
    /// Priority 1000, compared with -1 elsewhere, so it runs in a different order from other
    /// SpecialAttackMsg listeners. It cancels any strike in progress and recoils to posCantAttack.
    /// No ReadyToAttack follows, so the boss's own skill handler restarts the attack.
    /// </summary>
    void HandleSpecialAttackMsg(SpecialAttackMsg msg,object sender)
    {
        transform.DOKill();
        checkAttack=false;
        // A killed sequence takes no more tweens, so each recoil gets a new one.
        recoilSequence.Kill();
        recoilSequence=DOTween.Sequence();
        recoilSequence.Append(transform.DOMoveX(posCantAttack,.2f).SetEase(Ease.OutQuad)).Append(transform.DOMoveX(startPos,.2f).SetDelay(0.5f).SetEase(Ease.OutQuad));
        
        HitEff();

    }

    /// <summary>
    /// DelayTrend 0 pauses this hand's tweens; any other value resumes them.
    /// </summary>
    void HandleSkillDelayMsg(SkillDelayMsg msg,object sender)
    {
        if(msg.DelayTrend==0)
        {
            transform.DOPause();
        }
        else
        {
            transform.DOPlay();
        }
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
    }

    void HitEff()
    {
        SpriteRenderer myRender = GetComponent<SpriteRenderer>();
        // 10 yoyo loops of 0.1s, about 1s of flashing, ending back at the original colour.
        myRender.DOColor(new Color32(255,255,255,0),0.1f).SetEase(Ease.Linear).SetLoops(10,LoopType.Yoyo);
    }

    public void OnSpawn()
    {
        // checkSpawn stays true and is never cleared here, so it gates AttackPlayer only until the
        // first spawn.
        checkSpawn=true;
        recoilSequence=DOTween.Sequence();
        recoilSequence.Play();

        checkFirstApplyDamage=true;
        checkAttack=false;
        this.AddListener<SpecialAttackMsg>(HandleSpecialAttackMsg,1000);
        this.AddListener<SkillDelayMsg>(HandleSkillDelayMsg,-1);

    }
    public void ShakeToAttack()
    {
        checkAttack=true;
        // Waits 1s, shakes for 0.6s, then lunges.
        transform.DOShakePosition(0.6f,0.2f,100,0)
        .OnComplete(MoveToAttack)
        .SetDelay(1);
    }
    public void MoveToAttack()
    {
        transform.DOMoveX(destination,speed).SetEase(Ease.Flash).OnComplete(AttackPlayer);
    }
    void AttackPlayer()
    {
        if(checkSpawn)
        {
             // The strike damages the player by 1 at the end of the lunge, whether or not the hand
             // was hit.
             this.SendMessage(new HitPlayerMsg(1));
            transform.DOMoveX(startPos,0.3f).SetDelay(0.5f).OnComplete(()=>{StartCoroutine(ReadyToAttack());

            });
        }
       
    }

    /// <summary>
    /// Waits 0.1s less than delayAttackTime before asking for the next round; only the hand that
    /// attacked asks, once a round.
    /// </summary>
    IEnumerator ReadyToAttack()
    {
        yield return new WaitForSeconds(AppSetting.Instance.delayAttackTime-0.1f);
        if(checkAttack)
        {
            checkAttack=false;
            this.SendMessage(new BossReadyAttackMsg());
        }
    }


    /// <summary>
    /// Random recoil. The first "1" result since the last reset sends the hand to posCanAttack; the
    /// next "1" flips back to posCantAttack, so the two alternate. A 0 always goes to
    /// posCantAttack. Every branch ends by asking for a new attack if this hand was attacking.
    /// </summary>
    public void ApplyDamage()
    {
        HitEff();
        transform.DOKill();
        int rd = UnityEngine.Random.Range(0,2);
        if(rd==1&&checkFirstApplyDamage)
        {
            checkFirstApplyDamage=false;
            recoilSequence.Kill();
            recoilSequence=DOTween.Sequence();
            recoilSequence.Append(transform.DOMoveX(posCanAttack,.2f).SetEase(Ease.OutQuad)).Append(transform.DOMoveX(startPos,.2f).SetDelay(0.5f).SetEase(Ease.OutQuad).OnComplete(()=>{
        
            StartCoroutine(ReadyToAttack());
    
                }));
        }
        else if(rd==0)
        {
            recoilSequence.Kill();
            recoilSequence=DOTween.Sequence();
            recoilSequence.Append(transform.DOMoveX(posCantAttack,.2f).SetEase(Ease.OutQuad)).Append(transform.DOMoveX(startPos,.2f).SetDelay(0.5f).SetEase(Ease.OutQuad).OnComplete(()=>{
        
            StartCoroutine(ReadyToAttack());
    
                }));
        }
        else if(rd==1&&checkFirstApplyDamage==false)
        {
            checkFirstApplyDamage=true;
            recoilSequence.Kill();
            recoilSequence=DOTween.Sequence();
            recoilSequence.Append(transform.DOMoveX(posCantAttack,.2f).SetEase(Ease.OutQuad)).Append(transform.DOMoveX(startPos,.2f).SetDelay(0.5f).SetEase(Ease.OutQuad).OnComplete(()=>{
        
            StartCoroutine(ReadyToAttack());
    
                }));

        }

        // Boss hp drops on every hand hit, in any branch.
        this.SendMessage(new HitBossMsg());
   
    }

     /// <summary>
     /// Stops tweens and coroutines so that a despawned hand cannot send a late BossReadyAttackMsg.
     /// </summary>
     public void OnDespawn()
     {
         recoilSequence.Kill();
        transform.DOKill();
         StopAllCoroutines();
        this.RemoveListener<SpecialAttackMsg>(HandleSpecialAttackMsg);
        this.RemoveListener<SkillDelayMsg>(HandleSkillDelayMsg);

     }


   
    
}
