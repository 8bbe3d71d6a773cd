/*
 * Plays background music and sound effects by creating a child GameObject with an AudioSource
 * under a container found by name, and loads clips asynchronously through AudioFactory. Looping
 * sources are tracked by name in one dictionary shared by music and effects, so later stop, mute
 * and volume calls can find them. Non-looping sources destroy themselves after the clip's length.
 * Music volume changes run as coroutines on Game.Mono that step the volume every 0.1 seconds, and
 * starting a fade stops whichever fade was running. The on/off switches for music and effects are
 * stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using audio;

public class SoundManager
{
    private float _bgmVolumn;
    private float _soundVolumn;
    private const string PREFS_KEY_MUSIC = "prefs_key_music";
    private const string PREFS_KEY_SOUND = "prefs_key_sound";

    /// <summary>
    /// Sound-name bindings for UI objects, read by PlayGameObjectSound.
    /// </summary>
    public readonly SoundBinder Binder = new SoundBinder();

    private readonly Dictionary<string, GameObject> _gameObjectsDict = new Dictionary<string, GameObject>(); // 音效 ID 映射 GameObject
    private string _currentBGM; // 当前播放 BGM

    private Coroutine _fadeInCoroutine;
    private Coroutine _fadeOutCoroutine;

    private Transform _soundsContainer;
    public Transform SoundsContainer
    {
        get
        {
            // Resolved on first access by looking up a scene object named "APIGame" and then
            // cached, so that object must exist by the first play call or the property throws.
            return _soundsContainer ?? (_soundsContainer = GameObject.Find("APIGame").transform);
        }
    }

    public bool IsBGMOpen
    {
        get
        {
            // Defaults to 1, so music is on until the player turns it off; any nonzero stored
            // value counts as on.
            return PlayerPrefs.GetInt(PREFS_KEY_MUSIC, 1) != 0;
        }

        set
        {
            // Also applies the change at once: on resumes the current track, off fades it out and
            // mutes it.
            PlayerPrefs.SetInt(PREFS_KEY_MUSIC, value ? 1 : 0);
            SetBGMSetting(value);
        }
    }

    public bool IsSoundFxOpen
    {
        get
        {
            return PlayerPrefs.GetInt(PREFS_KEY_SOUND, 1) != 0;
        }

        set
        {
            // Turning effects off does not stop sounds already playing; it only makes later
            // PlaySound calls return early.
            PlayerPrefs.SetInt(PREFS_KEY_SOUND, value ? 1 : 0);
        }
    }

    public SoundManager(float bgmVolumn = 0.35f, float soundVolumn = 0.8f)
    {
        _bgmVolumn = bgmVolumn;
        _soundVolumn = soundVolumn;
    }

    #region 背景音乐

    /// <summary>
    /// Both handles are stopped before any new fade starts, so an interrupted fade never reaches
    /// its completion handler.
    /// </summary>
    void StopFadeInOut()
    {
        if (null != _fadeInCoroutine)
        {
            Game.Mono.StopCoroutine(_fadeInCoroutine);
            _fadeInCoroutine = null;
        }

        if (null != _fadeOutCoroutine)
        {
            Game.Mono.StopCoroutine(_fadeOutCoroutine);
            _fadeOutCoroutine = null;
        }
    }

    void FadeIn(AudioSource audio, Action handler)
    {
        StopFadeInOut();
        _fadeInCoroutine = Game.Mono.StartCoroutine(FadeInOutHandler(audio, _bgmVolumn, handler));
    }

    void FadeOut(AudioSource audio, Action handler)
    {
        StopFadeInOut();
        _fadeOutCoroutine = Game.Mono.StartCoroutine(FadeInOutHandler(audio, 0.0f, handler));
    }

    void FadeTo(AudioSource audio, float targetVolume, Action handler)
    {
        StopFadeInOut();

        // Within 0.001 of the target the handler runs at once and no coroutine is started.
        if (Math.Abs(audio.volume - targetVolume) < 0.001)
        {
            Utils.SafeInvoke(handler);
            return;
        }

        // Stored in the fade-out slot whatever the direction, so StopFadeInOut can still cancel
        // it.
        _fadeOutCoroutine = Game.Mono.StartCoroutine(FadeInOutHandler(audio, targetVolume, handler));
    }

    IEnumerator FadeInOutHandler(AudioSource audio, float targetVolume, Action handler)
    {
        // The volume moves 0.07 per step with a 0.1 second scaled-time wait between steps, and the
        // fade ends at the first step at or past the target. For example, a fade from 0 to 0.3
        // goes 0.07, 0.14, 0.21, 0.28 and then stops at 0.35, after about 0.4 seconds.
        var dt = audio.volume < targetVolume ? 0.07f : -0.07f;
        while (true)
        {
            audio.volume += dt;
            if (dt < 0 && audio.volume <= targetVolume || dt > 0 && audio.volume >= targetVolume)
            {
                // Clearing both handles marks that no fade is running; PlayBackgroundMusic reads
                // the fade-out handle to tell whether a track is still fading out.
                _fadeInCoroutine = null;
                _fadeOutCoroutine = null;
                Utils.SafeInvoke(handler);
                yield break;
            }
            else
                yield return new WaitForSeconds(0.1f);
        }
    }

    #region 背景音乐

    AudioSource GetAudioSource(string keyName)
    {
        // Every call creates a new GameObject named after the resource, so non-looping plays of
        // the same name can overlap.
        var go = new GameObject(keyName);
        go.transform.SetParent(SoundsContainer);
        go.transform.localPosition = Vector3.zero;

        var audio = go.AddComponent<AudioSource>();

        return audio;
    }

    void PlayBackgroundMusic(string res, bool loop = true, float delayTime = 0.0f)
    {
        // The name is kept even while music is off, so SetBGMSetting can start it when music is
        // switched back on.
        _currentBGM = res;
        if (!IsBGMOpen) return;

        // Already loaded: unmute and fade it back in if it was muted or is fading out, otherwise
        // leave it playing.
        if (_gameObjectsDict.ContainsKey(res))
        {
            var audio = _gameObjectsDict[res].GetComponent<AudioSource>();
            // A muted track, or one still fading out, is faded back in from its current volume; a
            // track already playing is left alone.
            if (audio.mute || null != _fadeOutCoroutine)
            {
                if (IsBGMOpen)
                {
                    audio.mute = false;
                    FadeIn(audio, null);
                }
            }
 
            return;
        }

        AudioSource audioSource = GetAudioSource(res);
        if (loop)
        {
            // Only looping tracks enter the dictionary. A non-looping track cannot be reached by
            // StopBGM, MuteBGM or SetBGMVolume, and it is destroyed after its clip length.
            _gameObjectsDict.Add(res, audioSource.gameObject);
        }

        Action<AudioClip> cb = (AudioClip audioClip) =>
        {
            // The track starts silent so the fade-in ramps from 0 up to the music volume.
            audioSource.volume = 0f;
            audioSource.clip = audioClip;
            audioSource.loop = loop;
            // PlayDelayed takes the delay in seconds.
            audioSource.PlayDelayed(delayTime);
            FadeIn(audioSource, null);

            if (!loop)
                GameObject.Destroy(audioSource.gameObject, audioClip.length);
        };
        AudioFactory.Instance.GetClip(res, cb, false);
    }

    #endregion

    #region 公开的方法

    public void PlayBGM(string name, bool loop = true, float delayTime = 0.0f)
    {
        // Replaying the current track keeps it playing. A different track is started only from
        // StopBGM's completion handler, after the old one has faded out, so the two never play
        // together.
        if (!string.IsNullOrEmpty(_currentBGM))
        {
            if (_currentBGM == name)
            {
                PlayBackgroundMusic(name, loop, delayTime);
            }
            else
            {
                StopBGM(_currentBGM, () =>
                {
                    PlayBackgroundMusic(name, loop, delayTime);
                });
            }
        }
        else
        {
            PlayBackgroundMusic(name, loop, delayTime);
        }
    }

    public void StopBGM(string name, Action handler = null)
    {
        GameObject music = null;
        if (_gameObjectsDict.TryGetValue(name, out music))
        {
            var audio = music.GetComponent<AudioSource>();

            FadeOut(audio, () =>
            {
                // This cleanup runs only after the fade completes. If another fade interrupts it,
                // the object stays and _currentBGM keeps its name.
                AudioFactory.Instance.RemoveClip(audio.clip);
                GameObject.Destroy(music);
                _gameObjectsDict.Remove(name);
                _currentBGM = string.Empty;
                Utils.SafeInvoke(handler);
            });
        }
        else
        {
            Utils.SafeInvoke(handler);
        }
    }

    public void MuteBGM(string name, Action handler)
    {
        GameObject music = null;
        if (_gameObjectsDict.TryGetValue(name, out music))
        {
            var audio = music.GetComponent<AudioSource>();
            FadeOut(audio, () =>
            {
                // Muting keeps the object and clip loaded, so PlayBackgroundMusic can unmute the
                // track and fade it back in without reloading.
                audio.mute = true;
                Utils.SafeInvoke(handler);
            });
        }
        else
        {
            Utils.SafeInvoke(handler);
        }
    }

    public void SetBGMSetting(bool isOn)
    {
        if (isOn)
        {
            if (!string.IsNullOrEmpty(_currentBGM))
            {
                PlayBGM(_currentBGM, true);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(_currentBGM))
            {
                MuteBGM(_currentBGM, null);
            }
        }
    }

    #endregion

    #region 音效

    public void PlaySound(string name, bool loop = false, float delayTime = 0.0f)
    {
        if (!IsSoundFxOpen)
            return;

        // A looping sound already tracked under this name, whether music or effect, is not started
        // again. Non-looping effects are never tracked, so they may overlap.
        if (_gameObjectsDict.ContainsKey(name))
        {
            return;
        }

        AudioSource audioSource = GetAudioSource(name);
        if (loop)
        {
            _gameObjectsDict.Add(name, audioSource.gameObject);
        }

        Action<AudioClip> audioClip = (AudioClip clip) =>
        {
            audioSource.clip = clip;
            audioSource.loop = loop;
            audioSource.volume = _soundVolumn;
            audioSource.PlayDelayed(delayTime);

            if (!loop)
                GameObject.Destroy(audioSource.gameObject, clip.length);
        };
        AudioFactory.Instance.GetClip(name, audioClip);
    }

    public void StopSound(string name)
    {
        GameObject sound = null;
        if (_gameObjectsDict.TryGetValue(name, out sound))
        {
            GameObject.Destroy(sound);
            _gameObjectsDict.Remove(name);
        }
    }

    /// <summary>
    /// Returns false only when no sound is bound; it still returns true when effects are off and
    /// PlaySound does nothing.
    /// </summary>
    public bool PlayGameObjectSound(GameObject go, UIEventType type)
    {
        var name = Binder.GetGameObjectSoundName(go, type);
        if (string.IsNullOrEmpty(name))
            return false;

        PlaySound(name);
        return true;
    }

    public bool PlayGameObjectClickSound(GameObject go)
    {
        return PlayGameObjectSound(go, UIEventType.POINT_CLICK);
    }

    #endregion

    public void SetBGMVolume(float targetVolume, Action handler = null)
    {
        GameObject music = null;
        // Only the current looping track can change volume; in every other case the handler runs
        // at once.
        if (!string.IsNullOrEmpty(_currentBGM) && _gameObjectsDict.TryGetValue(_currentBGM, out music))
        {
            var audio = music.GetComponent<AudioSource>();
            FadeTo(audio, targetVolume, () =>
            {
                Utils.SafeInvoke(handler);
            });
        }
        else
        {
            Utils.SafeInvoke(handler);
        }
    }
    #endregion
}
