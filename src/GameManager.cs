/*
 * Swaps the character and map scenery as rounds start, and ends a round on game over or surrender.
 * Starting or replaying runs SpawnEff, which picks a random map, sets the Map and Ground sprites
 * and spawns the map's weather effect, then instantiates the selected character under
 * CharacterTransform. Game over and surrender despawn that weather effect, set the time scale to 0
 * and open a dialog, so they rely on SpawnEff having run first.
 */
using UnityEngine;
using garlavio;

public class GameManager : ScreenController {
    public Transform CharacterTransform;

    public GameObject Map;

    public GameObject Ground;

    private GameObject weatherEff;

    private GameObject characterObj;

    void Awake()
    {
        // Subscribed in Awake rather than Start, so it is in place before any Start in the scene
        // runs.
        DataManager.Instance.InforReplay += Replay;
    }

    void Start()
    {
        DataManager.Instance.PlayGame += OnStartGame;

        this.AddListener<SwitchedCharacterMsg>(switchCharacter);

        this.AddListener<GameOverMsg>(HandleGameOverMsg);

        this.AddListener<SurrenderMsg>(HandleSurrenderMsg);
    }

    void HandleSurrenderMsg(SurrenderMsg msg, object sender)
    {
        weatherEff.Despawn();
        // A time scale of 0 halts scaled time, so WaitForSeconds coroutines stop until it is
        // raised again.
        Time.timeScale = 0;
        SceneManager.Instance.ShowDialog(DialogParams.Build(R.Id.SurrenderDialog).SetAlphaShadow(0.7f));
    }

    void HandleGameOverMsg(GameOverMsg message, object sender)
    {
        // Clearing this stops GameUIScreen from sending a SurrenderMsg while the game over dialog
        // is open.
        AppSetting.Instance.checkSurrender = false;
        weatherEff.Despawn();
        GameScore finalScore = GameScore.Build("KvM");
        Time.timeScale = 0;
        finalScore.Submit(DispatcherEvent.Instance.Score);
        
        SceneManager.Instance.ShowDialog(DialogParams.Build(R.Id.GameOverDialog).SetArg(finalScore).SetAlphaShadow(0.7f));
    }

    void switchCharacter(SwitchedCharacterMsg message, object sender)
    {
        // The old character is destroyed, then the index advances; with three characters, index 2
        // becomes (2 + 1) % 3 = 0.
        Destroy(characterObj);
        // The next character, wrapping to the first after the last.
        DataManager.Instance.SelectedCharacterIndex = (DataManager.Instance.SelectedCharacterIndex + 1) % CharacterSetting.Instance.Character.Length;
        characterObj = Instantiate(CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterPrefab);
        characterObj.transform.SetParent(CharacterTransform, false);
    }

    void OnDestroy() {
        DataManager.Instance.PlayGame -= OnStartGame;

        DataManager.Instance.InforReplay -= Replay;

        this.RemoveListener<SwitchedCharacterMsg>(switchCharacter);

        this.RemoveListener<GameOverMsg>(HandleGameOverMsg);

        this.RemoveListener<SurrenderMsg>(HandleSurrenderMsg);
    }

    void OnStartGame()
    {
        SpawnEff();
        characterObj = Instantiate(CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterPrefab);
        characterObj.transform.SetParent(CharacterTransform, false);
    }

    void Replay()
    {
        SpawnEff();
        characterObj = Instantiate(CharacterSetting.Instance.Character[DataManager.Instance.SelectedCharacterIndex].CharacterPrefab);  
        characterObj.transform.SetParent(CharacterTransform, false);
    }

    void SpawnEff()
    {
        weatherEff = null;

        // Integer Random.Range excludes its maximum, so with 4 backgrounds the index is 0 to 3.
        // The same index reads Maps, so Maps needs at least as many entries as Backgrounds.
        int index = UnityEngine.Random.Range(0, AppSetting.Instance.Backgrounds.Length);

        Map.GetComponent<SpriteRenderer>().sprite = AppSetting.Instance.Maps[index].Map;
        Ground.GetComponent<SpriteRenderer>().sprite = AppSetting.Instance.Maps[index].Ground;

         weatherEff = AppSetting.Instance.Maps[index].weatherEff.Spawn(transform, false);
    }
}

public class SwitchedCharacterMsg
{
    public SwitchedCharacterMsg()
    {
    }
}

public class SurrenderMsg
{
    public SurrenderMsg()
    {
    }
}
