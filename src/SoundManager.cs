/*
 * Keeps one lazily created instance that owns a GameObject surviving scene loads, with three
 * AudioSources: looping music, one-shot effects, and a scheduled effect source that can be
 * stopped. InitSoundManager or ResetSoundManager must run before any other call, because the
 * sources and the remembered file name start out null. Each play call first asks SaveDataManager
 * whether SFX or BGM is enabled and does nothing when it is off.
 */
using UnityEngine;

public class SoundManager
{
    private static SoundManager instance;

    public AudioSource m_AudioSource;       //BGM 사운드 플레이
    private AudioSource m_AudioSource_SFX;  //SFX 사운드 플레이
    private AudioSource m_AudioSource_SFX_Schedule; // SFX 스케줄링 효과

    private GameObject m_Soundsource = null;

    private string m_bgmfileTemp;
    private string m_soundfileTemp;

    public SoundManager() { }


    public static SoundManager GetInstance()
    {
        if( instance == null )
        {
            instance = new SoundManager();
        }
        return instance;
    }


    public void InitSoundManager()
    {
        // Guarded so that repeated calls keep the existing object and sources instead of adding
        // more.
        if(m_Soundsource == null)
        {
            m_bgmfileTemp = string.Empty;
            m_soundfileTemp = string.Empty;

            m_Soundsource = new GameObject();

            m_AudioSource = m_Soundsource.AddComponent<AudioSource>();
            m_AudioSource_SFX = m_Soundsource.AddComponent<AudioSource>();
            m_AudioSource_SFX_Schedule = m_Soundsource.AddComponent<AudioSource>();

            m_Soundsource.name = "SoundManager";

            m_AudioSource.playOnAwake = false;
            m_AudioSource.loop = true;

            m_AudioSource_SFX.playOnAwake = false;
            m_AudioSource_SFX.loop = false;

            // A spatialBlend of 1 makes the effect source fully 3D, so its loudness depends on the
            // AudioListener's distance from this object, which sits at the world origin.
            m_AudioSource_SFX.spatialBlend = 1.0f;
            m_AudioSource_SFX.minDistance = 0.5f;
            m_AudioSource_SFX.maxDistance = 1.0f;

            m_AudioSource_SFX_Schedule.playOnAwake = false;
            m_AudioSource_SFX_Schedule.spatialBlend = 1.0f;
            m_AudioSource_SFX_Schedule.loop = false;
            m_AudioSource_SFX_Schedule.minDistance = 0.5f;
            m_AudioSource_SFX_Schedule.maxDistance = 1.0f;

            Object.DontDestroyOnLoad(m_Soundsource);
        }
    }

    /*
     *  외부에 소리 처리를 하기위한 함수...
     */
    public void ResetSoundManager()
    {
        // Destroy takes effect at the end of the frame. Unlike the init path, no 3D blend or
        // distances are set here, so the effect sources keep the component defaults.
        Object.DestroyObject(m_Soundsource);

        m_bgmfileTemp = string.Empty;
        m_soundfileTemp = string.Empty;

        m_Soundsource = new GameObject();

        m_AudioSource = m_Soundsource.AddComponent<AudioSource>();
        m_AudioSource_SFX = m_Soundsource.AddComponent<AudioSource>();
        m_AudioSource_SFX_Schedule = m_Soundsource.AddComponent<AudioSource>();

        m_Soundsource.name = "SoundManager";

        // GetComponent returns the first AudioSource on the object, which is the music source
        // added first above, so the reference does not change.
        m_AudioSource = m_Soundsource.GetComponent<AudioSource>();
        m_AudioSource.playOnAwake = false;
        m_AudioSource.loop = true;

        m_AudioSource_SFX.playOnAwake = false;
        m_AudioSource_SFX.loop = false;

        m_AudioSource_SFX_Schedule.playOnAwake = false;
        m_AudioSource_SFX_Schedule.loop = false;

        Object.DontDestroyOnLoad(m_Soundsource);
    }


    public void PlaySound (AudioClip _clip)
    {
        if (SaveDataManager.getInstance().GetSFX() == true)
        {
            m_AudioSource_SFX.PlayOneShot(_clip);
        }
    }
    public void  PlaySoundTime(AudioClip _clip)
    {
        // A request made while the scheduled source is still playing is dropped, not queued.
        if (SaveDataManager.getInstance().GetSFX() == true && !m_AudioSource_SFX_Schedule.isPlaying)
        {
            m_AudioSource_SFX_Schedule.clip = _clip;
            m_AudioSource_SFX_Schedule.Play();
        }
    }
    public void PlaySoundTime(AudioClip _clip, float _delay)
    {
        if (SaveDataManager.getInstance().GetSFX() == true && !m_AudioSource_SFX_Schedule.isPlaying)
        {
            m_AudioSource_SFX_Schedule.clip = _clip;
            m_AudioSource_SFX_Schedule.PlayDelayed(_delay);
        }
    }
    public void PlaySoundTimeStop()
    {
        if (m_AudioSource_SFX_Schedule.isPlaying)
        {
            m_AudioSource_SFX_Schedule.Stop();
        }
    }
    /// <summary>
    /// Plays one of the clips if SFX is enabled, like PlaySound. An empty array makes the index out
    /// of range.
    /// </summary>
    public void RandomizeSfx(params AudioClip[] _clips)
    {
        // The integer form of Random.Range excludes the upper bound, so three clips give index 0,
        // 1 or 2. The draw happens even when SFX is off.
        int randomIndex = Random.Range(0, _clips.Length);
        if (SaveDataManager.getInstance().GetSFX() == true)
        {
            m_AudioSource_SFX.PlayOneShot(_clips[randomIndex]);
        }
    }


    public void PlayBGM(string _file)
    {
        // The clip is stopped and reloaded from Resources under sound/ only when the name differs
        // from the last request. For example, "bgm" loads sound/bgm. The clip is loaded even when
        // music is disabled.
        if (m_bgmfileTemp.CompareTo(_file) != 0)
        {
            //bgm은 파일이 바꿨을시...
            m_bgmfileTemp = _file;
            m_AudioSource.Stop();
            m_AudioSource.clip = Resources.Load<AudioClip>("sound/" + _file);
        }

        // Skipping Play while the track is already playing lets callers request the same track
        // again without restarting it.
        if (SaveDataManager.getInstance().GetBGM() == true && !m_AudioSource.isPlaying)
        {
            m_AudioSource.Play();
        }
    }
    public void StopBGM()
    {
        m_AudioSource.Stop();
    }
    public void PauseBGM()
    {
        m_AudioSource.Pause();
    }
    public void ResumeBGM()
    {
        m_AudioSource.Play();
    }

    public void SetVolume(float f)
    {
        m_AudioSource_SFX.volume = f;
        m_AudioSource_SFX_Schedule.volume = f;
    }

    public void SetBGMVolume(float f)
    {
        m_AudioSource.volume = f;
    }
}
