/*
 * Declares the messages the character sends, and a base character that routes attack messages.
 * AttackCharacter sends AttackTrend 0 and 1 to LeftAttack and RightAttack only while
 * AppSetting.checkSkill is false, and sends 2 to SpecialAttack at any time; other values do
 * nothing. The attack, HP and special methods are empty here, and PoppyController overrides them.
 */
using UnityEngine;
using garlavio;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class AttackDelayMsg
{
    public AttackDelayMsg()
    {
    }
}


public class SkillDelayMsg
{
    /// <summary>
    /// PoppyController sends 0 when its skill starts and 1 when its thunder appears.
    /// </summary>
    public readonly int DelayTrend;

    public SkillDelayMsg(int delayTrend)
    {
        DelayTrend = delayTrend;
    }
}

public class SuicideMsg
{
    public SuicideMsg()
    {
    }
}

public class SpecialAttackMsg
{
    public SpecialAttackMsg()
    {
    }
}

public class GameOverMsg
{
    public GameOverMsg()
    {
    }
}

public class PlayerController : MonoBehaviour
{
    public int Damage;

    public int HP;

    public float Range;
    
    public Skeleton playerSkeleton;

    [SpineAnimation]
    public string Idle1Animation;

    [SpineAnimation]
    public string Idle2Animation;

    [SpineAnimation]
    public string Attack1Animation;

    [SpineAnimation]
    public string Attack2Animation;

    public virtual void Suicide(SuicideMsg msg, object sender)
    {
        Destroy(gameObject);
    }

    public virtual void AttackCharacter(PlayerAttackMsg message, object sender)
    {
        if(message.AttackTrend == 0 && !AppSetting.Instance.checkSkill)
        {
            LeftAttack();
        }
        else if(message.AttackTrend == 1 && !AppSetting.Instance.checkSkill)
        {
            RightAttack();
        }
        else if(message.AttackTrend == 2)
        {
            SpecialAttack();
        }
    }

    public virtual void LeftAttack()
    {

    }

    public virtual void RightAttack()
    {

    }

    public virtual void DecreaseHP()
    {
        
    }

    public virtual void SpecialAttack()
    {

    }
}

/// <summary>
/// Anything the hero's attacks can hit.
/// </summary>
public interface PlayerAttack
{
    /// <summary>
    /// PoppyController calls this on every layer-12 collider its attack rays hit, so each such
    /// collider needs a component implementing it.
    /// </summary>
    void ApplyDamage();
}
