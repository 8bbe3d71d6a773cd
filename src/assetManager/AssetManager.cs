using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using assetBundleManager;

namespace assetManager
{
    /// <summary>
    /// Gives assets by name. getAssetPathDelegate turns a name and type into the asset's path in
    /// its bundle (the name itself when it gives nothing); the asset is taken from a loaded bundle
    /// that holds it, else from the bundle that Init found holding it (loaded then), else from
    /// Resources. A name found nowhere is logged and given as null.
    /// </summary>
    public class AssetManager : SingletonBase<AssetManager>
    {
        public static AssetManager Instance
        {
            get { return GetInstance(); }
        }

        public Func<string, Type, string> getAssetPathDelegate;

        // Asset path (and file name without extension) to the bundle that holds it.
        private readonly Dictionary<string, string> bundleOfAsset = new Dictionary<string, string>();

        /// <summary>
        /// Reads which bundle holds which asset, from the bundles in the streaming assets.
        /// </summary>
        public void Init(Action _callBack)
        {
            bundleOfAsset.Clear();
            string folder = Path.Combine(Application.streamingAssetsPath, AssetBundleManager.BUNDLE_FOLDER);
            if (Directory.Exists(folder))
            {
                string[] bundles = Directory.GetDirectories(folder);
                Array.Sort(bundles, StringComparer.Ordinal);
                foreach (string bundleFolder in bundles)
                {
                    AssetBundle bundle = AssetBundle.LoadFromFile(bundleFolder);
                    if (bundle == null)
                    {
                        continue;
                    }
                    string bundleName = Path.GetFileName(bundleFolder);
                    foreach (string assetName in bundle.GetAllAssetNames())
                    {
                        Index(assetName, bundleName);
                        Index(Path.GetFileNameWithoutExtension(assetName), bundleName);
                    }
                    bundle.Unload(false);
                }
            }
            if (_callBack != null)
            {
                _callBack();
            }
        }

        private void Index(string _asset, string _bundle)
        {
            if (!bundleOfAsset.ContainsKey(_asset))
            {
                bundleOfAsset.Add(_asset, _bundle);
            }
        }

        public void GetAsset<T>(string _name, Action<T> _callBack) where T : UnityEngine.Object
        {
            string assetName = _name;
            if (getAssetPathDelegate != null)
            {
                string path = getAssetPathDelegate(_name, typeof(T));
                if (!string.IsNullOrEmpty(path))
                {
                    assetName = path;
                }
            }

            T asset = null;
            foreach (AssetBundleManagerUnit unit in AssetBundleManager.Instance.LoadedUnits)
            {
                asset = unit.assetBundle.LoadAsset<T>(assetName);
                if (asset != null)
                {
                    break;
                }
            }

            string bundleName;
            if (asset == null && bundleOfAsset.TryGetValue(assetName.ToLowerInvariant(), out bundleName)
                && AssetBundleManager.Instance.GetAssetBundle(bundleName) == null)
            {
                AssetBundleManager.Instance.Load(bundleName, (AssetBundle bundle) =>
                {
                    if (bundle != null)
                    {
                        asset = bundle.LoadAsset<T>(assetName);
                    }
                });
            }

            if (asset == null)
            {
                asset = Resources.Load<T>(_name);
            }
            if (asset == null)
            {
                Debug.LogError("Asset not found: " + _name + " (" + typeof(T).Name + ")");
            }
            if (_callBack != null)
            {
                _callBack(asset);
            }
        }
    }
}
