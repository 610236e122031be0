/*
 * Runs the in-game HUD: the Play button, score text, health bar, attack buttons and special attack
 * cooldown. Pressing Play or a replay event runs Initialized, which restores the cooldown icon,
 * health, score and buttons and sends StartSpawningMsg. The attack buttons send PlayerAttackMsg,
 * and an AttackDelayMsg disables both basic buttons for AppSetting.delayAttackTime. Surrender is
 * gated by the shared AppSetting.checkSurrender flag: Initialized sets it, and Escape or the pause
 * button clear it as they send SurrenderMsg, so at most one surrender goes out per round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using garlavio;
using DG.Tweening;

public class GameUIScreen : ScreenController
{
    public Button LeftAttackBtn;

    public Button RightAttackBtn;

    public GameObject PlayBtn;

    public GameObject HUD;

    public Text Score;

    public Image SpecialAttack;

    public GameObject EffSpecialAttack1;

    public GameObject EffSpecialAttack2;

    public Slider PlayerHealth;

    public ParticleSystem cooldownEff;

    private bool checkScale;

    private bool checkSpecialAttack = true;

    public override float OnStartScreen(GameScreen lastScreen)
    {
        // Replay is hooked only while this screen is current; OnEndScreen unhooks it after
        // restoring the Play button and hiding the HUD.
        DataManager.Instance.InforReplay += Replay;
        return base.OnStartScreen(lastScreen);
    }

    public override float OnEndScreen(GameScreen currentScreen)
    {
        PlayBtn.SetActive(true);
        HUD.SetActive(false);

        DataManager.Instance.InforReplay -= Replay;
        return base.OnEndScreen(currentScreen);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && AppSetting.Instance.checkSurrender)
        {
            this.SendMessage(new SurrenderMsg());
            AppSetting.Instance.checkSurrender = false;
        }
    }

    public void OnClickedPauseBtn()
    {
        SoundController.Instance.ClickBtn();
        if(AppSetting.Instance.checkSurrender)
        {
            this.SendMessage(new SurrenderMsg());
            AppSetting.Instance.checkSurrender = false;
        }
    }

    void Start()
    {
        DispatcherEvent.Instance.score += UpdateScore;

        this.AddListener<AttackDelayMsg>(delayAttack);

        this.AddListener<HitPlayerMsg>(HPController, 1000);
    }

    void OnDestroy()
    {
        DispatcherEvent.Instance.score -= UpdateScore;
        this.RemoveListener<HitPlayerMsg>(HPController);
        this.RemoveListener<AttackDelayMsg>(delayAttack);
    }

    void HPController(HitPlayerMsg msg, object sender)
    {
        // Reads checkImmortal, which PoppyController's DecreaseHP sets to true on the same hit.
        // The bar therefore only drops if this handler runs before the character's handler.
        if(msg.Hp == 1 && !AppSetting.Instance.checkImmortal)
        {
            PlayerHealth.value --;
        }
    }

    void delayAttack(AttackDelayMsg message, object sender)
    {
        // Both buttons stay disabled until continueAttack re-enables them after delayAttackTime
        // seconds of scaled time.
        LeftAttackBtn.interactable = false;
        RightAttackBtn.interactable = false;
        StartCoroutine(continueAttack());
    }

    IEnumerator continueAttack()
    {
        yield return new WaitForSeconds(AppSetting.Instance.delayAttackTime);

        LeftAttackBtn.interactable = true;
        RightAttackBtn.interactable = true;
    }

    void UpdateScore(int value)
    {
        // Pads the value to three digits: 7 shows as 007, while 1234 shows in full.
        Score.text = value.ToString("000");

        // Only one punch runs at a time; scores that arrive during its 0.2 seconds just change the
        // text.
        if (!checkScale)
        {
            checkScale = true;
            Score.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.2f), 0.2f, 10, 1).OnComplete(() =>
            {
                checkScale = false;
            });
        }
    }

    void Replay()
    {
        Initialized();
    }

    public void OnClickedPlay()
    {
        Initialized();

        DataManager.Instance.isPlay = true;
        
        PlayBtn.SetActive(false);
        HUD.SetActive(true);
    }

    void Initialized()
    {
        SoundController.Instance.TurnOnMusicGamePlay();

        // Kills any running cooldown fill without completing it, so its callbacks never fire and
        // cannot re-enable the skill partway through the new round.
        SpecialAttack.DOKill();

        SpecialAttack.fillAmount = 1;

        checkSpecialAttack = true;

        AppSetting.Instance.checkSurrender = true;

        EffSpecialAttack1.SetActive(true);

        // The health bar is sized from the selected prefab's PlayerController HP, not from a live
        // instance.
        PlayerHealth.maxValue = CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterPrefab.GetComponent<PlayerController>().HP;

        PlayerHealth.value = CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterPrefab.GetComponent<PlayerController>().HP;

        Score.text = 0.ToString("000");

        DispatcherEvent.Instance.Score = 0;

        this.SendMessage(new StartSpawningMsg());

        LeftAttackBtn.interactable = true;
        RightAttackBtn.interactable = true;
    }

    public void OnClickedLeftAttack()
    {
        if (LeftAttackBtn.interactable) { this.SendMessage(new PlayerAttackMsg(0)); }
    }

    public void OnClickedRightAttack()
    {
        if (RightAttackBtn.interactable) { this.SendMessage(new PlayerAttackMsg(1));}
    }

    public void OnClickedSpecialAttack()
    {
        // False from a special attack until its cooldown finishes, so repeat taps do nothing.
        if(checkSpecialAttack)
        {
            checkSpecialAttack = false;

            this.SendMessage(new PlayerAttackMsg(2));

            EffSpecialAttack1.SetActive(false);

            // A zero-length drain empties the icon at once, then a linear refill over CoolDown
            // seconds follows; with CoolDown 10 the icon is half full after 5 seconds.
            SpecialAttack.DOFillAmount(0, 0).OnComplete(() =>
            {
                SpecialAttack.DOFillAmount(1, AppSetting.Instance.CoolDown).SetEase(Ease.Linear).OnComplete(() =>
                {

                    // The ready effect is a fresh copy parented to the icon, keeping its local
                    // layout.
                    GameObject cooldownCompletedEff = Instantiate(EffSpecialAttack2);
                    cooldownEff.Play();

                    SoundController.Instance.SkillCooldownCompleted();

                    cooldownCompletedEff.transform.SetParent(SpecialAttack.transform, false);
                    EffSpecialAttack1.SetActive(true);
                    checkSpecialAttack = true;
                });
            });
        }
    }

    public void OnClickedSwitchCharacter()
    {
        this.SendMessage(new SwitchedCharacterMsg());
    }
}

public class PlayerAttackMsg
{
    /// <summary>
    /// 0 is left, 1 is right and 2 is the special attack, as PlayerController.AttackCharacter reads
    /// it.
    /// </summary>
    public readonly int AttackTrend;

    public PlayerAttackMsg(int attackTrend)
    {
        AttackTrend = attackTrend;
    }
}

public class StartSpawningMsg
{
    public StartSpawningMsg()
    {
    }
}
