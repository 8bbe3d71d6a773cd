using System;
using System.Collections.Generic;
using UnityEngine;
using superTween;
using wwwManager;

namespace assetBundleManager
{
    /// <summary>
    /// The asset bundles that are loaded, by name. A bundle "x" is read from the address that
    /// WWWManager gives for "AssetBundles/x" (a downloaded copy, or the streaming assets); loading
    /// one that is loaded already gives the loaded one.
    /// </summary>
    public class AssetBundleManager : SingletonBase<AssetBundleManager>
    {
        public const string BUNDLE_FOLDER = "AssetBundles";

        public static AssetBundleManager Instance
        {
            get { return GetInstance(); }
        }

        private readonly Dictionary<string, AssetBundleManagerUnit> dic = new Dictionary<string, AssetBundleManagerUnit>();

        /// <summary>
        /// Loads the bundles, then calls callBack once; bundles that fail are logged and skipped. A
        /// group of bundles takes frames to read, as on the device: callBack runs on a later frame,
        /// never inside this call (the battle's clean-up runs before a next battle's start).
        /// </summary>
        public void Load(string[] _names, Action _callBack)
        {
            foreach (string name in _names)
            {
                LoadUnit(name);
            }
            if (_callBack != null)
            {
                SuperTween.Instance.NextFrameCall(_callBack);
            }
        }

        /// <summary>
        /// callBack gets the bundle, or null when it cannot be read.
        /// </summary>
        public void Load(string _name, Action<AssetBundle> _callBack)
        {
            AssetBundleManagerUnit unit = LoadUnit(_name);
            if (_callBack != null)
            {
                _callBack(unit == null ? null : unit.assetBundle);
            }
        }

        private AssetBundleManagerUnit LoadUnit(string _name)
        {
            AssetBundleManagerUnit unit;
            if (dic.TryGetValue(_name, out unit))
            {
                if (unit.assetBundle != null)
                {
                    return unit;
                }
                dic.Remove(_name);
            }
            string url = WWWManager.Instance.GetUrl(BUNDLE_FOLDER + "/" + _name);
            AssetBundle assetBundle = AssetBundle.LoadFromFile(LocalPath(url));
            if (assetBundle == null)
            {
                Debug.LogError("AssetBundle not found: " + _name + " (" + url + ")");
                return null;
            }
            unit = new AssetBundleManagerUnit(_name, assetBundle);
            dic.Add(_name, unit);
            return unit;
        }

        /// <summary>
        /// Unloads the bundle; the assets already taken from it stay.
        /// </summary>
        public void Unload(string _name)
        {
            AssetBundleManagerUnit unit;
            if (dic.TryGetValue(_name, out unit))
            {
                dic.Remove(_name);
                if (unit.assetBundle != null)
                {
                    unit.assetBundle.Unload(false);
                }
            }
        }

        /// <summary>
        /// The loaded bundle of that name, or null.
        /// </summary>
        public AssetBundleManagerUnit GetAssetBundle(string _name)
        {
            AssetBundleManagerUnit unit;
            return dic.TryGetValue(_name, out unit) && unit.assetBundle != null ? unit : null;
        }

        internal IEnumerable<AssetBundleManagerUnit> LoadedUnits
        {
            get { return new List<AssetBundleManagerUnit>(dic.Values).FindAll(unit => unit.assetBundle != null); }
        }

        /// <summary>
        /// The file path of a file:// address ("file:///" followed by an absolute path included).
        /// </summary>
        private static string LocalPath(string _url)
        {
            if (!_url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return _url;
            }
            string path = Uri.UnescapeDataString(_url.Substring("file:".Length));
            return System.IO.Path.DirectorySeparatorChar == '/' ? "/" + path.TrimStart('/') : path.TrimStart('/');
        }
    }
}
