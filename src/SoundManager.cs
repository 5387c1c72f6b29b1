/*
 * Plays named audio clips through a growing set of AudioSource components on one persistent
 * object. SoundDatas maps names to clips and can be filled in the Inspector or at run time. Awake
 * publishes the component as the static Instance and keeps it across scene loads, and Start
 * creates the list of sources, so the play methods need Start to have run. Each play call takes
 * the first source that is not playing and adds a new one when all are busy, so the set never
 * shrinks. Pause and stop find a source by the clip it currently holds, not by which call started
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelreZa;

/// <summary>
/// 声音信息
/// </summary>
[Serializable]
public class SoundInfo
{
    /// <summary>
    /// This is the lookup key for the play, pause and stop methods, matched with exact string
    /// equality.
    /// </summary>
    public string sound_Name;
    /// <summary>
    /// 音频片段
    /// </summary>
    public AudioClip audioClip;

    public SoundInfo(string sound_Name, AudioClip audioclip)
    {
        this.sound_Name = sound_Name;
        audioClip = audioclip;
    }
}
/// <summary>
/// 声音管理器
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    public List<SoundInfo> SoundDatas;

    private List<AudioSource> audioSounds;
    public static SoundManager Instance;

    public void Awake()
    {
        // If another SoundManager runs Awake later, it replaces this reference.
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void Start()
    {
        audioSounds = new List<AudioSource>();

        if (SoundDatas == null)
        {
            SoundDatas = new List<SoundInfo>();
        }
        // Five sources are created up front. GetAudioSound adds more on demand.
        for (int i = 0; i < 5; i++)
        {
            audioSounds.Add(this.gameObject.AddComponent<AudioSource>());
        }
    }
    /// <summary>
    /// 获取一个空闲的AudioSource
    /// </summary>
    /// <returns></returns>
    public AudioSource GetAudioSound()
    {
        // Returns the first idle source. For example, if sources 0 and 1 are playing and 2 is
        // idle, source 2 is reused and the caller replaces its old clip.
        for (int i = 0; i < audioSounds.Count; i++)
        {
            if (audioSounds[i]!=null&&!audioSounds[i].isPlaying)
            {
                return audioSounds[i];
            }
        }
        // Every source is busy, so a new one is added to the same GameObject and kept for later
        // reuse.
        AudioSource soundSource = this.gameObject.AddComponent<AudioSource>();
        audioSounds.Add(soundSource);
        return soundSource;
    }

    // <summary>
    /// 是否存在声音数据
    /// </summary>
    /// <param name="soundName"></param>
    /// <returns></returns>
    private bool IsExistSoundInfo(string soundName)
    {
        // True when any entry has this exact name. Find stops at the first match.
        return SoundDatas.Find(p => p.sound_Name == soundName) != null;
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="soundName"></param>
    public void PlaySound(string soundName)
    {
        // When several entries share this name, only the first one is played.
        var soundInfo = SoundDatas.Find(p => p.sound_Name == soundName);
        if (soundInfo == null)
        {
            Debug.LogError("Error FindNoMusicData:" + soundName);
            return;
        }
        // Loop and volume are reset because sources are shared, and other callers of GetAudioSound
        // may have changed them.
        var soundSource = GetAudioSound();
        soundSource.clip = soundInfo.audioClip;
        soundSource.loop = false;
        soundSource.volume = 1;
        soundSource.Play();
    }
    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="soundName"></param>
    /// <param name="clip"></param>
    public void PlaySound(string soundName, AudioClip clip)
    {
        if (string.IsNullOrEmpty(soundName) || clip == null)
        {
            Debug.LogError("Error soundName or clipObj is nil");
            return;
        }
        // An entry of that name is reused and given the new clip; otherwise one is added.
        var soundInfo = SoundDatas.Find(p => p.sound_Name == soundName) ?? AddSoundInfo(soundName, clip);
        // Replaces the clip on the existing entry, so later PlaySound(soundName) calls play this
        // newer clip.
        soundInfo.audioClip = clip;
        var soundSource = GetAudioSound();
        soundSource.clip = soundInfo.audioClip;
        soundSource.loop = false;
        soundSource.volume = 1;
        soundSource.Play();
    }
    /// <summary>
    /// 播放临时声音
    /// </summary>
    /// <param name="soundName"></param>
    public void PlayTmpSound(string soundName)
    {
        var soundInfo = SoundDatas.Find(p => p.sound_Name == soundName);
        if (soundInfo == null)
        {
            Debug.LogError("Error FindNoMusicData:" + soundName);
            return;
        }
        // PlayClipAtPoint plays on a temporary object at the world origin, outside audioSounds, so
        // PauseSound and StopSound cannot reach this sound.
        AudioSource.PlayClipAtPoint(soundInfo.audioClip, Vector3.zero);
    }
    /// <summary>
    /// 暂停声音
    /// </summary>
    /// <param name="soundName"></param>
    public void PauseSound(string soundName)
    {
        if (string.IsNullOrEmpty(soundName))
        {
            Debug.LogError("Error Pause soundName is nil");
            return;
        }
        // Matches the clip's asset name, or the clip registered under that sound_Name.
        var soundInfo = SoundDatas.Find(p => p.sound_Name == soundName);
        // Any source that still holds the clip counts, whether or not it is playing, so the first
        // match in creation order is the one paused.
        var audioSound = audioSounds.Find(p => p.clip != null && (p.clip.name == soundName || soundInfo != null && p.clip == soundInfo.audioClip));
        if (audioSound == null)
        {
            Debug.LogError("Error Pause soundName error");
            return;
        }
        audioSound.Pause();
    }
    /// <summary>
    /// 中止声音
    /// </summary>
    /// <param name="soundName"></param>
    public void StopSound(string soundName)
    {
        if (string.IsNullOrEmpty(soundName))
        {
            Debug.LogError("Error Stop soundName is nil");
            return;
        }
        // Only the first source whose clip matches, by asset name or registered sound_Name, is
        // stopped.
        var soundInfo = SoundDatas.Find(p => p.sound_Name == soundName);
        // An idle source that still holds the clip can be chosen here, in which case stopping it
        // has no audible effect.
        var audioSound = audioSounds.Find(p => p.clip != null && (p.clip.name == soundName || soundInfo != null && p.clip == soundInfo.audioClip));
        if (audioSound == null)
        {
            Debug.LogError("Error Stop soundName error");
            return;
        }
        audioSound.Stop();
    }
    /// <summary>
    /// 添加声音信息
    /// </summary>
    /// <param name="soundName"></param>
    /// <param name="clip"></param>
    /// <returns></returns>
    public SoundInfo AddSoundInfo(string soundName,AudioClip clip)
    {
        // There is no duplicate check. An added name that already exists becomes a second entry,
        // and lookups never reach it because Find returns the first.
        SoundInfo info = new SoundInfo(soundName, clip);
        SoundDatas.Add(info);
        return info;
    }
}
