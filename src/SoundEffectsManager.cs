/*
 * Plays sound effects and background music, and keeps the on/off flags, their UI icons and the
 * flags in PlayerDataManager's data in step. Effects go through this object's own AudioSource,
 * with the clip chosen by AudioClipName or by raw index; music uses the separate MusicSource. Each
 * Set method changes a flag, copies it into PlayerDataManager.Shared.Data and redraws the matching
 * icon pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundEffectsManager : MonoBehaviour
{

    public static SoundEffectsManager Shared;
    public Image[] MusicIcons;
    public Image[] AudioIcons;
    public bool PlayMusic = true;
    public bool PlayAudioEffects = true;
    public AudioClip[] AudioClips;
    public AudioSource MusicSource;
    /// <summary>
    /// One source serves all effects, so starting an effect replaces the clip of any effect still
    /// playing.
    /// </summary>
    private AudioSource _audioSource;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Shared = this;
        //pegar a referencia ao componente de audio source
        _audioSource = transform.GetComponent<AudioSource>();
    }
    // Use this for initialization
    void Start()
    {
        CheckAudioStatus();
        CheckMusicStatus();
        // Start only starts the music; the icons show the flags as they stand at this point.
        if (PlayMusic)
        {
            MusicSource.Play();
        }
    }

    public void PlaySound(AudioClipName clipName)
    {
        if (!PlayAudioEffects || _audioSource == null || AudioClips == null)
        {
            return;
        }

        // The enum's integer value is the index into AudioClips, so the array order has to follow
        // AudioClipName.
        _audioSource.clip = AudioClips[(int)clipName];
        _audioSource.Play();
    }

    public void PlaySound(int clipIndex)
    {
        if (!PlayAudioEffects || _audioSource == null || AudioClips == null)
        {
            return;
        }

        _audioSource.clip = AudioClips[clipIndex];
        _audioSource.Play();
    }

    /// <summary>
    /// Version without a parameter, which flips the current flag.
    /// </summary>
    public void SetAudioStatus()
    {
        PlayAudioEffects = !PlayAudioEffects;
        PlayerDataManager.Shared.Data.PlayAudios = PlayAudioEffects;
        CheckAudioStatus();
    }

    public void SetAudioStatus(bool value)
    {
        PlayAudioEffects = value;
        PlayerDataManager.Shared.Data.PlayAudios = PlayAudioEffects;
        CheckAudioStatus();
    }

    private void CheckAudioStatus()
    {
        // Icon 0 stands for the on state and icon 1 for the off state; exactly one of them is
        // active.
        if (!PlayAudioEffects)
        {
            AudioIcons[0].gameObject.SetActive(false);
            AudioIcons[1].gameObject.SetActive(true);
        }
        else
        {
            AudioIcons[0].gameObject.SetActive(true);
            AudioIcons[1].gameObject.SetActive(false);
        }
    }

    public void SetMusicStatus()
    {
        PlayMusic = !PlayMusic;
        PlayerDataManager.Shared.Data.PlayMusic = PlayMusic;
        // The music is played or paused only if a MusicSource is assigned, but the flag and icons
        // change either way.
        if (MusicSource != null)
        {
            if (!PlayMusic)
            {
                MusicSource.Pause();
            }
            else
            {
                MusicSource.Play();
            }
        }
        CheckMusicStatus();
    }

    public void SetMusicStatus(bool value)
    {
        PlayMusic = value;
        PlayerDataManager.Shared.Data.PlayMusic = PlayMusic;
        if (MusicSource != null)
        {
            if (!PlayMusic)
            {
                MusicSource.Pause();
            }
            else
            {
                MusicSource.Play();
            }
        }
        CheckMusicStatus();
    }

    private void CheckMusicStatus()
    {
        if (!PlayMusic)
        {
            MusicIcons[0].gameObject.SetActive(false);
            MusicIcons[1].gameObject.SetActive(true);
        }
        else
        {
            MusicIcons[0].gameObject.SetActive(true);
            MusicIcons[1].gameObject.SetActive(false);
        }
    }
}
