/*
 * Runs a home-screen dialog: a character picker, an animated intro, a rank label and buttons that
 * go to other screens. OnStartDialog sets the rank text from the best score, then starts a chain
 * of bounce tweens that ends with the UFO effect, and it runs HomeAnimation's looping idle tweens
 * alongside that chain. Start builds the character preview from
 * DataManager.Instance.SelectedCharacterIndex, and the next/previous handlers swap that preview
 * and toggle the Start and Unlock buttons. The rewarded-ad handler marks the current character
 * unlocked in both CharacterSetting and DataManager. OnEndDialog kills the tweens and the
 * sequences built by HomeAnimation.
 */
using UnityEngine;
using garlavio;
using UnityEngine.UI;
using DG.Tweening;

public class HomeDialog : DialogController
{
    public RectTransform KnightTextRT;
    public RectTransform MonsterTextRT;
    public RectTransform VsTextRT;
    public RectTransform MonsterIconRT;
    public ParticleSystem UfoParticleShine;
    public ParticleSystem UfoParticleShadow;
    public Transform SelectedCharacter;
    public RectTransform UfoRT;
    public RectTransform StartBtn;
    public Button UnlockBtn;


    /// <summary>
    /// The preview instance for the current selection; each navigation destroys it and creates a
    /// new one.
    /// </summary>
    GameObject characterUIObj;
    /// <summary>
    /// Cached in Start; the next/previous handlers use it as the upper bound for the selection
    /// index.
    /// </summary>
    int characterLength;
    [SerializeField]
    Text currentRank;
    [SerializeField]
    GameScore gameScore;

    /// <summary>
    /// Cached from UfoRT in Start; the intro chain tweens its fill amount to 1 before the particles
    /// play.
    /// </summary>
    Image UfoImg;

    /// <summary>
    /// Created in HomeAnimation and killed in OnEndDialog.
    /// </summary>
    Sequence ufoSeq;
    Sequence monsterIconSeq;

    void Start()
    {
        UnlockBtn.interactable = false;
        UfoImg = UfoRT.GetComponent<Image>();
        // The first character is forced unlocked before the flags are copied, so the fallback
        // index 0 is always selectable.
        DataManager.Instance.checkUnlockHucCharacter = true;
        characterLength = CharacterSetting.Instance.Character.Length;
        // Copies the saved flags into indices 0–2, so the Character array needs at least three
        // entries.
        CharacterSetting.Instance.Character[0].unlockCharacter = DataManager.Instance.checkUnlockHucCharacter;
        CharacterSetting.Instance.Character[1].unlockCharacter = DataManager.Instance.checkUnlockHammerCharacter;
        CharacterSetting.Instance.Character[2].unlockCharacter = DataManager.Instance.checkUnlockSwordCharacter;
        // If the saved index points at a locked character, the selection is reset to 0 and that
        // preview is shown instead.
        if (CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].unlockCharacter)
        {
            characterUIObj = CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterUIPrefab.Spawn();
            // Passing false keeps the prefab's local layout under SelectedCharacter instead of its
            // world position.
            characterUIObj.transform.SetParent(SelectedCharacter, false);
        }
        else
        {
            DataManager.Instance.SelectedCharacterIndex = 0;
            characterUIObj = Instantiate(CharacterSetting.Instance.Character[0].CharacterUIPrefab);
            characterUIObj.transform.SetParent(SelectedCharacter, false);
        }

    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

    }

    public override float OnStartDialog(GameScreen currentScreen, object arg)
    {
        // arg must be a GameScore; any other type makes this cast throw.
        gameScore = (GameScore)arg;
        CheckRanking(gameScore.BestScore);
        // Parks the texts and icon above the view at y=1200 so the tweens below can drop them in.
        KnightTextRT.anchoredPosition = new Vector2(0f, 1200f);
        MonsterTextRT.anchoredPosition = new Vector2(0f, 1200f);
        VsTextRT.anchoredPosition = new Vector2(0f, 1200f);
        MonsterIconRT.anchoredPosition = new Vector2(-140, 1200f);
        UfoRT.anchoredPosition = new Vector2(500, 500);

        // Each step starts on the previous step's OnComplete: icon, monster text, then knight and
        // vs together, then the UFO move, fill and particles. For example, with AnimPeriod at 0.5
        // the icon drop starts after 1 second and takes 1 second.
        MonsterIconRT.DOAnchorPosY(346, AppSetting.Instance.AnimPeriod * 2 ).SetEase(Ease.OutBounce).SetDelay(1).OnComplete(() =>
       {
           MonsterTextRT.DOAnchorPosY(346, AppSetting.Instance.AnimPeriod * 2).SetEase(Ease.OutBounce).OnComplete(() =>
          {
              KnightTextRT.DOAnchorPosY(456, AppSetting.Instance.AnimPeriod * 4).SetEase(Ease.OutBounce);
              VsTextRT.DOAnchorPosY(391, AppSetting.Instance.AnimPeriod * 2).SetEase(Ease.OutBounce).OnComplete(() =>
             {
                 UfoRT.DOAnchorPosY(263, AppSetting.Instance.AnimPeriod * 10).SetEase(Ease.Linear);
                 UfoRT.DOAnchorPosX(40, AppSetting.Instance.AnimPeriod * 10).SetEase(Ease.InOutFlash).OnComplete(() =>
                {
                    UfoImg.DOFillAmount(1f, AppSetting.Instance.AnimPeriod * 4).OnComplete(() =>
                    {
                        UfoParticleShine.Play();
                        UfoParticleShadow.Play();
                    });
                });
             });
          });
       });

        // Runs at once, in parallel with the chain above; its own delays of 1 and 3 seconds
        // stagger it.
        HomeAnimation();

        return 5;
    }



    public override float OnEndDialog(GameScreen currentScreen)
    {
        // DOKill by target stops any tweens still running on these transforms, including the
        // infinite Start-button pulse.
        UfoRT.DOKill();
        MonsterIconRT.DOKill();
        StartBtn.DOKill();
        ufoSeq.Kill();
        monsterIconSeq.Kill();
        return 0;
    }

    /// <summary>
    /// Maps the score into 10-point bands, and higher scores give smaller rank numbers;
    /// Random.Range with ints excludes its upper bound. For example, 25 falls in 21–30 and gives
    /// 800–899; any score at or below 10, negatives included, gives 1000–1199; above 160 gives 0–9.
    /// </summary>
    void CheckRanking(int score)
    {

        if (score <= 10)
        {
            currentRank.text = UnityEngine.Random.Range(1000, 1200).ToString();
        }
        else if (score > 10 && score <= 20)
        {
            currentRank.text = UnityEngine.Random.Range(900, 1000).ToString();
        }
        else if (score > 20 && score <= 30)
        {
            currentRank.text = UnityEngine.Random.Range(800, 900).ToString();
        }
        else if (score > 30 && score <= 40)
        {
            currentRank.text = UnityEngine.Random.Range(700, 800).ToString();
        }
        else if (score > 40 && score <= 50)
        {
            currentRank.text = UnityEngine.Random.Range(600, 700).ToString();
        }
        else if (score > 50 && score <= 60)
        {
            currentRank.text = UnityEngine.Random.Range(500, 600).ToString();
        }
        else if (score > 60 && score <= 70)
        {
            currentRank.text = UnityEngine.Random.Range(400, 500).ToString();
        }
        else if (score > 70 && score <= 80)
        {
            currentRank.text = UnityEngine.Random.Range(300, 400).ToString();
        }
        else if (score > 80 && score <= 90)
        {
            currentRank.text = UnityEngine.Random.Range(200, 300).ToString();
        }
        else if (score > 90 && score <= 100)
        {
            currentRank.text = UnityEngine.Random.Range(150, 200).ToString();
        }
        else if (score > 100 && score <= 110)
        {
            currentRank.text = UnityEngine.Random.Range(130, 150).ToString();
        }
        else if (score > 110 && score <= 120)
        {
            currentRank.text = UnityEngine.Random.Range(100, 130).ToString();
        }
        else if (score > 120 && score <= 130)
        {
            currentRank.text = UnityEngine.Random.Range(80, 100).ToString();
        }
        else if (score > 130 && score <= 140)
        {
            currentRank.text = UnityEngine.Random.Range(50, 80).ToString();
        }
        else if (score > 140 && score <= 150)
        {
            currentRank.text = UnityEngine.Random.Range(30, 50).ToString();
        }
        else if (score > 150 && score <= 160)
        {
            currentRank.text = UnityEngine.Random.Range(10, 30).ToString();
        }
        else if (score > 160)
        {
            currentRank.text = UnityEngine.Random.Range(0, 10).ToString();
        }


    }

    void HomeAnimation()
    {

        ufoSeq = DOTween.Sequence();
        monsterIconSeq = DOTween.Sequence();

        // Pulses the button forever after 3 seconds; it is not in a sequence, so only
        // StartBtn.DOKill stops it.
        StartBtn.DOScale(new Vector2(1.05f, 1.05f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InBounce).SetDelay(3f);
        // Rocks the UFO to z = −10 and back four times over 3-second legs, and the outer sequence
        // then repeats this forever.
        ufoSeq.Append(UfoRT.DORotate(new Vector3(1f, 1f, -10), 3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutCubic).SetDelay(3f)
        );

        ufoSeq.SetLoops(-1, LoopType.Yoyo);


        // The same idea for the monster icon: two 3-second legs after a 1-second delay, repeated
        // forever.
        monsterIconSeq.Append(MonsterIconRT.DORotate(new Vector3(1f, 1f, -13), 3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutCubic).SetDelay(1f));


        monsterIconSeq.SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClickedStart()
    {
        SoundController.Instance.ClickBtn();
        // Opens the game screen before dismissing this dialog.
        SceneManager.Instance.StartScreen(ScreenParams.Build(R.Id.GameScreen));
        Dismiss();

    }

    public void OnClickedSetting()
    {
        SoundController.Instance.ClickBtn();
        SceneManager.Instance.ShowDialog(DialogParams.Build(R.Id.SettingDialog).SetAlphaShadow(0.7f));
        Dismiss();
    }

    public void OnClickedNextCharacter()
    {
       
        // Advances only while the index is below the last slot and there is no wrap; with three
        // characters, pressing Next at index 2 does nothing.
        if (DataManager.Instance.SelectedCharacterIndex < characterLength-1 && DataManager.Instance.SelectedCharacterIndex >= 0)
        {
            Destroy(characterUIObj);
            DataManager.Instance.SelectedCharacterIndex += 1;
            characterUIObj = Instantiate(CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterUIPrefab);
            characterUIObj.transform.SetParent(SelectedCharacter, false);
            // Also plays the click sound, so navigation gets its sound from here.
            checkUnlockCharacter(DataManager.Instance.SelectedCharacterIndex);
        }

    }

    /// <summary>
    /// Sets Unlock and Start to opposite states: a locked character can be unlocked but not
    /// started.
    /// </summary>
    void checkUnlockCharacter(int index)
    {
        SoundController.Instance.ClickBtn();
        if (CharacterSetting.Instance.Character[index].unlockCharacter)
        {
            UnlockBtn.interactable = false;
            StartBtn.gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            UnlockBtn.interactable = true;
            StartBtn.gameObject.GetComponent<Button>().interactable = false;
        }
    }

    public void OnClickedPreviousCharacter()
    {
      
        // Steps back only when the index is above 0, so at 0 nothing changes.
        if (DataManager.Instance.SelectedCharacterIndex <= characterLength -1 && DataManager.Instance.SelectedCharacterIndex > 0)
        {
            Destroy(characterUIObj);
            DataManager.Instance.SelectedCharacterIndex -= 1;
            characterUIObj = Instantiate(CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterUIPrefab);
            characterUIObj.transform.SetParent(SelectedCharacter, false);
            checkUnlockCharacter(DataManager.Instance.SelectedCharacterIndex);
        }

    }

    public void OnClickedRate()
    {
        AppStoreHelper.Instance.OpenAppOnStore();
    }

    public void OnClickedUnlock()
    {


        // HandleOnCompletedReward is passed as the callback for the rewarded ad; the click sound
        // plays right after the request.
        AdMediation.Instance.ShowReward(HandleOnCompletedReward);
        SoundController.Instance.ClickBtn();
    }

    private void HandleOnCompletedReward(bool isSuccess)
    {
        // Unlocks whichever character is selected when the callback runs.
        CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].unlockCharacter = true;

        // Indices 1 and 2 match the hammer and sword flags that Start reads; index 0 needs no flag
        // because Start forces it true.
        if (DataManager.Instance.SelectedCharacterIndex == 1)
        {
            DataManager.Instance.checkUnlockHammerCharacter = true;

        }

        if (DataManager.Instance.SelectedCharacterIndex == 2)
        {
            DataManager.Instance.checkUnlockSwordCharacter = true;

        }

        // Puts the buttons in the unlocked state, the same as checkUnlockCharacter's first branch.
        UnlockBtn.interactable = false;
        StartBtn.gameObject.GetComponent<Button>().interactable = true;

    }
}
