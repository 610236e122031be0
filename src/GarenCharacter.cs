/*
 * Runs a Spine-animated player character that listens for attack, hit and suicide messages, plays
 * left, right and special attack animations, and finds hits by raycasting on animation events.
 * Left and right swings cast a horizontal ray and a diagonal ray against layer 12 and damage each
 * PlayerAttack they cross. A swing that hits nothing freezes the animation and shakes the
 * character. Incoming hits lower HP, change the skin at 2 and 1 remaining, throw armor pieces and
 * blink the skeleton while the shared AppSetting.checkImmortal flag blocks further hits. At zero
 * HP the character jumps toward (0, -8), sends GameOverMsg and destroys itself.
 */
using System;
using System.Collections;
using garlavio;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Spine;

public class GarenCharacter : PlayerController
{
    /// <summary>
    /// Played by SpecialAttack; its event named "skill" triggers the skill effect.
    /// </summary>
    [SpineAnimation] public string SkillAnimation;
    /// <summary>
    /// Prefab spawned from the pool under this transform when the skill event fires.
    /// </summary>
    public GameObject SkillEff;

    //--- effect bo giap
    public GameObject armorPart1;
    /// <summary>
    /// Each ExplosionArmor call spawns armorPart1 three times and armorPart2 twice.
    /// </summary>
    public GameObject armorPart2;

    /// <summary>
    /// Counts hits in the current left swing; it is reset when the swing starts and read after each
    /// animation event to detect a miss.
    /// </summary>
    private int numberLeftHit;
    /// <summary>
    /// Same as numberLeftHit, for the right swing.
    /// </summary>
    private int numberRightHit;

    public SkeletonAnimation skeletonAnimation;

    private void Start()
    {
        // The listeners added here are removed in OnDestroy with the same delegates, so the two
        // lists must stay in step.
        this.AddListener<PlayerAttackMsg>(AttackCharacter);
        this.AddListener<HitPlayerMsg>(HPController);
        this.AddListener<SuicideMsg>(Suicide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // playerSkeleton is the inherited field whose colour ImmortalEff tweens.
        playerSkeleton = GetComponent<SkeletonAnimation>().skeleton;
        skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);

        // The flag lives on a shared singleton, so it is cleared here to make sure the new
        // character can take hits.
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
        // Only a message carrying Hp equal to 1 counts as a hit, and it is ignored while an
        // earlier hit's blink keeps checkImmortal set.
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
        // Reset before the animation starts, so the miss check counts only this swing's hits.
        numberLeftHit = 0;
        skeletonAnimation.state.SetAnimation(0, Attack2Animation, false);
        // The handlers attach to this track entry, so they fire only during this playback of the
        // attack animation.
        skeletonAnimation.state.GetCurrent(0).Event += OnEventLeftAttack;
        skeletonAnimation.state.GetCurrent(0).Complete += trackEntry =>
        {
            skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
        };
    }

    private void OnEventLeftAttack(TrackEntry trackEntry, Spine.Event e)
    {
        // Both rays start one unit above the character and reach Range units, hitting only layer
        // 12. The z of 1 is dropped by the 2D cast. This ray points straight left (-1, 0) and the
        // next one up-left (-1, 1).
        RaycastHit2D[] hits;
        //vien ngang
        hits = Physics2D.RaycastAll(transform.position + new Vector3(0f, 1f, 1f), -new Vector2(1f, 0), Range, 1 << 12);
        // A collider crossed by both rays is damaged and counted once per ray, so one enemy can
        // add 2 to numberLeftHit.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                SoundController.Instance.HitToEnemy();
                hits[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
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

        // This runs after every event of the animation, whatever its name, and acts only when
        // neither ray has hit anything since the swing began.
        if (numberLeftHit == 0)
        {
            this.SendMessage(new AttackDelayMsg());  //garen animation delay
            StartCoroutine(DelayAnimation());
            SoundController.Instance.MissAttack();
        }
    }

    /// <summary>
    /// Pauses the skeleton by zeroing its time scale and shakes the transform for 0.4 s with
    /// strength 0.2. The animation resumes after AppSetting.delayAttackTime seconds, independently
    /// of the shake.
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
        // Mirror of LeftAttack that plays Attack1 and returns to Idle1 instead of Idle2.
        numberRightHit = 0;
        skeletonAnimation.state.SetAnimation(0, Attack1Animation, false);
        skeletonAnimation.state.GetCurrent(0).Event += OnEventRightAttack;
        skeletonAnimation.state.GetCurrent(0).Complete += trackEntry =>
        {
            skeletonAnimation.state.SetAnimation(0, Idle1Animation, true);
        };
    }

    /// <summary>
    /// Same as OnEventLeftAttack, but the rays point right (1, 0) and up-right (1, 1).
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
                SoundController.Instance.HitToEnemy();
                hits[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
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

        if (numberRightHit == 0)
        {
            this.SendMessage(new AttackDelayMsg());
            StartCoroutine(DelayAnimation());
            SoundController.Instance.MissAttack();
        }
    }

    public override void SpecialAttack()
    {
        // A character with no HP left cannot start the skill.
        if (HP > 0)
        {
            // checkSkill stays true until the animation's "skill" event. SkillDelayMsg(0) opens
            // that window and SkillDelayMsg(1) closes it.
            AppSetting.Instance.checkSkill = true;
            SoundController.Instance.DemaciaBoy();
            this.SendMessage(new SkillDelayMsg(0));
            skeletonAnimation.state.SetAnimation(0, SkillAnimation, false);
            skeletonAnimation.state.GetCurrent(0).Complete += trackEntry =>
            {
                skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
            };

            skeletonAnimation.state.GetCurrent(0).Event += OnEventCompletedSkill;
        }
    }

    private void OnEventCompletedSkill(TrackEntry trackEntry, Spine.Event e)
    {
        // Other events of the skill animation are ignored.
        if (e.Data.Name == "skill")
        {
            SoundController.Instance.TurnOnStormSound();
            this.SendMessage(new SpecialAttackMsg());
            // The effect is pooled and parented to this transform; the false argument goes
            // straight to the pooling call.
            PoolingMasterExtensions.Spawn(SkillEff, transform, false);
            this.SendMessage(new SkillDelayMsg(1));
            AppSetting.Instance.checkSkill = false;
        }
    }

    private void ExplosionArmor()
    {
        // The pieces are pooled under the parent and then moved to the character's world position.
        // Only the first piece picks its side at random; the others always land at x -2.5, -2, 3
        // and 2.5.
        GameObject PartAnim1 = PoolingMasterExtensions.Spawn(armorPart1, transform.parent, false);
        PartAnim1.transform.position = transform.position;

        GameObject PartAnim3 = PoolingMasterExtensions.Spawn(armorPart1, transform.parent, false);
        PartAnim3.transform.position = transform.position;

        GameObject PartAnim5 = PoolingMasterExtensions.Spawn(armorPart1, transform.parent, false);
        PartAnim5.transform.position = transform.position;

        GameObject PartAnim2 = PoolingMasterExtensions.Spawn(armorPart2, transform.parent, false);
        PartAnim2.transform.position = transform.position;

        GameObject PartAnim4 = PoolingMasterExtensions.Spawn(armorPart2, transform.parent, false);
        PartAnim4.transform.position = transform.position;

        // Random.Range with int bounds excludes the upper bound, so direction is 0 or 1 and the
        // first piece lands at x -3 or 3 with even odds.
        int direction = UnityEngine.Random.Range(0, 2);
        if (direction == 1)
        {
            // Spin angles are ints from 360 to 999 degrees, so every piece turns at least one full
            // circle.
            DieAnim(PartAnim1, 1f, UnityEngine.Random.Range(360, 1000), 7f, -3f);
        }
        else
        {
            DieAnim(PartAnim1, 1f, UnityEngine.Random.Range(360, 1000), 7f, 3f);
        }
        DieAnim(PartAnim3, 1f, UnityEngine.Random.Range(360, 1000), 6f, -2.5f);
        DieAnim(PartAnim2, 1f, UnityEngine.Random.Range(360, 1000), 5f, -2f);
        DieAnim(PartAnim4, 1f, UnityEngine.Random.Range(360, 1000), 5f, 3f);
        DieAnim(PartAnim5, 1f, UnityEngine.Random.Range(360, 1000), 6f, 2.5f);
    }

    /// <summary>
    /// Moves the piece in one arc of height jumpPowerAnim to the world point (directionAnim, -7)
    /// over timeAnim seconds, then returns it to the pool. Meanwhile it adds rotateAnim degrees
    /// about z over the same time. The target is absolute, not an offset: with directionAnim -3 the
    /// piece ends at (-3, -7) wherever the character stood.
    /// </summary>
    private void DieAnim(GameObject partAnim, float timeAnim, float rotateAnim, float jumpPowerAnim, float directionAnim)
    {
        partAnim.transform
            .DOJump(new Vector2(directionAnim, -7), jumpPowerAnim, 1, timeAnim)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                PoolingMasterExtensions.Despawn(partAnim);
            });

        partAnim.transform
            .DORotate(new Vector3(0, 0, rotateAnim), timeAnim, RotateMode.LocalAxisAdd);
    }

    //giam mau
    public override void DecreaseHP()
    {
        // HP drops by one before the branches read it. From 3 HP, the first hit leaves 2 and shows
        // skins2, the second leaves 1 and shows skins3, and the third reaches 0.
        this.SendMessage(new ShakeCameraMsg(0.03f, 0.3f));
        SoundController.Instance.HitToGarenCharacter();
        HP--;
        // Set before any effect so that later HitPlayerMsg messages are ignored. ImmortalEff's
        // completion clears it, but the zero-HP branch never starts ImmortalEff, so it stays set.
        AppSetting.Instance.checkImmortal = true;
        if (HP == 2)
        {
            ExplosionArmor();
            skeletonAnimation.skeleton.SetSkin("skins2");
            // Resetting the slots after SetSkin makes the new skin's attachments show at once.
            skeletonAnimation.skeleton.SetSlotsToSetupPose();
            ImmortalEff();
        }
        else if (HP == 1)
        {
            ExplosionArmor();
            skeletonAnimation.skeleton.SetSkin("skins3");
            skeletonAnimation.skeleton.SetSlotsToSetupPose();
            ImmortalEff();
        }

        if (HP == 0)
        {
            skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
            this.SendMessage(new AttackDelayMsg());
            // One 1 s jump of height 4 to world (0, -8). Only on landing is GameOverMsg sent and
            // the object destroyed, which also runs OnDestroy and removes the listeners.
            transform.DOJump(new Vector3(0f, -8f), 4f, 1, 1f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    this.SendMessage(new GameOverMsg());
                    Destroy(gameObject);
                });
        }
    }

    private void ImmortalEff()
    {
        // Tweens the skeleton colour toward transparent white for 0.1 s and back, in 20 yoyo
        // loops. The blink lasts about 2 s and, with an even loop count, ends on the starting
        // colour; only then is the immortality flag cleared.
        DOTween.To(() =>
        {
            return playerSkeleton.GetColor();
        }, x =>
        {
            playerSkeleton.SetColor(x);
        }, new Color32(255, 255, 255, 0), 0.1f).SetEase(Ease.Linear).SetLoops(20, LoopType.Yoyo)
            .OnComplete(() =>
            {
                AppSetting.Instance.checkImmortal = false;
            });
    }
}
