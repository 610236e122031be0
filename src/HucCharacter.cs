/*
 * Runs a second Spine-animated player character with the same message listeners, raycast hit
 * detection and death jump as GarenCharacter, but with different animations, sounds and timing
 * rules. Rays are cast on every attack animation event, yet the miss penalty is checked only on
 * the event named "delay attack". The special attack chains the skillUp, xoay and skillDown
 * animations, each started from the previous one's Complete handler. The damage message goes out
 * on skillDown's "left skill" event. Hits blink the skeleton at HP 3 to 1 without changing skin,
 * and zero HP ends the game.
 */
using System;
using System.Collections;
using garlavio;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Spine;

public class HucCharacter : PlayerController
{
    /// <summary>
    /// First of the three chained special-attack animations; when it completes, xoayAnimation
    /// starts.
    /// </summary>
    [SpineAnimation] public string skillUpAnimation;
    /// <summary>
    /// Middle animation of the chain; when it completes, skillDownAnimation starts.
    /// </summary>
    [SpineAnimation] public string xoayAnimation;
    /// <summary>
    /// Last animation of the chain; its "left skill" event fires the skill, and its completion
    /// clears checkSkill.
    /// </summary>
    [SpineAnimation] public string skillDownAnimation;

    /// <summary>
    /// Left-swing hit count, summed over all the animation's events until the "delay attack" event
    /// reads it.
    /// </summary>
    private int numberLeftHit;
    private int numberRightHit;

    public SkeletonAnimation skeletonAnimation;

    private void Start()
    {
        // Listeners added here are removed with the same delegates in OnDestroy.
        this.AddListener<PlayerAttackMsg>(AttackCharacter);
        this.AddListener<HitPlayerMsg>(HPController);
        this.AddListener<SuicideMsg>(Suicide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        playerSkeleton = GetComponent<SkeletonAnimation>().skeleton;
        skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);

        // Clears the shared singleton flag so that this character starts able to take hits.
        AppSetting.Instance.checkImmortal = false;
    }

    public override void Suicide(SuicideMsg msg, object sender)
    {
        base.Suicide(msg, sender);
    }

    public override void AttackCharacter(PlayerAttackMsg message, object sender)
    {
        base.AttackCharacter(message, sender);
    }

    private void HPController(HitPlayerMsg message, object sender)
    {
        // Only Hp equal to 1 counts as a hit, and not while checkImmortal is set.
        if (message.Hp == 1 && !AppSetting.Instance.checkImmortal)
        {
            DecreaseHP();
        }
    }

    private void OnDestroy()
    {
        this.RemoveListener<PlayerAttackMsg>(AttackCharacter);
        this.RemoveListener<HitPlayerMsg>(HPController);
        this.RemoveListener<SuicideMsg>(Suicide);
    }

    public override void LeftAttack()
    {
        // Reset before the swing. Unlike GarenCharacter, the left swing here plays Attack1 and
        // returns to Idle2.
        numberLeftHit = 0;
        skeletonAnimation.state.SetAnimation(0, Attack1Animation, false);
        skeletonAnimation.state.GetCurrent(0).Event += OnEventLeftAttack;
        skeletonAnimation.state.GetCurrent(0).Complete += trackEntry =>
        {
            skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
        };
    }

    /// <summary>
    /// Rays are cast and hits counted on every event of the animation. Both rays start one unit
    /// above the character, reach Range units on layer 12, and point left (-1, 0) and up-left (-1,
    /// 1).
    /// </summary>
    private void OnEventLeftAttack(TrackEntry trackEntry, Spine.Event e)
    {
        RaycastHit2D[] hits;
        //vien ngang
        hits = Physics2D.RaycastAll(transform.position + new Vector3(0f, 1f, 1f), -new Vector2(1f, 0), Range, 1 << 12);
        // A collider crossed by both rays takes damage twice and adds 2 to the count.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                hits[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberLeftHit++;
            }
        }

        //vien xien 
        hits = Physics2D.RaycastAll(transform.position + new Vector3(0f, 1f, 1f), -new Vector2(1f, -1f), Range, 1 << 12);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                hits[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberLeftHit++;
            }
        }

        // The miss penalty uses the total from all events so far. If an earlier event hit one
        // enemy, the count here is 1 and no delay happens, even when this event's rays hit
        // nothing.
        if (e.Data.Name == "delay attack")
        {
            if (numberLeftHit == 0)
            {
                this.SendMessage(new AttackDelayMsg());
                StartCoroutine(DelayAnimation());
                SoundController.Instance.MissPunch();
            }
        }
    }

    /// <summary>
    /// Freezes the skeleton and shakes the transform for 0.4 s, then resumes the animation after
    /// AppSetting.delayAttackTime seconds.
    /// </summary>
    private IEnumerator DelayAnimation()
    {
        skeletonAnimation.timeScale = 0f;
        transform.DOShakePosition(0.4f, 0.2f, 100);
        yield return new WaitForSeconds(AppSetting.Instance.delayAttackTime);
        skeletonAnimation.timeScale = 1f;
    }

    public override void RightAttack()
    {
        // The right swing plays Attack2 and returns to Idle1.
        numberRightHit = 0;
        skeletonAnimation.state.SetAnimation(0, Attack2Animation, false);
        skeletonAnimation.state.GetCurrent(0).Event += OnEventRightAttack;
        skeletonAnimation.state.GetCurrent(0).Complete += trackEntry =>
        {
            skeletonAnimation.state.SetAnimation(0, Idle1Animation, true);
        };
    }

    /// <summary>
    /// Same as OnEventLeftAttack, with rays pointing right (1, 0) and up-right (1, 1).
    /// </summary>
    private void OnEventRightAttack(TrackEntry trackEntry, Spine.Event e)
    {
        RaycastHit2D[] hits;
        //vien ngang
        hits = Physics2D.RaycastAll(transform.position + new Vector3(0f, 1f, 1f), new Vector2(1f, 0f), Range, 1 << 12);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                hits[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberRightHit++;
            }
        }

        //vien xien 
        hits = Physics2D.RaycastAll(transform.position + new Vector3(0f, 1f, 1f), new Vector2(1f, 1f), Range, 1 << 12);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                hits[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberRightHit++;
            }
        }

        if (e.Data.Name == "delay attack")
        {
            if (numberRightHit == 0)
            {
                this.SendMessage(new AttackDelayMsg());
                StartCoroutine(DelayAnimation());
                SoundController.Instance.MissPunch();
            }
        }
    }

    public override void SpecialAttack()
    {
        // The chain starts only while HP is above zero, and checkSkill stays true until skillDown
        // completes.
        if (HP > 0)
        {
            AppSetting.Instance.checkSkill = true;
            // SkillDelayMsg(0) opens the skill window; OnHit later sends SkillDelayMsg(1).
            this.SendMessage(new SkillDelayMsg(0));

            //xoay
            skeletonAnimation.state.SetAnimation(0, skillUpAnimation, false);
            SoundController.Instance.HucYell();
            skeletonAnimation.state.GetCurrent(0)
                .Complete += OnCompletedSkillUp; //lam xong hieu den nay se chay; skilXoay se chay tiep
        }
    }

    /// <summary>
    /// Starts xoay from a coroutine rather than directly inside the Complete callback.
    /// </summary>
    private void OnCompletedSkillUp(TrackEntry trackEntry)
    {
        StartCoroutine(delaySkill());
    }

    private IEnumerator delaySkill()
    {
        // Even a zero-second wait suspends the coroutine, so xoay starts on a later frame instead
        // of inside the Spine callback.
        yield return new WaitForSeconds(0f);

        skeletonAnimation.state.SetAnimation(0, xoayAnimation, false);
        skeletonAnimation.state.GetCurrent(0).Complete += OnCompletedSkillXoay;
    }

    /// <summary>
    /// Both handlers subscribe on the new skillDown track entry, so they fire only for this
    /// playback.
    /// </summary>
    private void OnCompletedSkillXoay(TrackEntry trackEntry)
    {
        //tren troi thuc hien skill
        skeletonAnimation.state.SetAnimation(0, skillDownAnimation, false);
        skeletonAnimation.state.GetCurrent(0).Complete += OnCompletedSkillDown;
        skeletonAnimation.state.GetCurrent(0).Event += OnHit;
    }

    private void OnHit(TrackEntry trackEntry, Spine.Event e)
    {
        // Only this event fires the skill: it closes the skill window, sends SpecialAttackMsg and
        // plays the earthquake sound.
        if (e.Data.Name == "left skill")
        {
            this.SendMessage(new SkillDelayMsg(1));
            this.SendMessage(new SpecialAttackMsg());
            SoundController.Instance.TurnOnEarthQuake2Sound();
        }
    }

    /// <summary>
    /// End of the chain: releases checkSkill and returns to the looping Idle2 pose.
    /// </summary>
    private void OnCompletedSkillDown(TrackEntry trackEntry)
    {
        AppSetting.Instance.checkSkill = false;
        skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
    }

    //giam mau
    public override void DecreaseHP()
    {
        // HP drops before the shake and sound. From 4 HP, one hit leaves 3 and starts the blink,
        // and the fourth hit reaches 0.
        HP--;
        this.SendMessage(new ShakeCameraMsg(0.03f, 0.3f));
        SoundController.Instance.HitToGarenCharacter();
        // Later hits are ignored until ImmortalEff clears this flag; at 0 HP no blink starts, so
        // it stays set.
        AppSetting.Instance.checkImmortal = true;

        // HP 3, 2 and 1 all do the same thing: each starts one blink.
        if (HP == 3)
        {
            ImmortalEff();
        }
        else if (HP == 2)
        {
            ImmortalEff();
        }
        else if (HP == 1)
        {
            ImmortalEff();
        }

        // Slots are reset after every hit, the fatal one included.
        skeletonAnimation.skeleton.SetSlotsToSetupPose();
        if (HP == 0)
        {
            // On death it sends AttackDelayMsg, returns to idle and jumps to world (0, -8) over 1
            // s. It then sends GameOverMsg and destroys the object, which runs OnDestroy.
            this.SendMessage(new AttackDelayMsg());
            skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
            transform.DOJump(new Vector3(0f, -8f), 4f, 1, 1f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    this.SendMessage(new GameOverMsg());
                    Destroy(gameObject);
                });
        }
    }

    /// <summary>
    /// Same blink as in GarenCharacter, but with 10 yoyo loops of 0.1 s, so immunity lasts about 1
    /// s before checkImmortal is cleared.
    /// </summary>
    private void ImmortalEff()
    {
        DOTween.To(() =>
        {
            return playerSkeleton.GetColor();
        }, x =>
        {
            playerSkeleton.SetColor(x);
        }, new Color32(255, 255, 255, 0), 0.1f).SetEase(Ease.Linear).SetLoops(10, LoopType.Yoyo)
            .OnComplete(() =>
            {
                AppSetting.Instance.checkImmortal = false;
            });
    }
}
