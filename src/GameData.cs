/*
 * Holds static session state and derives some of it from the login payload. Setting initialBean
 * fills token, actorId and the server clock offset. msGameUserInitData is cached in memory and
 * mirrored to PlayerPrefs, so it survives restarts. The other getters read through these two
 * values.
 */
using UnityEngine;

public static class GameData
{
    private static InitialBean _initialBean;
    private static MSGameUserInitData _msGameUserInitData;

    public static string token
    {
        get;
        set;
    }

    public static long dtTime
    {
        get;
        set;
    }

    public static long actorId
    {
        get;
        set;
    }

    public static InitialBean initialBean
    {
        get { return _initialBean; }
        // On a non-null value, copies the session id and actor id, and computes dtTime as server
        // systemTime minus local TimeUtil.Milliseconds. For example, server 1,000,500 and local
        // 1,000,000 give 500. Setting null keeps the previous token, actorId and dtTime.
        set
        {
            _initialBean = value;

            if (_initialBean != null)
            {
                token = _initialBean.sessionId;
                actorId = _initialBean.actor.id;
                dtTime = _initialBean.systemTime - TimeUtil.Milliseconds;
            }
        }
    }

    public static Actor actor
    {
        get { return initialBean == null ? null : initialBean.actor; }
    }

    public static MSServer currentServer
    {
        get
        {
            return msGameUserInitData.GetLastPlayer().server;
        }

    }

    public static MSGameUserInitData msGameUserInitData
    {
        get
        {
            // Loaded lazily from PlayerPrefs the first time it is read after the cache is empty.
            // It stays null if the key is absent.
            if (_msGameUserInitData == null)
            {
                if (PlayerPrefs.HasKey("msGameUserInitData"))
                {
                    _msGameUserInitData = JSON.Decode<MSGameUserInitData>(PlayerPrefs.GetString("msGameUserInitData"));
                }
            }

            return _msGameUserInitData;
        }
        set
        {
            _msGameUserInitData = value;
            // A null value deletes the stored key instead of writing it. Either way
            // PlayerPrefs.Save flushes the change immediately.
            if (value == null)
            {
                PlayerPrefs.DeleteKey("msGameUserInitData");
            }
            else
            {
                PlayerPrefs.SetString("msGameUserInitData", JSON.Encode(_msGameUserInitData));
            }

            PlayerPrefs.Save();
        }
    }


    public static bool isGuest
    {
        // Counts as a guest when no user data is cached or stored.
        get { return msGameUserInitData == null || msGameUserInitData.gameUser.guest; }
    }

    public static bool GuideEnable
    {
        get
        {
            // actor.status holds JSON. Empty status, or JSON that decodes to null, falls back to a
            // new ActorStatus. The guide is on whenever guideIndex is not -1.
            var actorStatus = !string.IsNullOrEmpty(actor.status) ? JSON.Decode<ActorStatus>(actor.status) : new ActorStatus();
            if (actorStatus == null)
            {
                actorStatus = new ActorStatus();
            }


            return actorStatus.guideIndex != -1;
        }
    }

    public static string UserIP = string.Empty;
}
