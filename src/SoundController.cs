/*
 * Plays music and effects on two AudioSources: music loops on musicSource, and every effect method
 * plays its clip as a one-shot on effectSource. Awake publishes the instance in a static field for
 * the game code to reach, and Start applies the saved flags; each source is muted on its own.
 */
using UnityEngine;

/// <summary>
/// Plays the game's music and effects; created once at splash time from a prefab.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public AudioSource musicSource;
    public AudioSource effectSource;

    public AudioClip musicGamePlay;
    public AudioClip clickBtn;
    public AudioClip bossAlert;
    public AudioClip earthQuake1;
    public AudioClip earthQuake2;
    public AudioClip hitToEnemy;
    public AudioClip hitToGarenCharacter;
    public AudioClip hitToPoppyCharacter;
    public AudioClip missAttack;
    public AudioClip missPunch;
    public AudioClip demaciaBoy;
    public AudioClip demaciaGirl;
    public AudioClip hucYell;
    public AudioClip storm;
    public AudioClip thunder;
    public AudioClip skillCooldownCompleted;

    void Awake()
    {
        // The last instance to wake takes Instance; DontDestroyOnLoad keeps this object across
        // scene loads.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The saved flags are passed as they are: true, the default, means on.
        TurnOnSound(DataManager.Instance.DisableSound);
        TurnOnMusic(DataManager.Instance.DisableMusic);
    }

    public void TurnOnSound(bool on)
    {
        // Only the effects source is muted; music keeps playing.
        effectSource.mute = !on;
    }

    public void TurnOnMusic(bool on)
    {
        musicSource.mute = !on;
    }

    public void TurnOnMusicGamePlay()
    {
        // This replaces whatever clip musicSource held and restarts it from the beginning, looping
        // until it is stopped.
        musicSource.clip = musicGamePlay;
        musicSource.loop = true;
        musicSource.Play();
    }

    void Play(AudioClip clip)
    {
        // PlayOneShot lets effects overlap without changing the source's clip, and all of them
        // follow effectSource's mute.
        effectSource.PlayOneShot(clip);
    }

    public void ClickBtn() { Play(clickBtn); }
    public void BossAlert() { Play(bossAlert); }
    public void TurnOnEarthQuake1Sound() { Play(earthQuake1); }
    public void TurnOnEarthQuake2Sound() { Play(earthQuake2); }
    public void HitToEnemy() { Play(hitToEnemy); }
    public void HitToGarenCharacter() { Play(hitToGarenCharacter); }
    public void HitToPoppyCharacter() { Play(hitToPoppyCharacter); }
    public void MissAttack() { Play(missAttack); }
    public void MissPunch() { Play(missPunch); }
    public void DemaciaBoy() { Play(demaciaBoy); }
    public void DemaciaGirl() { Play(demaciaGirl); }
    public void HucYell() { Play(hucYell); }
    public void TurnOnStormSound() { Play(storm); }
    public void TurnOnThunderSound() { Play(thunder); }
    public void SkillCooldownCompleted() { Play(skillCooldownCompleted); }
}
