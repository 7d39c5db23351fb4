/*
 * Plays every sound in the game through one lazily created, scene-persistent manager that keeps
 * one AudioSource per string key in a static dictionary, each source on its own child GameObject.
 * Keys are enum names for the clips Init preloads and bare file names for effects registered on
 * first use. Only one looping BGM track is current at a time, and sound effects play only while
 * the SE flag is on. Both on/off flags are read from, and written back to, DefineManager as "on"
 * or "off". GetSharedInstance must be the entry point, because it creates the dictionary that Init
 * and every Add method use.
 */
#region

using UnityEngine;
using System.Collections.Generic;

#endregion

public class AudioManager : MonoBehaviour
{
    #region 변수

    /// <summary>
    /// Each value's ToString() is the dictionary key its track is registered under. BGM_Empty is
    /// never registered and stands for "no current track".
    /// </summary>
    public enum BGMType
    {
        BGM_Menu = 0,
        BGM_Play,
        BGM_Empty,
    }

    /// <summary>
    /// Each value's ToString() is the key Init registers the matching clip under, so renaming a
    /// value changes its key.
    /// </summary>
    public enum SEType
    {
        SE_OpenDoor = 0,
        SE_Button,
        SE_Enchant_Wepon,
        SE_MonsterRegen_S,
        SE_MonsterRegen_M,
        SE_MonsterRegen_L,
        SE_Imp_Normal_01,
        SE_Imp_Death_01,
        SE_Imp_Death_02,
        SE_Imp_Damage_01,
    }

    #endregion

    #region private

    private static AudioManager _audioManager;
    /// <summary>
    /// Static and shared, keyed by name; Dictionary.Add throws on a duplicate key, so each key can
    /// be registered only once.
    /// </summary>
    private static Dictionary<string, AudioSource> _audioSourceDictionary;

    private bool _isBGMOn = true;
    private bool _isSEOn = true;

    /// <summary>
    /// Starting at BGM_Empty means the first PlayBGM has no previous track to stop.
    /// </summary>
    private BGMType _currentBGMType = BGMType.BGM_Empty;

    // File names of the BGM clips that Init registers, as PlayBGM(string) callers name them.
    private static readonly Dictionary<string, BGMType> _bgmFileNames = new Dictionary<string, BGMType>
    {
        { "FW_PreGame_Extended_Version", BGMType.BGM_Menu },
        { "FW_InGame_Mastered", BGMType.BGM_Play },
    };

    #endregion

    /// <summary>
    /// The order matters: the dictionary must exist before Init registers clips. The plain
    /// AudioSource on the manager object is the one PlaySimpleSound uses. DontDestroyOnLoad keeps
    /// the object, and the child sources the dictionary points to, alive across scene loads.
    /// </summary>
    public static AudioManager GetSharedInstance()
    {
        if (_audioManager == null)
        {
            GameObject generatedGameObject = new GameObject();
            generatedGameObject.name = "AudioManager";
            generatedGameObject.AddComponent<AudioManager>();
            _audioManager = generatedGameObject.GetComponent<AudioManager>();
            _audioSourceDictionary = new Dictionary<string, AudioSource>();
            generatedGameObject.AddComponent<AudioSource>();
            _audioManager.Init();
            DontDestroyOnLoad(generatedGameObject);
        }
        return _audioManager;
    }

    public void Init()
    {
        // The guard stops a second Init call from registering the same keys again, which would
        // throw, while still letting that call reload the two flags below.
        if (_audioSourceDictionary.Count == 0)
        {
            Add2DAudioClip("Sounds/BGM/FW_PreGame_Extended_Version", BGMType.BGM_Menu.ToString(), true);
            Add2DAudioClip("Sounds/BGM/FW_InGame_Mastered", BGMType.BGM_Play.ToString(), true);
            Add2DAudioClip("Sounds/SE/IntoDoor", SEType.SE_OpenDoor.ToString());
            Add2DAudioClip("Sounds/SE/button", SEType.SE_Button.ToString());
            Add2DAudioClip("Sounds/SE/Reinforce_Weapon", SEType.SE_Enchant_Wepon.ToString());
            Add2DAudioClip("Sounds/SE/MonsterRegen_S", SEType.SE_MonsterRegen_S.ToString());
            Add2DAudioClip("Sounds/SE/MonsterRegen_M", SEType.SE_MonsterRegen_M.ToString());
            Add2DAudioClip("Sounds/SE/MonsterRegen_L", SEType.SE_MonsterRegen_L.ToString());
            Add2DAudioClip("Sounds/GameEffect/Attack_Imp", SEType.SE_Imp_Normal_01.ToString());
            Add2DAudioClip("Sounds/GameEffect/imp_Death_01", SEType.SE_Imp_Death_01.ToString());
            Add2DAudioClip("Sounds/GameEffect/imp_Death_02", SEType.SE_Imp_Death_02.ToString());
            Add2DAudioClip("Sounds/GameEffect/imp_Hit", SEType.SE_Imp_Damage_01.ToString());
        }

        // Any stored value other than exactly "on" turns the flag off.
        _isBGMOn = DefineManager.Instance().GetDefine(DefineType.BGM).ToString() == "on" ? true : false;
        _isSEOn = DefineManager.Instance().GetDefine(DefineType.SoundEffect).ToString() == "on" ? true : false;
    }

    public void SetBGMOn(bool isOn)
    {
        _isBGMOn = isOn;
        DefineManager.Instance().SetDefine(DefineType.BGM, isOn ? "on" : "off");

        // Before any track was asked for there is nothing to resume or stop.
        if (_currentBGMType == BGMType.BGM_Empty)
            return;

        // The current track is always a registered BGM here, because BGM_Empty returned above.
        AudioSource source = _audioSourceDictionary[_currentBGMType.ToString()];
        if(source.clip == null)
        {
            Debug.Log("key : " + _currentBGMType.ToString() + "\tAudioClip is null");
            return;
        }

        // Play on a stopped source starts the track from the beginning, not from where it stopped.
        if (_isBGMOn)
            source.Play();
        else
            source.Stop();
    }

    public void SetSEOn(bool isOn)
    {
        _isSEOn = isOn;
        DefineManager.Instance().SetDefine(DefineType.SoundEffect, isOn ? "on" : "off");
    }

    public bool IsBGMOn()
    {
        return _isBGMOn;
    }

    public bool IsSEOn()
    {
        return _isSEOn;
    }

    /// <summary>
    /// The name is the file name of a BGM clip that Init registers.
    /// </summary>
    public void PlayBGM(string bgmName)
    {
        // A name that is not in _bgmFileNames throws KeyNotFoundException.
        PlayBGM(_bgmFileNames[bgmName]);
    }

    public void StopAllBGM()
    {
        // Only the tracks listed in _bgmFileNames are stopped. _currentBGMType keeps its value, so
        // a later PlayBGM with that same type returns early without starting it.
        foreach (BGMType type in _bgmFileNames.Values)
            _audioSourceDictionary[type.ToString()].Stop();
    }

    /// <summary>
    /// Lowers the named BGM while a scene plays over it (false) and restores it (true).
    /// </summary>
    public void ControllBGMVolume(string bgmName, bool isNormal)
    {
        // For example, passing false sets the track to 0.3 of full volume and passing true sets it
        // back to 1.
        _audioSourceDictionary[_bgmFileNames[bgmName].ToString()].volume = isNormal ? 1f : 0.3f;
    }

    /// <summary>
    /// A sound effect by its file name under Sounds/SE, registered on first use and played only while
    /// SE is on.
    /// </summary>
    public void PlaySoundWithName(string soundName)
    {
        // The key is the bare name, with "Sounds/SE/" added only for loading. A name whose file is
        // missing is still registered, with a null clip, and PlayAudioSource then logs it and
        // returns.
        if (!_audioSourceDictionary.ContainsKey(soundName))
            Add2DAudioClip("Sounds/SE/" + soundName, soundName);

        if (_isSEOn)
            PlayAudioSource(soundName);
    }

    public void StopSoundWithName(string soundName)
    {
        // Checking first avoids a KeyNotFoundException for a name that was never played.
        if (_audioSourceDictionary.ContainsKey(soundName))
            StopAudioSource(soundName);
    }

    /// <summary>
    /// The counting sound of the result boards, stopped with StopSoundWithName("Increase_Number").
    /// </summary>
    public void PlayIncreaseNumberSound()
    {
        PlaySoundWithName("Increase_Number");
    }

    /// <summary>
    /// Asking for the type that is already current returns before anything is stopped, so the track
    /// keeps playing without restarting. Example: with Menu current, PlayBGM(BGM_Play) stops the
    /// Menu source, records Play and plays it only if BGM is on.
    /// </summary>
    public void PlayBGM(BGMType type)
    {
        if (type == BGMType.BGM_Empty)
        {
            _currentBGMType = type;
            return;
        }

        AudioSource source = _audioSourceDictionary[type.ToString()];
        if(source.clip == null)
        {
            Debug.Log("key : " + type.ToString() + "\tAudioClip is null");
            return;
        }

        if (_currentBGMType == type)
            return;

        // The track is recorded even with BGM off, so that SetBGMOn(true) resumes it.
        if (_currentBGMType != BGMType.BGM_Empty)
            _audioSourceDictionary[_currentBGMType.ToString()].Stop();
        _currentBGMType = type;

       if (_isBGMOn)
        {
            source.Play();
        }
    }

    public void PlaySoundEffect(SEType type)
    {
        // Throws for a type that has no registered key, which happens if Init has not run.
        AudioSource source = _audioSourceDictionary[type.ToString()];
        if(source.clip == null)
        {
            Debug.Log("key : " + type.ToString() + "\tAudioClip is null");
            return;
        }

        if (_isSEOn)
        {
               source.Play();
            }

    }

    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder, without extension. The "as" cast
    /// yields null for a missing or non-audio asset, and the source is still registered with that
    /// null clip, which the clip == null checks in the other methods handle. A panLevel of 0 makes
    /// the source fully 2D. Parenting under the manager lets it survive scene loads. A duplicate
    /// key throws only after the GameObject has been created.
    /// </summary>
    public void Add2DAudioClip(string audioClipName, string key, bool isLoop = false)
    {
        AudioClip audioClip = null;
        audioClip = Resources.Load(audioClipName) as AudioClip;
        GameObject go = new GameObject();
        go.AddComponent<AudioSource>();
        go.audio.clip = audioClip;
        go.audio.loop = isLoop;
        go.name = key;
        go.audio.panLevel = 0f;
        go.transform.parent = transform;
        _audioSourceDictionary.Add(key, go.audio);
    }

    /// <summary>
    /// It is parented to the manager first and then given a world position, so the sound stays at
    /// that point. panLevel is left at its default, so the source is positional.
    /// </summary>
    public void Add3DAudioClip(string audioClipName, string key, Vector3 position, bool isLoop = false)
    {
        AudioClip audioClip = null;
        audioClip = Resources.Load(audioClipName) as AudioClip;
        GameObject go = new GameObject();
        go.AddComponent<AudioSource>();
        go.audio.clip = audioClip;
        go.audio.loop = isLoop;
        go.name = key;
        go.transform.parent = transform;
        go.transform.position = position;
        _audioSourceDictionary.Add(key, go.audio);
    }

    /// <summary>
    /// Sitting at the parent's local origin, the source follows the given transform and lives only
    /// as long as that parent does, not as long as the manager.
    /// </summary>
    public void Add3DAudioClip(string audioClipName, string key, Transform parent, bool isLoop = false)
    {
        AudioClip audioClip = null;
        audioClip = Resources.Load(audioClipName) as AudioClip;
        GameObject go = new GameObject();
        go.AddComponent<AudioSource>();
        go.audio.clip = audioClip;
        go.audio.loop = isLoop;
        go.name = key;
        go.audio.minDistance = 5f;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        _audioSourceDictionary.Add(key, go.audio);
    }

    public void PlaySimpleSound(string path, float volume = 1f, float pitch = 1f)
    {
        // The direct cast throws InvalidCastException if the asset is not an AudioClip. A missing
        // asset passes null on.
        AudioClip audioClip = (AudioClip)Resources.Load(path);
        PlaySimpleSound(audioClip, volume, pitch);
    }

    public void PlaySimpleSound(AudioClip audioClip, float volume = 1f, float pitch = 1f)
    {
        // Every call shares the manager's own AudioSource, so volume and pitch stay set for later
        // one-shots. PlayOneShot lets clips overlap instead of cutting each other off.
        AudioSource source = _audioManager.GetComponent<AudioSource>();
        source.volume = volume;
        source.pitch = pitch;
        source.panLevel = 0f;
        source.PlayOneShot(audioClip);
    }

    /// <summary>
    /// This does not check _isSEOn; callers such as PlaySoundWithName apply that flag themselves.
    /// </summary>
    public void PlayAudioSource(string key)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        source.Play();
    }

    public void PauseAudioSource(string key)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        source.Pause();
    }

    public void StopAudioSource(string key)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        source.Stop();
    }

    /// <summary>
    /// A source with no clip reports false rather than throwing.
    /// </summary>
    public bool GetIsAudioSourcePlaying(string key)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return false;
        }

        return source.isPlaying;
    }

    public void SetVolume(string key, float volume)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        source.volume = volume;
    }

    public void SetPitch(string key, float pitch)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        source.pitch = pitch;
    }

    public void SetLoop(string key, bool isLooping)
    {
        AudioSource source = _audioSourceDictionary[key];
        if(source.clip == null)
        {
            Debug.Log("key : " + key + "\tAudioClip is null");
            return;
        }

        source.loop = isLooping;
    }

    /// <summary>
    /// AudioListener.volume scales every source in the scene, including those outside the
    /// dictionary.
    /// </summary>
    public void SetListenerVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    public AudioSource GetAudioSource(string key)
    {
        return _audioSourceDictionary[key];
    }

    /// <summary>
    /// Only the dictionary entry is dropped; the GameObject and its AudioSource stay where they
    /// are.
    /// </summary>
    public void Remove3DAudioClip(string keyname)
    {
        if (_audioSourceDictionary.ContainsKey(keyname))
        {
            _audioSourceDictionary.Remove(keyname);
        }
    }
}
