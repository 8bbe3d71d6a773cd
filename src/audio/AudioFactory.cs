using System;
using System.Collections.Generic;
using UnityEngine;
using assetManager;

namespace audio
{
    /// <summary>
    /// The sound clips loaded through the AssetManager, by name, each loaded once. RemoveClip
    /// forgets a clip unless a caller asked to keep it (doNotDispose, as the sound effects are).
    /// </summary>
    public class AudioFactory : SingletonBase<AudioFactory>
    {
        public static AudioFactory Instance
        {
            get { return GetInstance(); }
        }

        private readonly Dictionary<string, AssetUnit<AudioClip>> dic = new Dictionary<string, AssetUnit<AudioClip>>();

        /// <summary>
        /// callBack gets the clip once it is loaded (null when there is none).
        /// </summary>
        public void GetClip(string _name, Action<AudioClip> _callBack, bool _doNotDispose = true)
        {
            AssetUnit<AudioClip> unit;
            if (!dic.TryGetValue(_name, out unit))
            {
                unit = new AssetUnit<AudioClip>(_name);
                dic.Add(_name, unit);
            }
            unit.doNotDispose |= _doNotDispose;
            unit.Get(_callBack, (AssetUnit<AudioClip> loaded) =>
            {
                AssetUnit<AudioClip> current;
                if (loaded.data == null && dic.TryGetValue(_name, out current) && current == loaded)
                {
                    dic.Remove(_name);
                }
            });
        }

        public void RemoveClip(AudioClip _clip)
        {
            if (_clip == null)
            {
                return;
            }
            foreach (KeyValuePair<string, AssetUnit<AudioClip>> pair in dic)
            {
                if (pair.Value.data == _clip)
                {
                    if (!pair.Value.doNotDispose)
                    {
                        dic.Remove(pair.Key);
                    }
                    return;
                }
            }
        }
    }
}
