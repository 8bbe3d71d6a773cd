/*
 * Keeps hot-update resources in a folder under the app's persistent data path, along with a JSON
 * record of the package versions installed so far. Init must run first, because it loads that
 * record and creates the folders that the version checks and downloads rely on.
 * CheckPackagesVersion asks the game service for the package list, and FilterPackageList compares
 * each package with its recorded or built-in version. DownloadResourcePackages passes the chosen
 * packages to the shared DownloadManager and records each one as it finishes. After the last
 * package it reports whether a restart, a data reload or asset bundle reloads are needed, and
 * ReloadAssetBundles carries out the last of these.
 */
using DownloadCompletedHandler = System.Action<bool, bool, System.Collections.Generic.IList<string>>;

public static class Hotfix
{
    /// <summary>
    /// This field is not readonly, but the two paths below are computed from it once, when the type
    /// is initialized, so changing it later does not move them.
    /// </summary>
    public static string resourcesDirName = "euclidNorrorixOSa01";

    public static readonly string downloadedPath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, resourcesDirName);

    public static readonly string downloadedDataPath = System.IO.Path.Combine(downloadedPath, "data");

    private static DownloadManager downloadManager = new DownloadManager();

    /// <summary>
    /// Maps each package name to the HotfixResource holding the version that was last installed for
    /// it.
    /// </summary>
    public static readonly string hotfixRecordFile = UnityUtils.PersistentFileFullName("fixedResource");

    private static System.Collections.Generic.List<ResourcePackage> _downloadList;

    /// <summary>
    /// Stays null until Init runs, and both FilterPackageList and the download progress callback
    /// index into it.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, HotfixResource> _hotfixedResources;

    private static System.Action<Tuple<ResourcePackage, System.Collections.Generic.List<ResourcePackage>>> _updateCompletedHandler;


    public static void Init() {
        // A missing record file means nothing has been hot-updated yet, so an empty dictionary is
        // used and every package is compared with the built-in version.
        var jsonData = System.IO.File.Exists(hotfixRecordFile) ? System.IO.File.ReadAllText(hotfixRecordFile) : null;
        _hotfixedResources = jsonData != null ? JSON.Decode<System.Collections.Generic.Dictionary<string, HotfixResource>>(jsonData) : new System.Collections.Generic.Dictionary<string, HotfixResource>();
        if (!System.IO.Directory.Exists(downloadedPath)) {
            System.IO.Directory.CreateDirectory(downloadedPath);
        }
        if (!System.IO.Directory.Exists(downloadedDataPath)) {
            System.IO.Directory.CreateDirectory(downloadedDataPath);
        }
        downloadManager.SetDownloadDirectory(downloadedPath);
    }

    public static string GetDownloadedFilePath(string fileName) {
        return System.IO.Path.Combine(downloadedPath, fileName);
    }

    public static string GetDownloadedDataFilePath(string fileName) {
        return System.IO.Path.Combine(downloadedDataPath, fileName);
    }

    /// <summary>
    /// Prefers a downloaded copy in the data folder and otherwise falls back to the built-in
    /// Resources asset under data/, dropping the extension because Resources.Load takes paths
    /// without one. For example, "items.json" tries data/items.json on disk and then Resources
    /// "data/items". If neither exists, the result is an empty string.
    /// </summary>
    public static string ReadTextFromDataPath(string fileName)
    {
        var path = System.IO.Path.Combine(downloadedDataPath, fileName);
        if (System.IO.File.Exists(path))
        {
            return System.IO.File.ReadAllText(path);
        }
        var filenameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fileName);
        var textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("data/" + filenameWithoutExt);
        if (textAsset != null)
        {
            return textAsset.text;
        }
        return string.Empty;
    }

    static void SaveRecord() {
        // Rewrites the whole record on every call, so packages that finished before an
        // interruption stay recorded.
        System.IO.File.WriteAllText(hotfixRecordFile, JSON.Encode(_hotfixedResources));
    }

    #region 版本
    /// <summary>
    /// 检测资源服务器下载列表。
    /// </summary>
    public static void CheckPackagesVersion(System.Action<Tuple<ResourcePackage, System.Collections.Generic.List<ResourcePackage>>> checkHandler) {
        // A download already in progress makes this a no-op, and checkHandler is not called.
        if (downloadManager.downloading) {
            Log.Warn("Downloading now, skip version check.");
            return;
        }
        Log.Debug("CheckPackagesVersion...");
        var lang = Game.LanguageManager.language;
        var channel = GameConfig.Channel.name;
        GameService.GetPackage("euclid", UnityUtils.GetPlatformName(), lang, channel, delegate (ServiceResponse response) {
            // Error code -1 is treated as a timeout. An alert offers a button that reruns this
            // method with the same handler, and nothing else happens until it is pressed.
            if (response.error != null && response.error.errorCode == -1) {
                Log.Debug("连接超时，正在重试...");
                AlertView alertView = Game.ViewManager.ShowView<AlertView>();
                alertView.SetContent(Game.LOC_TEXT("CONNECTION_ERROR_01")).SetBlueLabel(Game.LOC_TEXT("BTN_08")).SetBlueBtnHandler(delegate {
                    CheckPackagesVersion(checkHandler);
                });
                return;
            }
            if (GameUtil.CheckResponse(response, true)) {
                var rps = response.message as System.Collections.Generic.List<ResourcePackage>;
                var tupleCollection = FilterPackageList(rps);
                checkHandler(tupleCollection);
            }
        });
    }

    /// <summary>
    /// Classifies a given list the same way as the completion step in DownloadResourcePackages,
    /// except that only the "data/euclid_dat_" prefix sets reloadDataRequired here.
    /// </summary>
    public static void FixedStatus(System.Collections.Generic.List<ResourcePackage> rps, out bool restartRequired, out bool reloadDataRequired, out System.Collections.Generic.List<string> reloadAbNames) {
        restartRequired = false;
        reloadDataRequired = false;
        reloadAbNames = new System.Collections.Generic.List<string>();
        foreach (var item in rps) {
            if (item.restart) {
                restartRequired = true;
            }
            if (item.pack.StartsWith("data/euclid_dat_")) {
                reloadDataRequired = true;
            }
            if (System.Linq.Enumerable.Contains(GameConstant.PRELOAD_ASSETBUNDLES, item.pack)) {
                reloadAbNames.Add(item.pack);
            }
        }
    }

    /// <summary>
    /// 开始下载资源包。
    /// </summary>
    public static void DownloadResourcePackages(
        System.Collections.Generic.List<ResourcePackage> rps,
        System.Action<int, int, float> onProgressHandler,
        DownloadCompletedHandler onAllCompletedHandler) {
        _downloadList = rps;
        // Errors are only logged, so neither the progress handler nor the completion handler hears
        // about them.
        downloadManager.errorHandler = (string err) => {
            Log.Error("download got error:", err);
        };
        // The index refers to _downloadList, which is the same list passed to StartDownload below.
        downloadManager.downloadProgress = (int total, int index, float progress, bool completed) => {
            onProgressHandler(total, index, progress);
            if (completed) {
                var pack = _downloadList[index];
                // Each package is recorded as soon as it completes, so a later version check skips
                // it even if the remaining packages fail.
                _hotfixedResources[pack.pack] = new HotfixResource() { name = pack.pack, version = pack.version };
                SaveRecord();
                // The last index is total - 1, so with 3 packages the summary runs when index 2
                // completes.
                if (index >= total - 1) {
                    Log.Debug("下载完毕！");
                    var reloadAppRequired = false;
                    var reloadDataRequired = false;
                    var reloadAbNames = new System.Collections.Generic.List<string>();
                    foreach (var item in downloadManager.downloadList) {
                        if (item.restart) {
                            reloadAppRequired = true;
                        }
                        // Matches a package named "data" and, like FixedStatus, names starting
                        // with "data/euclid_dat_".
                        if (item.pack == "data" || item.pack.StartsWith("data/euclid_dat_")) {
                            reloadDataRequired = true;
                        }
                        if (System.Linq.Enumerable.Contains(GameConstant.PRELOAD_ASSETBUNDLES, item.pack)) {
                            reloadAbNames.Add(item.pack);
                        }
                    }
                    Log.Debug("onAllCompleted:", reloadAppRequired, reloadDataRequired, string.Join("|", reloadAbNames.ToArray()));
                    // The arguments are, in order, restart needed, data reload needed, and the
                    // asset bundles to reload.
                    onAllCompletedHandler(reloadAppRequired, reloadDataRequired, reloadAbNames);
                }
            }
        };
        Log.Debug("准备更新资源...");
        downloadManager.StartDownload(_downloadList);
    }
    #endregion

    static Tuple<ResourcePackage, System.Collections.Generic.List<ResourcePackage>> FilterPackageList(System.Collections.Generic.List<ResourcePackage> rps) {
        // The built-in text asset "v" holds the version string used as the baseline for any
        // package missing from the record.
        var version = UnityEngine.Resources.Load<UnityEngine.TextAsset>("v");
        var localV = new System.Version(version.text);
        ResourcePackage appPack = null;
        var pendingRps = new System.Collections.Generic.List<ResourcePackage>();
        foreach (var pack in rps) {
            HotfixResource hotfixResource;
            // For example, if the record holds 1.0.3 for a package and the server offers 1.0.5,
            // the package is queued. If the package is unrecorded and the built-in version is
            // 1.2.0, a server version of 1.1.9 is skipped.
            System.Version packV = _hotfixedResources.TryGetValue(pack.pack, out hotfixResource) ? new System.Version(hotfixResource.version) : localV;
            if (new System.Version(pack.version) > packV) {
                // A newer "application" package ends the scan and is returned as the first item.
                // Packages listed after it are never examined, so pendingRps holds only those that
                // came before it.
                if (pack.pack == "application") {
                    appPack = pack;
                    break;
                }
                pendingRps.Add(pack);
                Log.Debug(string.Format("---> [NEW] 需要下载的文件: {0}  版本号: {1} -> {2}", pack.pack, packV.ToString(), pack.version));
                continue;
            }
            Log.Debug(string.Format("---> [SKIP] 文件: {0}  版本号: {1} -> {2}", pack.pack, packV.ToString(), pack.version));
        }
        Log.Debug("First:", appPack, "Second:", pendingRps.Count);
        return Tuple.Create(appPack, pendingRps);
    }

    #region
    public static void ReloadAssetBundles(System.Collections.Generic.IList<string> abNames, System.Action callback) {
        // The counter n tracks completed loads, and callback fires once n reaches the number of
        // names. If no load ever completes, callback is never called.
        var n = 0;
        var loadCompletedHandler = new System.Action<UnityEngine.AssetBundle>((ab) => {
            Log.Debug("Reloaded ab:", abNames[n]);
            n++;
            if (n == abNames.Count) {
                callback();
            }
        });
        // Every bundle is unloaded before any of them is loaded again.
        Utils.Each(abNames, (abName) => {
            assetBundleManager.AssetBundleManager.Instance.Unload(abName);
        });
        Utils.Each(abNames, (fn) => {
            assetBundleManager.AssetBundleManager.Instance.Load(fn, loadCompletedHandler);
        });
    }
    #endregion

    /// <summary>
    /// 检测磁盘空间，如果空间小于 200M 则提示清理磁盘。
    /// </summary>
    static void CheckDiskSpaceAndStartDownload(System.Collections.Generic.List<ResourcePackage> rps) {
        var space = FileUtils.FreeSpace;
        Log.Debug("FreeSpace:", space);
        // A reading of zero or less skips the warning and downloads straight away. Otherwise, the
        // alert button reruns the whole check, so the prompt repeats until more than 200 MB
        // (209,715,200 bytes) is free.
        if (space > 0 && space < 200 * 1024 * 1024L) {
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent("INFO_NOT_ENOUGH_SPACE").SetBlueLabel(Game.LOC_TEXT("BTN_08")).SetBlueBtnHandler(delegate {
                CheckDiskSpaceAndStartDownload(rps);
            });
        } else {
            downloadManager.StartDownload(rps);
        }
    }
}
