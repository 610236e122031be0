/*
 * Plays one character with Spine animations on track 0: ray-cast melee attacks against layer 12, a
 * timed thunder skill, and armour loss as HP falls. A left or right attack starts a one-shot
 * animation and runs its ray check on that animation's Spine event; hitting nothing sends
 * AttackDelayMsg and briefly freezes the skeleton. The special attack raises
 * AppSetting.checkSkill, plays skill-up, holds for 0.5 seconds while thunder effects appear, then
 * plays skill-down and clears the flag. A HitPlayerMsg with Hp 1 costs one HP unless
 * AppSetting.checkImmortal is set. Reaching 3, 2 or 1 HP swaps the skin and starts a flashing
 * grace period, and reaching 0 ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using garlavio;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class PoppyController : PlayerController
{
    [SpineAnimation]
    public string skillUpAnimation;

    [SpineAnimation]
    public string skillDownAnimation;

    private int numberLeftHit;

    private int numberRightHit;

    public SkeletonAnimation skeletonAnimation;

    public GameObject thunderEffect;

    public GameObject armorPart1;

    public GameObject armorPart2;

    public GameObject armorPart3;

    public GameObject shield;

    void Start()
    {
        this.AddListener<PlayerAttackMsg>(AttackCharacter);

        this.AddListener<HitPlayerMsg>(HPController);

        this.AddListener<SuicideMsg>(Suicide);

        skeletonAnimation = this.GetComponent<SkeletonAnimation>();
        // Cached for ImmortalEff's colour tween.
        playerSkeleton = GetComponent<SkeletonAnimation>().skeleton;
        skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
        // Reset on each spawn so the new instance can be hit from the start.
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

    void HPController(HitPlayerMsg message, object sender)
    {
        if(message.Hp == 1 && !AppSetting.Instance.checkImmortal)
        {
            DecreaseHP();
        }
    }

    void OnDestroy()
    {
        this.RemoveListener<PlayerAttackMsg>(AttackCharacter);

        this.RemoveListener<HitPlayerMsg>(HPController);

        this.RemoveListener<SuicideMsg>(Suicide);
    }

    public override void LeftAttack()
    {
        // Counts hits from both rays of this swing; it is zeroed here because OnEventLeftAttack
        // only adds to it.
        numberLeftHit = 0;
        skeletonAnimation.state.SetAnimation(0, Attack1Animation, false);
        // Handlers go on the track entry just created, so they belong to this swing only. Each
        // Spine event in the attack animation runs the ray check once.
        skeletonAnimation.state.GetCurrent(0).Event += OnEventLeftAttack;
        skeletonAnimation.state.GetCurrent(0).Complete += delegate
        {
            skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
        };
    }

    void OnEventLeftAttack(TrackEntry trackEntry, Spine.Event e)
    {
        // Rays start one unit above the character, and the z offset is dropped when the origin
        // becomes a Vector2. This ray goes straight left; the next goes along -(1, -1), which is
        // up-left at 45 degrees. Each is Range long and hits layer 12 only.
        RaycastHit2D[] hitTopLeft = Physics2D.RaycastAll(transform.position + new Vector3(0, 1, 1), -new Vector2(1, 0), Range, 1 << 12);

        for (int i = 0; i < hitTopLeft.Length; i++)
        {
            if (hitTopLeft[i].collider != null)
            {
                // Every hit collider must carry a PlayerAttack component; a collider crossed by
                // both rays is damaged and counted twice.
                hitTopLeft[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberLeftHit++;
            }
        }

        RaycastHit2D[] hitBottomLeft = Physics2D.RaycastAll(transform.position + new Vector3(0, 1, 1), -new Vector2(1, -1), Range, 1 << 12);

        for (int i = 0; i < hitBottomLeft.Length; i++)
        {
            if (hitBottomLeft[i].collider != null)
            {
                hitBottomLeft[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberLeftHit++;
            }
        }

        // A complete miss disables both UI attack buttons through AttackDelayMsg and freezes the
        // skeleton for the same delayAttackTime.
        if (numberLeftHit == 0)
        {
            this.SendMessage(new AttackDelayMsg());
            StartCoroutine(DelayAnimation());
            SoundController.Instance.MissAttack();
        }
    }

    IEnumerator DelayAnimation()
    {
        // Only this skeleton's animation pauses; the shake lasts 0.4 seconds with strength 0.2 and
        // fades out.
        skeletonAnimation.timeScale = 0;
        transform.DOShakePosition(0.4f, 0.2f, 100, 0, false, true);
        yield return new WaitForSeconds(AppSetting.Instance.delayAttackTime);
        skeletonAnimation.timeScale = 1;
    } 
    public override void RightAttack()
    {
        numberRightHit = 0;
        skeletonAnimation.state.SetAnimation(0, Attack2Animation, false);
        skeletonAnimation.state.GetCurrent(0).Event += OnEventRightAttack;
        skeletonAnimation.state.GetCurrent(0).Complete += delegate
        {
            skeletonAnimation.state.SetAnimation(0, Idle1Animation, true);
        };
    }

    void OnEventRightAttack(TrackEntry trackEntry, Spine.Event e)
    {
        // Mirrors the left attack: straight right, then along (1, 1), up-right at 45 degrees.
        RaycastHit2D[] hitTopRight = Physics2D.RaycastAll(transform.position + new Vector3(0, 1, 1), new Vector2(1, 0), Range, 1 << 12);

        for (int i = 0; i < hitTopRight.Length; i++)
        {
            if (hitTopRight[i].collider != null)
            {
                hitTopRight[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberRightHit++;
            }
        }

        RaycastHit2D[] hitBottomRight = Physics2D.RaycastAll(transform.position + new Vector3(0, 1, 1), new Vector2(1, 1), Range, 1 << 12);

        for (int i = 0;i < hitBottomRight.Length; i++)
        {
            if (hitBottomRight[i].collider != null)
            {
                hitBottomRight[i].collider.GetComponent<PlayerAttack>().ApplyDamage();
                SoundController.Instance.HitToEnemy();
                numberRightHit++;
            }
        }
        if(numberRightHit == 0)
        {
            this.SendMessage(new AttackDelayMsg());
            StartCoroutine(DelayAnimation());
            SoundController.Instance.MissAttack();
        }
    }

    public override void SpecialAttack()
    {
        // Skipped once HP has reached 0.
        if (HP > 0)
        {
            // Blocks left and right attacks in AttackCharacter until OnCompletedSkillDown clears
            // it.
            AppSetting.Instance.checkSkill = true;
            this.SendMessage(new SkillDelayMsg(0));
            skeletonAnimation.state.SetAnimation(0, skillUpAnimation, false);
            SoundController.Instance.DemaciaGirl();
            skeletonAnimation.state.GetCurrent(0).Complete += OnCompletedSkillUp;
        }
    }

    void OnCompletedSkillUp(TrackEntry trackEntry)
    {
        StartCoroutine(delaySkill());
    }

    IEnumerator delaySkill()
    {
        // Holds the skill-up pose while the thunder plays.
        skeletonAnimation.timeScale = 0;
        this.SendMessage(new SpecialAttackMsg());
        this.SendMessage(new SkillDelayMsg(1));
        // Positions are set in world space after spawning, giving eight strikes at x = ±0.5, ±1.5,
        // ±2.5 and ±3.5 along y = -0.5, wherever the character stands.
        GameObject thunderEffLeft1 = thunderEffect.Spawn(transform,true);
        thunderEffLeft1.transform.position= new Vector3(-0.5f, -0.5f, 0);

        GameObject thunderEffLeft2 = thunderEffect.Spawn(transform, true);
        thunderEffLeft2.transform.position = new Vector3(-1.5f, -0.5f, 0);

        GameObject thunderEffLeft3 = thunderEffect.Spawn(transform, true);
        thunderEffLeft3.transform.position = new Vector3(-2.5f, -0.5f, 0);

        GameObject thunderEffLeft4 = thunderEffect.Spawn(transform, true);
        thunderEffLeft4.transform.position = new Vector3(-3.5f, -0.5f, 0);

        GameObject thunderEffRight1 = thunderEffect.Spawn(transform, true);
        thunderEffRight1.transform.position = new Vector3(0.5f, -0.5f, 0);

        GameObject thunderEffRight2 = thunderEffect.Spawn(transform, true);
        thunderEffRight2.transform.position = new Vector3(1.5f, -0.5f, 0);

        GameObject thunderEffRight3 = thunderEffect.Spawn(transform, true);
        thunderEffRight3.transform.position = new Vector3(2.5f, -0.5f, 0);

        GameObject thunderEffRight4 = thunderEffect.Spawn(transform, true);
        thunderEffRight4.transform.position = new Vector3(3.5f, -0.5f, 0);

        SoundController.Instance.TurnOnThunderSound();
        // Scaled time, so a time scale of 0 also delays skill-down.
        yield return new WaitForSeconds(0.5f);
        skeletonAnimation.timeScale = 1;
        skeletonAnimation.state.SetAnimation(0, skillDownAnimation, false);
        skeletonAnimation.state.GetCurrent(0).Complete += OnCompletedSkillDown;
    }

    void OnCompletedSkillDown(TrackEntry trackEntry)
    {
        AppSetting.Instance.checkSkill = false;
        skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
    }

    void ExplosionArmor()
    {
        // Pieces are spawned under the character's parent at its position, so they fly free of the
        // character; armorPart1 and armorPart2 each supply two pieces.
        GameObject leg = armorPart3.Spawn(transform.parent, false);
        leg.transform.position = transform.position;

        GameObject backFoot = armorPart1.Spawn(transform.parent, false);
        backFoot.transform.position = transform.position;

        GameObject weapon = armorPart1.Spawn(transform.parent, false);
        weapon.transform.position = transform.position;

        GameObject frontFoot = armorPart2.Spawn(transform.parent, false);
        frontFoot.transform.position = transform.position;

        GameObject body = armorPart2.Spawn(transform.parent, false);
        body.transform.position = transform.position;

        // Integer Random.Range(0, 2) yields 0 or 1, so the leg lands 3 units left or right. Each
        // spin is 360 to 999 degrees.
        int i = Random.Range(0, 2);

        if(i == 1)
        {
            DieAnim(leg, 1, Random.Range(360, 1000), 7, -3);
        }
        else {  DieAnim(leg, 1, Random.Range(360, 1000), 7, 3); }

        DieAnim(backFoot, 1, Random.Range(360, 1000), 6, -2.5f);

        DieAnim(body, 1, Random.Range(360, 1000), 5, -2);

        DieAnim(frontFoot, 1, Random.Range(360, 1000), 5, 3);

        DieAnim(weapon, 1, Random.Range(360, 1000), 6, 2.5f);


    }

    void DieAnim(GameObject partAnim, float timeAnim, float rotateAnim, float jumpPowerAnim, float directionAnim)
    {
        // Jumps to the world point (direction, -7) in timeAnim seconds and despawns on landing,
        // while the rotation adds the spin on the local z axis over the same time.
        partAnim.transform.DOJump(new Vector2(directionAnim, -7), jumpPowerAnim, 1, timeAnim, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            partAnim.Despawn();
        });

        partAnim.transform.DORotate(new Vector3(0f, 0f, rotateAnim), timeAnim, RotateMode.LocalAxisAdd);
    }

    public override void DecreaseHP()
    {
        // Decrements this instance's HP field. With HP 4 the hits go to 3 (shield flies off,
        // skin4), 2 (armor bursts, skin2), 1 (armor bursts, skin3) and 0 (fall and game over).
        HP--;
        this.SendMessage(new ShakeCameraMsg(0.03f, 0.3f));
        SoundController.Instance.HitToPoppyCharacter();
        // Stays true until ImmortalEff's flashing ends, so further hits in that window are ignored
        // here and by GameUIScreen.
        AppSetting.Instance.checkImmortal = true;
        if (HP == 3)
        {
            GameObject shieldPart = shield.Spawn(transform.parent, false);
            shieldPart.transform.position = transform.position;
            int i = Random.Range(0, 2);
            if (i == 1)
            {
                DieAnim(shieldPart, 1, Random.Range(360, 1000), 6, 2.5f);
            }
            else { DieAnim(shieldPart, 1, Random.Range(360, 1000), 6, -2.5f); }

            skeletonAnimation.skeleton.SetSkin("skin4");
            skeletonAnimation.skeleton.SetSlotsToSetupPose();
            ImmortalEff();
        }
        else if (HP == 2)
        {
            ExplosionArmor();
            skeletonAnimation.skeleton.SetSkin("skin2");
            skeletonAnimation.skeleton.SetSlotsToSetupPose();
            ImmortalEff();
        }
        else if (HP == 1)
        {
            ExplosionArmor();
            skeletonAnimation.skeleton.SetSkin("skin3");
            skeletonAnimation.skeleton.SetSlotsToSetupPose();
            ImmortalEff();
        }
        if (HP == 0)
        {
            // Disables the attack buttons, then drops the character to world (0, -8) in a
            // one-second jump. GameOverMsg is sent before the object is destroyed.
            this.SendMessage(new AttackDelayMsg());
            skeletonAnimation.state.SetAnimation(0, Idle2Animation, true);
            //Jump up
            transform.DOJump(new Vector3(0, -8, 0), 4, 1, 1f, false).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                this.SendMessage(new GameOverMsg());
                Destroy(gameObject);
            });
        }
    }

    void ImmortalEff()
    {
        // Tweens the skeleton colour to transparent white over 0.1 seconds with 20 yoyo loops, 2
        // seconds in all. Because the loop count is even, it ends back at the starting colour, and
        // only then does checkImmortal clear.
        DOTween.To(() => playerSkeleton.GetColor(), x => playerSkeleton.SetColor(x), new Color32(255, 255, 255, 0), 0.1f).SetEase(Ease.Linear).SetLoops(20, LoopType.Yoyo).OnComplete(() =>
        {
            AppSetting.Instance.checkImmortal = false;
        });
    }
}
