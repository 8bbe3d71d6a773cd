/*
 * Downloads a list of resource packages one after another, and unpacks each package into a chosen
 * directory. StartDownload resets the shared index and list, then calls DownloadNext. DownloadNext
 * starts a WWW request and runs WaitForRequest as a coroutine on Game.Mono. The completion
 * callback unzips the data, advances _currentIndex and calls DownloadNext again, so the packages
 * are fetched strictly one at a time. SetDownloadDirectory must be called before StartDownload,
 * because _downloadDir is combined into the temporary zip path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DownloadManager
{
    /// <summary>
    /// True from the first DownloadNext call until the index passes the end of the list. An empty
    /// list sets it true and then false in the same call.
    /// </summary>
    private bool _downloading = false;
    private string _downloadDir;
    /// <summary>
    /// Index into _downloadList of the package being fetched. It only moves forward after a
    /// successful unzip.
    /// </summary>
    private int _currentIndex;
    private List<ResourcePackage> _downloadList;

    public DownloadManager()
    {
    }

    /// <summary>
    /// Arguments are total packages, current index, request progress from 0 to 1, and a completed
    /// flag. With 3 packages, the second reports (3, 1, 0.4, false) while running and (3, 1, 1,
    /// true) once unpacked.
    /// </summary>
    public Action<int, int, float, bool> downloadProgress { get; set; }

    public Action<string> errorHandler { get; set; }

    public bool downloading
    {
        get { return _downloading; }
    }

    public List<ResourcePackage> downloadList
    {
        get { return _downloadList; }
    }

    public void SetDownloadDirectory(string dirPath)
    {
        _downloadDir = dirPath;
    }

    public void StartDownload(List<ResourcePackage> rps)
    {
        _currentIndex = 0;
        _downloadList = rps;
        DownloadNext();
    }

    private void DownloadNext()
    {
        _downloading = true;

        if (_currentIndex < _downloadList.Count)
        {
            var pkg = _downloadList[_currentIndex];

            var www = new WWW(pkg.uri);

            Log.Debug("Start download:", pkg.uri);

            Game.Mono.StartCoroutine(WaitForRequest(www, progress =>
            {
                if (downloadProgress != null)
                {
                    downloadProgress(_downloadList.Count, _currentIndex, progress, false);
                }
            }, err =>
            {
                if (err == null)
                {
                    Log.Debug("Download completed:", pkg.uri);

                    // The zip always goes to the same name inside the target directory, is
                    // extracted there, and is then removed.
                    var zipPath = Path.Combine(_downloadDir, "tmp.zip");
                    File.WriteAllBytes(zipPath, www.bytes);

                    ZipHelper.UnZip(zipPath, _downloadDir, null, true);
                    File.Delete(zipPath);

                    if (downloadProgress != null)
                    {
                        downloadProgress(_downloadList.Count, _currentIndex, 1, true);
                    }


                    // The index only advances on success, so each package is unpacked before the
                    // next request starts.
                    _currentIndex++;
                    DownloadNext();
                }
                else
                {
                    Log.Error("Download file got error:", pkg.uri, err);
                    // The index is left unchanged on failure, so the same package is requested
                    // again after the Utils.SetTimeout delay. errorHandler runs after the retry is
                    // scheduled.
                    Utils.SetTimeout(DownloadNext, 1);

                    if (errorHandler != null)
                    {
                        errorHandler(err);
                    }
                }
            }));
        }
        else
        {
            _downloading = false;

            Log.Debug("download finished!");
        }
    }

    IEnumerator WaitForRequest(WWW www, Action<float> progressHandler, Action<string> completeHandler)
    {
        while (!www.isDone)
        {
            progressHandler(www.progress);
            yield return null;
        }

        completeHandler(www.error);
        if (www.error != null)
        {
            Log.Warn("Download got error:", www.url, www.error, www.text);
        }

        www.Dispose();
    }


    IEnumerator TT()
    {
        ResourcePackage pkg = _downloadList[_currentIndex];

        using (WWW www = new WWW(pkg.uri))
        {
            yield return www;
            downloadProgress(_downloadList.Count, _currentIndex, www.progress, false);

            var err = www.error;
            if (err == null)
            {
                Log.Debug("Download completed:", pkg.uri);

                var zipPath = Path.Combine(_downloadDir, "tmp.zip");
                File.WriteAllBytes(zipPath, www.bytes);

                ZipHelper.UnZip(zipPath, _downloadDir, null, true);
                File.Delete(zipPath);

                if (downloadProgress != null)
                {
                    downloadProgress(_downloadList.Count, _currentIndex, 1, true);
                }


                _currentIndex++;
                DownloadNext();
            }
            else
            {
                Log.Error("Download file got error:", pkg.uri, err);
                Utils.SetTimeout(DownloadNext, 1);

                if (errorHandler != null)
                {
                    errorHandler(err);
                }
            }
        }
    }
}
