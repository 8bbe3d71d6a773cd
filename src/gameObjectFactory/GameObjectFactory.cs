/*
 * Caches one GameObjectFactoryUnit per asset path in a shared dictionary and routes every cached
 * load request through it, creating the unit on the first request for a path. Callers preload or
 * fetch by path, then call Hold and Release to move a unit's use count. Dispose(bool) drops the
 * units whose count is zero, or all units when forced. Initialize and InitializeAll first map
 * asset names to paths with DataHelper.GetAssetPath2, then preload and hold them. A second Dispose
 * overload drops every cached path that belongs to a named asset bundle, while GetOnceGameObject
 * bypasses the cache entirely.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace gameObjectFactory
{
    public class GameObjectFactory
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static GameObjectFactory _Instance;
        /// <summary>
        /// Keyed by asset path. Hold, Release and RemoveGameObject must use the same key form, or
        /// their lookups miss.
        /// </summary>
        public Dictionary<string, GameObjectFactoryUnit> dic = new Dictionary<string, GameObjectFactoryUnit>();

        public GameObjectFactory()
        {
        }

        public static GameObjectFactory Instance {
            get {
				if (_Instance == null) {
					_Instance = new GameObjectFactory ();
				}
				return _Instance;
            }
        }

        /// <summary>
        /// Same get-or-create step as GetGameObject, but the caller only gets a completion
        /// callback, not the object.
        /// </summary>
        public void PreloadGameObject (string _path, Action _callBack)
        {
			GameObjectFactoryUnit quit;
            if (!dic.TryGetValue (_path, out quit)) {
                quit = new GameObjectFactoryUnit (_path);
                dic.Add (_path, quit);
            }
            quit.GetGameObject (_callBack);
        }
        public GameObject GetGameObject (string _path, Action<GameObject> _callBack)
        {
			GameObjectFactoryUnit quit;
            if (!dic.TryGetValue(_path, out quit)) {
                quit = new GameObjectFactoryUnit (_path);
                dic.Add (_path, quit);
            }
            return quit.GetGameObject (_callBack);
        }
        public void Hold (IList<string> _paths)
        {
			foreach (var path in _paths)
			{
				Hold (path);
			}
        }
        /// <summary>
        /// Returns false without creating a unit when the path was never preloaded or fetched, so a
        /// path must be requested before it can be held.
        /// </summary>
        public bool Hold (string _path)
        {
			GameObjectFactoryUnit quit;
            if (!dic.TryGetValue (_path, out quit)) {
                return false;
            }
            quit.AddUseNum ();
            return true;
        }
        public bool Release (string _path)
        {
			GameObjectFactoryUnit quit;
            if (!dic.TryGetValue (_path, out quit)) {
                return false;
            }
            quit.DelUseNum ();
            return true;
        }
        public void Dispose(bool _force)
        {
            List<string> delKey = null;

            // Keys are gathered here and removed after the loop because removing from a Dictionary
            // while enumerating it throws InvalidOperationException.
            var it = dic.GetEnumerator();
            while (it.MoveNext()) {
                var item = it.Current;
                if (_force || item.Value.useNum == 0) {
                    item.Value.Dispose ();
                    if (null == delKey) {
                        delKey = new List<string> ();
                    }
                    delKey.Add (item.Key);
                }
            }
            if (delKey != null) {
                for (int i = 0; i < delKey.Count; ++i) {
                    dic.Remove (delKey[i]);
                }
            }
        }

        /// <summary>
        /// 批量加载gameobject
        /// </summary>
        public void InitializeAll(string[] assetNames, Action callback)
        {
            int count = assetNames.Length;
            if (count <= 0) {
                if (callback != null) {
                    callback();
                }
                return;
            }
            // count is shared by all callbacks through the closure. With three names it goes 3, 2,
            // 1, 0, and callback runs on the last completion.
            assetNames.Each((string an)=>{
                this.Initialize(an, ()=>{
                    count--;
                    if(count <= 0)
                    {
                        callback();
                    }
                });
            });
        }

        /// <summary>
        /// 根据资源名加载gameobject
        /// </summary>
        public void Initialize(string name, Action initializedCallback)
        {
            string assetPath = DataHelper.GetAssetPath2(name);
            PreloadGameObject(assetPath, initializedCallback);
            // Runs after PreloadGameObject has added the entry, so Hold finds it and returns true.
            Hold(assetPath);
        }

        /// <summary>
        /// 释放bundle中资源
        /// </summary>
        public void Dispose(string assetbundleName)
        {
            var unit = Game.AssetBundleManager.GetAssetBundle(assetbundleName);
            if(unit == null){
                return;
            }
            var names = unit.AssetNames;
            if(names == null || names.Length <= 0){
                return;
            }
            for(int i = 0, len = names.Length; i < len; i++){
                var name = names[i];
                var assetPath = DataHelper.GetAssetPath2(name);

                // Names from the bundle go through the same path mapping as Initialize, so only
                // entries made that way match.
                if(dic.ContainsKey(assetPath))
                {
                    var item = dic[assetPath];
                    dic.Remove(assetPath);
                    item.Dispose();
                }
            }
            
        }

        public void RemoveGameObject(string assetName)
        {
            // Uses the argument directly as the dictionary key, with no name-to-path mapping.
            if(dic.ContainsKey(assetName))
            {
                var item = dic[assetName];
                dic.Remove(assetName);
                item.Dispose();
            }
        }
        
        public GameObject GetOnceGameObject (string _path, Action<GameObject> _callBack)
        {
			// This unit is never added to dic, so Hold, Release and both Dispose overloads never
			// reach it.
			GameObjectFactoryUnit quit = new GameObjectFactoryUnit(_path);
            return quit.GetGameObject (_callBack);
        }
    }
}
