using System;
using System.Collections.Generic;
using UnityEngine;
using assetManager;

namespace gameObjectFactory
{
    /// <summary>
    /// One prefab of the GameObjectFactory: loaded once through the AssetManager by the path the
    /// factory gives, then copied for each caller. useNum counts the holds: GetGameObject with a
    /// callback takes one (its caller releases it), Hold takes one, Release gives one back; the
    /// factory frees units that nobody holds.
    /// </summary>
    public class GameObjectFactoryUnit
    {
        private enum State { NotLoaded, Loading, Loaded }

        private readonly string path;
        private GameObject data;
        private State state = State.NotLoaded;
        private readonly List<Action<GameObject>> copyCallBacks = new List<Action<GameObject>>();
        private readonly List<Action> loadCallBacks = new List<Action>();

        public int useNum { get; private set; }

        public GameObjectFactoryUnit(string _path)
        {
            path = _path;
        }

        /// <summary>
        /// Loads the prefab and calls back when it is loaded, with no copy made.
        /// </summary>
        public void GetGameObject(Action _callBack)
        {
            Load();
            if (state == State.Loaded)
            {
                if (_callBack != null)
                {
                    _callBack();
                }
                return;
            }
            loadCallBacks.Add(_callBack);
        }

        /// <summary>
        /// Returns a new copy of the prefab once it is loaded (a load that ends at once included)
        /// and gives it to callBack too; else returns null, and callBack gets its copy when the load
        /// ends (null if there is no prefab).
        /// </summary>
        public GameObject GetGameObject(Action<GameObject> _callBack)
        {
            AddUseNum();
            Load();
            if (state == State.Loaded)
            {
                GameObject result = Copy();
                if (_callBack != null)
                {
                    _callBack(result);
                }
                return result;
            }
            copyCallBacks.Add(_callBack);
            return null;
        }

        /// <summary>
        /// Starts the load unless it is loaded or loading.
        /// </summary>
        private void Load()
        {
            if (state != State.NotLoaded)
            {
                return;
            }
            state = State.Loading;
            AssetManager.Instance.GetAsset<GameObject>(path, Loaded);
        }

        private void Loaded(GameObject _prefab)
        {
            data = _prefab;
            state = State.Loaded;
            List<Action<GameObject>> copies = new List<Action<GameObject>>(copyCallBacks);
            List<Action> loads = new List<Action>(loadCallBacks);
            copyCallBacks.Clear();
            loadCallBacks.Clear();
            foreach (Action<GameObject> callBack in copies)
            {
                if (callBack != null)
                {
                    callBack(Copy());
                }
            }
            foreach (Action callBack in loads)
            {
                if (callBack != null)
                {
                    callBack();
                }
            }
        }

        private GameObject Copy()
        {
            return data == null ? null : UnityEngine.Object.Instantiate(data);
        }

        public void AddUseNum()
        {
            useNum++;
        }

        public void DelUseNum()
        {
            useNum--;
        }

        /// <summary>
        /// Lets go of the prefab; the copies made stay. A later call loads it again.
        /// </summary>
        public void Dispose()
        {
            data = null;
            if (state == State.Loaded)
            {
                state = State.NotLoaded;
            }
        }
    }
}
