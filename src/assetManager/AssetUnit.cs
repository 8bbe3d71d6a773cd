using System;
using System.Collections.Generic;

namespace assetManager
{
    /// <summary>
    /// One asset that a factory keeps (TextureFactory, AudioFactory): loaded once through the
    /// AssetManager, its callers called back when it is there. doNotDispose marks it as kept by a
    /// caller through the factory's clean-ups.
    /// </summary>
    internal abstract class AssetUnit
    {
        public bool loaded { get; protected set; }

        public bool doNotDispose;
    }

    internal class AssetUnit<T> : AssetUnit where T : UnityEngine.Object
    {
        private readonly string name;
        private readonly List<Action<T>> callBacks = new List<Action<T>>();

        public T data { get; private set; }

        public AssetUnit(string _name)
        {
            name = _name;
        }

        /// <summary>
        /// Gives the asset (null if there is none) to callBack: at once when it is loaded, else
        /// when the load that the first caller started ends. onLoaded runs when the load ends,
        /// before the callers.
        /// </summary>
        public void Get(Action<T> _callBack, Action<AssetUnit<T>> _onLoaded)
        {
            if (loaded)
            {
                if (_callBack != null)
                {
                    _callBack(data);
                }
                return;
            }
            callBacks.Add(_callBack);
            if (callBacks.Count > 1)
            {
                return;
            }
            AssetManager.Instance.GetAsset<T>(name, (T asset) =>
            {
                data = asset;
                loaded = true;
                if (_onLoaded != null)
                {
                    _onLoaded(this);
                }
                List<Action<T>> waiting = new List<Action<T>>(callBacks);
                callBacks.Clear();
                foreach (Action<T> callBack in waiting)
                {
                    if (callBack != null)
                    {
                        callBack(asset);
                    }
                }
            });
        }
    }
}
