/*
 * Wraps the HelpShift support SDK, accessed through HelpshiftExampleScript.Instance. Init
 * subscribes to unread-message counts and sets the SDK language from the game language. Login
 * identifies the player by actor id and name. Click refreshes the metadata, then opens either FAQs
 * or the conversation depending on the unread count. The count setter forwards each new value to
 * every callback registered through SetDidReceiveUnreadMessageCountCallBack. The disabledHelpShift
 * channel flag stops only Init and Login.
 */
using DeltaDNA;
using HelpShift;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HelpShiftUtil
{
    /// <summary>
    /// hs用，玩家创建角色时间
    /// </summary>
    private const string createTime = "create_time";
    /// <summary>
    /// hs用，玩家所在服务器
    /// </summary>
    private const string serverId = "server_id";
    /// <summary>
    /// ddna_user_id
    /// </summary>
    private const string ddnaUserId = "ddna_user_id";
    /// <summary>
    /// 系统中总内存的大小（以 MB 为单位）
    /// </summary>
    private const string memory_size = "memory_size";

    /// <summary>
    /// 语言列表，key是CG的配置，value是ob的配置
    /// </summary>
    private static readonly Dictionary<string, string> languageList = new Dictionary<string, string>
    {
        {"en-US", "en"},
        {"zh-CN", "zh-Hans"},
        {"zh-TW", "zh-Hant"},
        {"de-DE", "de"},
        {"fr-FR", "fr"},
        {"ru-RU", "ru"},
        {"it-IT", "it"},
        {"es-ES", "es"},
        {"pt-PT", "pt"},
        {"ko-KR", "ko"},
        {"ja-JP", "ja"},
        {"th-TH", "th"},
        {"id-ID", "id"},
        {"ar-SA", "ar"},
        {"tr-TR", "tr"},
    };

    /// <summary>
    /// 标签列表，如果向大数组添加新元素，比如overflow这种，hs建议保存原始数组下标的排序
    /// </summary>
    private static readonly string[] tagArr = new string[] { "r1", "r2", "r3", "r4", "r5", "r6", "r7", "r8", "rx" };
    private static readonly int[] topupPointArr = new int[] { 20, 100, 200, 500, 1000, 2000, 5000, 20000 };

    /// <summary>
    /// 放哪些数据（ps:玩家创建时间、所在服务器、memory等）
    /// </summary>
    private static Dictionary<string, object> metaData = new Dictionary<string, object>();

    /// <summary>
    /// Unread count kept as the string the SDK sends. Every assignment, including Click's reset to
    /// "0", notifies the registered callbacks.
    /// </summary>
    public static string count
    {
        get { return m_count; }
        private set
        {
            m_count = value;
            if (getCountCallBack != null)
            {
                getCountCallBack(m_count);
            }
        }
    }
    private static string m_count = "0";
    private static Action<string> getCountCallBack;

    public static void Init()
    {
        if (GameConfig.Channel.disabledHelpShift)
        {
            return;
        }
        // Subscribes ReceiveCount so SDK count updates flow into count.
        var instance = HelpshiftExampleScript.Instance;
        instance.didReceiveUnreadMessageCountCallBack += ReceiveCount;

        // Game languages missing from languageList fall back to the "en-US" mapping, "en".
        if (languageList.ContainsKey(Game.LanguageManager.language))
        {
            HelpshiftExampleScript.Instance.SetLanguage(languageList[Game.LanguageManager.language]);
        }
        else
        {
            HelpshiftExampleScript.Instance.SetLanguage(languageList["en-US"]);
        }
    }

    public static void Login()
    {
        if (GameConfig.Channel.disabledHelpShift)
        {
            return;
        }
        HelpshiftExampleScript.Instance.Login(GameData.actor.id.ToString(), GameData.actor.name);
    }

    /// <summary>
    /// With no unread messages it opens the FAQs. Otherwise it resets the count to "0" and opens
    /// the conversation.
    /// </summary>
    public static void Click()
    {
        UpdateTag();

        if (count == "0")
        {
            HelpshiftExampleScript.Instance.onShowFAQsClick();
        }
        else
        {
            count = "0";
            HelpshiftExampleScript.Instance.onShowConversationClick();
        }
    }

    /// <summary>
    /// The DDNA user id and memory size are always refreshed. Create time and server are added only
    /// once an actor is loaded. The dictionary persists between calls, so earlier keys stay and are
    /// sent each time.
    /// </summary>
    private static void UpdateTag()
    {
        metaData[ddnaUserId] = DDNA.Instance.UserID;
        metaData[memory_size] = SystemInfo.systemMemorySize;
        if (GameData.actor != null)
        {
            metaData[createTime] = GameData.actor.createTime;
            metaData[serverId] = GameData.currentServer.id;
        }

        HelpshiftExampleScript.Instance.UpdateMetaData(metaData);
    }

    /// <summary>
    /// Stores or overwrites one key, then pushes the whole metadata dictionary.
    /// </summary>
    public static void AdddMetaData(string _key, object _data)
    {
        metaData[_key] = _data;

        HelpshiftExampleScript.Instance.UpdateMetaData(metaData);
    }

    /// <summary>
    /// Delegates are combined with +=, so each call adds another subscriber.
    /// </summary>
    public static void SetDidReceiveUnreadMessageCountCallBack(Action<string> _action)
    {
        getCountCallBack += _action;
    }

    private static void ReceiveCount(string _count)
    {
        count = _count;
    }

    public static void RegisterForPush(string _id)
    {
        HelpshiftExampleScript.Instance.registerForPush(_id);
    }

    public static void RegisterDeviceToken(string _token)
    {
        HelpshiftExampleScript.Instance.registerDeviceToken(_token);
    }

    public static void HandlePushNotification(Dictionary<string, object> hsPushData)
    {
        HelpshiftExampleScript.Instance.handlePushNotification(hsPushData);
    }
}
