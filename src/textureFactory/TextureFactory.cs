using System;
using System.Collections.Generic;
using assetManager;

namespace textureFactory
{
    /// <summary>
    /// The textures and sprites that the UI has loaded, by name and type, loaded once through the
    /// AssetManager. Dispose forgets all of them but those asked for with doNotDispose.
    /// </summary>
    public class TextureFactory : SingletonBase<TextureFactory>
    {
        public static TextureFactory Instance
        {
            get { return GetInstance(); }
        }

        private readonly Dictionary<KeyValuePair<string, Type>, AssetUnit> dic = new Dictionary<KeyValuePair<string, Type>, AssetUnit>();

        /// <summary>
        /// Returns the texture when it is loaded already (or at once) and gives it to callBack too;
        /// else returns null, and callBack gets it when it is loaded (null if there is none).
        /// </summary>
        public T GetTexture<T>(string _name, Action<T> _callBack, bool _doNotDispose = false) where T : UnityEngine.Object
        {
            var key = new KeyValuePair<string, Type>(_name, typeof(T));
            AssetUnit found;
            AssetUnit<T> unit = dic.TryGetValue(key, out found) ? (AssetUnit<T>)found : null;
            if (unit == null)
            {
                unit = new AssetUnit<T>(_name);
                dic.Add(key, unit);
            }
            unit.doNotDispose |= _doNotDispose;
            T result = null;
            unit.Get((T texture) =>
            {
                result = texture;
                if (_callBack != null)
                {
                    _callBack(texture);
                }
            }, (AssetUnit<T> loaded) =>
            {
                // Nothing is kept of a texture that is not there, so a later call looks again.
                if (loaded.data == null && dic.TryGetValue(key, out found) && found == loaded)
                {
                    dic.Remove(key);
                }
            });
            return result;
        }

        /// <summary>
        /// Forgets one loaded texture (a sprite loaded for one use) unless a caller asked to keep it.
        /// </summary>
        internal void Release<T>(string _name)
        {
            var key = new KeyValuePair<string, Type>(_name, typeof(T));
            AssetUnit unit;
            if (dic.TryGetValue(key, out unit) && unit.loaded && !unit.doNotDispose)
            {
                dic.Remove(key);
            }
        }

        /// <summary>
        /// Forgets every loaded texture that was not asked for with doNotDispose; ones still
        /// loading are kept for their callers.
        /// </summary>
        public void Dispose()
        {
            List<KeyValuePair<string, Type>> keys = new List<KeyValuePair<string, Type>>();
            foreach (var pair in dic)
            {
                if (pair.Value.loaded && !pair.Value.doNotDispose)
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (var key in keys)
            {
                dic.Remove(key);
            }
        }
    }
}
