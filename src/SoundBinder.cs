/*
 * Keeps a per-GameObject table that maps UI event types to sound names, so a caller can later look
 * up which sound to play when a given event fires on a given object. Binding with an empty name
 * acts as an unbind. Unbinding the last event of an object drops that object's inner table, so the
 * outer map holds only objects with at least one binding. Lookups return an empty string rather
 * than null when nothing is bound.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundBinder
{

    private readonly Dictionary<GameObject, Dictionary<UIEventType, string>> _gameObjectEventBindSounds = new Dictionary<GameObject, Dictionary<UIEventType, string>>(); // 挂载 UIEventListener 的游戏对象及对应事件类型等映射音效

    public void BindGameObjectSound(GameObject go, string soundName, UIEventType type)
    {
        // A null or empty name is never stored; it clears this event's binding instead.
        if (string.IsNullOrEmpty(soundName))
        {
            UnbindGameObjectSound(go, type);
            return;
        }

        Dictionary<UIEventType, string> events = null;
        if (!_gameObjectEventBindSounds.TryGetValue(go, out events))
        {
            events = new Dictionary<UIEventType, string>();
            _gameObjectEventBindSounds[go] = events;
        }

        if (events.ContainsKey(type))
        {
            events.Remove(type);
        }
        events[type] = soundName;
    }

    /// <summary>
    /// 绑定点击事件的音效
    /// </summary>
    public void BindGameObjectClickSound(GameObject go, string soundName)
    {
        BindGameObjectSound(go, soundName, UIEventType.POINT_CLICK);
    }

    public void UnbindGameObjectSound(GameObject go, UIEventType type)
    {
        Dictionary<UIEventType, string> events = null;
        if (_gameObjectEventBindSounds.TryGetValue(go, out events))
        {
            if (events.ContainsKey(type))
            {
                events.Remove(type);
            }

            // Dropping the emptied inner table keeps objects with no bindings out of the outer
            // map.
            if (events.Count == 0)
            {
                _gameObjectEventBindSounds.Remove(go);
            }
        }
    }

    public void UnbindGameObjectAllSounds(GameObject go)
    {
        if (_gameObjectEventBindSounds.ContainsKey(go))
        {
            _gameObjectEventBindSounds.Remove(go);
        }
    }
    /// <summary>
    /// Returns an empty string when the object, the event or a non-empty name is missing.
    /// </summary>
    public string GetGameObjectSoundName(GameObject go, UIEventType type)
    {
        Dictionary<UIEventType, string> dict;
        string soundName;
        if (_gameObjectEventBindSounds.TryGetValue(go, out dict)
            && dict.TryGetValue(type, out soundName)
            && !string.IsNullOrEmpty(soundName))
        {
            return soundName;
        }
        return string.Empty;
    }
}
