/*
 * Schedules OS local notifications when the app loses focus or pauses, and cancels them when it
 * returns. Add builds a list from configured entries via LoadNotificationFromCsv, sorts it by
 * delay and sends each one with a fresh id. Those ids are kept in PlayerPrefs as a comma-separated
 * string, and Remove reads them back to cancel. The isHide flag makes Add and Remove alternate, so
 * a focus event and a pause event for the same transition schedule or cancel only once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class LocalNotificationManager : MonoBehaviour
{
    /// <summary>
    /// One pending notification; time is a delay in milliseconds from now, and repeat chooses
    /// between the repeating and one-shot send calls in Add.
    /// </summary>
    public  struct LocalNotificationData
    {
        public int typeId;
        public long time;
        public string title;
        public string message;
        public string resumeData;
        public int repeat;
        public int delay;

        public LocalNotificationData(int _typeId, long _time, int _repeat, int _delay, string _title, string _message, string _resumeData)
        {
            typeId = _typeId;
            time = _time;
            repeat = _repeat;
            delay = _delay;
            title = _title;
            message = _message;
            resumeData = _resumeData;
        }
    }

    /// <summary>
    /// Created on first read of eventGo and reused after that.
    /// </summary>
    private static GameObject m_eventGo = null;

    public static GameObject eventGo
    {
        get
        {
            if (m_eventGo == null)
            {
                m_eventGo = new GameObject("LocalNotificationManagerEventGo");
            }

            return m_eventGo;
        }
    }

    public const string EVENT_NAME = "localNotificationManagerEventName";
    public const string CHECK_TIME_EVENT_NAME = "localNotificationManagerCheckTimeEventName";

    /// <summary>
    /// ID_KEY holds the next id to hand out; KEY holds the ids already sent, joined with SPLIT.
    /// </summary>
    private const string ID_KEY = "LocalNotificationID";
    private const string KEY = "LocalNotification";
    private const char SPLIT = ',';

    private const int CSV_NOTIFICATION_ID = 1;
    private const int PRIZE_NOTIFICATION_ID = 2;
    private const int ARENA_NOTIFICATION_ID = 3;
    private const int GUILD_DONATION_NOTIFICATION_ID = 4;
    
    /// <summary>
    /// Runs while isHide is still true, so any notifications left from an earlier session are
    /// cancelled at startup.
    /// </summary>
    private void Awake()
    {
        Remove();
    }

    /// <summary>
    /// True while notifications are scheduled (or may be, at startup); Remove only runs when it is
    /// true and sets it false, and Add only runs when it is false and sets it true.
    /// </summary>
    private bool isHide = true;
    /// <summary>
    /// Returns the stored counter and saves counter + 1, so ids keep rising across sessions: the
    /// first call returns 1 and stores 2, the next returns 2.
    /// </summary>
    private int GetID()
    {
        int id = 0;
        if (PlayerPrefs.HasKey(ID_KEY))
        {
            id = PlayerPrefs.GetInt(ID_KEY);
        }
        else
        {
            id = 1;
        }
        PlayerPrefs.SetInt(ID_KEY, id + 1);
        PlayerPrefs.Save();

        return id;
    }

    /// <summary>
    /// Parses the stored string back into ids, e.g. "5,6,7" gives [5, 6, 7]; returns null when
    /// nothing is stored.
    /// </summary>
    private int[] GetLocalNotification()
    {
        if (PlayerPrefs.HasKey(KEY))
        {
            string temp = PlayerPrefs.GetString(KEY);
            string[] arr = temp.Split(SPLIT);
            int[] newArr = new int[arr.Length];
            for (int i = 0; i < arr.Length; ++i)
            {
                newArr[i] = int.Parse(arr[i]);
            }
            return newArr;
        }
        return null;
    }

    private void ClearLocalNotification()
    {
        if (PlayerPrefs.HasKey(KEY))
        {
            PlayerPrefs.DeleteKey(KEY);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Appends one id by reading the whole stored list, growing it by one and writing it back.
    /// </summary>
    private void AddLocalNotification(int _id)
    {
        int[] temp = GetLocalNotification();
        if (temp == null)
        {
            temp = new int[0];
        }
        Array.Resize(ref temp, temp.Length + 1);
        temp[temp.Length - 1] = _id;
        SaveLocalNotification(temp);
    }

    /// <summary>
    /// Joins the ids with SPLIT and no trailing separator, so [5, 6, 7] is stored as "5,6,7".
    /// </summary>
    private void SaveLocalNotification(int[] _list)
    {
        string str = string.Empty;
        for (int i = 0; i < _list.Length; ++i)
        {
            str += _list[i];
            if (i < _list.Length - 1)
            {
                str += SPLIT;
            }
        }

        PlayerPrefs.SetString(KEY, str);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Losing focus schedules notifications and regaining it cancels them; OnApplicationPause does
    /// the same, and the isHide guard drops whichever of the two arrives second.
    /// </summary>
    private void OnApplicationFocus(bool _focus)
    {
        Debug.Log("OnApplicationFocus:" + _focus);
        if (_focus)
        {
            Remove();
        }
        else
        {
            Add();
        }
    }

    private void OnApplicationPause(bool _pauseStatus)
    {
        Debug.Log("OnApplicationPause:" + _pauseStatus);
        if (!_pauseStatus)
        {
            Remove();
        }
        else
        {
            Add();
        }
    }

    List<LocalNotificationData> _notifications = new List<LocalNotificationData>();

    private void Add()
    {
        if (isHide)
        {
            return;
        }
        isHide = true;

        Log.Debug("adddddddddddddddddddddddddddddddddddddddddddd");
        // Rebuilt from configuration each time, so entries from an earlier Add are not sent again.
        _notifications.Clear();
        LoadNotificationFromCsv();

        // Earliest first, so count gives each notification its position in firing order.
        _notifications.Sort(SortNotification);

        int count = 0;
        for (int i = 0;i < _notifications.Count;i++)
        {
            LocalNotificationData notification = _notifications[i];
            count++;
            // The id is taken before sending and recorded after, so Remove can later cancel
            // exactly what was sent.
            int id = GetID();

            Log.Debug("SendNotification  id:" + id + "   time:" + notification.time + " delay:" + notification.delay + "   type:" + notification.typeId + "   message:" + notification.message + " repeat:" + notification.repeat);
            // Only configured type 1 entries reach here with repeat 1, because
            // LoadNotificationFromCsv passes the entry type as repeat; types 2 and 3 go one-shot.
            if (notification.repeat == 1)
            {
                LocalNotification.SendRepeatingNotification(id,
                   notification.time,
                   notification.delay,
                   notification.typeId,
                   notification.title,
                   notification.message,
                   new Color32(0xff, 0x44, 0x44, 255),
                   true,
                   false,
                   true,
                   "bg",
                   "notifysnd2", notification.resumeData, count);
            }
            else
            {
                LocalNotification.SendNotification(id,
                     notification.time,
                      notification.typeId,
                     notification.title,
                     notification.message,
                     new Color32(0xff, 0x44, 0x44, 255),
                     true,
                     false,
                     true,
                     "bg",
                     "notifysnd2", count, notification.resumeData);
            }

            AddLocalNotification(id);
        }
        Debug.Log("LocalNotificationManager Added: " + count);
    }

    /// <summary>
    /// Turns each configured entry into a millisecond delay from now; every entry gets typeId 1,
    /// and delay is multiplied by 1000.
    /// </summary>
    private void LoadNotificationFromCsv()
    {
        List<Notification> notifications = DataHelper.GetNotifications();

        if (Utils.IsEmpty(notifications))
        {
            return;
        }

        foreach (Notification notification in notifications)
        {
            // Type 1 uses only the hour and minute of this value; type 2 uses the full date and
            // time.
            DateTime time = DateTime.Parse(notification.time);
            if (notification.type == 1)
            {
                int hour = time.Hour;
                int minut = time.Minute;

                DateTime currentTime = DateTime.Now;
                // Today at the configured hour and minute, seconds zeroed.
                DateTime newTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, hour, minut,0);

                long totalms = (long)(currentTime - newTime).TotalMilliseconds;
                long realTime;
                // If that time has already passed today it moves to tomorrow: at 14:30 a 09:00
                // entry gives 18.5 hours, while a 20:00 entry gives 5.5 hours; an exact match
                // gives 0.
                if (totalms > 0)
                {
                    realTime = (long)(newTime.AddDays(1) - currentTime).TotalMilliseconds;
                }
                else
                {
                    realTime = (long)(newTime - currentTime).TotalMilliseconds;
                }
                Log.Debug("NOTIFIC>>>>> first notification time is ：", realTime);

                LocalNotificationData notificationData = new LocalNotificationData(1, realTime, notification.type, notification.delay * 1000, notification.title, notification.description, string.Empty);
                _notifications.Add(notificationData);
            }
            else if (notification.type == 2)
            {
                // A fixed moment; skipped if it has passed or falls in the hours CheckTime
                // rejects.
                long totalms = (long)(time - DateTime.Now).TotalMilliseconds;

                if (!CheckTime(totalms))
                {
                    continue;
                }

                LocalNotificationData notificationData = new LocalNotificationData(1, totalms, notification.type, notification.delay * 1000, notification.title, notification.description, string.Empty);
                _notifications.Add(notificationData);
            }
            // recover maxstamina time
            else if (notification.type == 3)
            {
                long recoverTime;
                // Added only when stamina is below maximum; the delay is the computed recovery
                // time.
                if (CheckRecoverStaminTime(out recoverTime))
                {
                    long totalms = recoverTime;
                    System.TimeSpan span = System.TimeSpan.FromMilliseconds(totalms);
                    DateTime finalTime = DateTime.Now + span;
                    Log.Debug("NOTIFIC>>>>> next recover max-stamin time is : " + finalTime);

                    LocalNotificationData notificationData = new LocalNotificationData(1, totalms, notification.type, notification.delay * 1000, notification.title, notification.description, string.Empty);
                    _notifications.Add(notificationData);
                }
            }
        }
    }

    /// <summary>
    /// Rejects negative offsets and any target whose hour is 23 or 0 through 9, so 10:00 passes and
    /// 09:59 does not.
    /// </summary>
    private bool CheckTime(long _time)
    {
        if (_time < 0)
        {
            return false;
        }

        DateTime time = DateTime.Now.AddMilliseconds(_time);
        if (time.Hour >= 23 || time.Hour <= 9)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false with recoverTime 0 when there is no actor or stamina is already at or above
    /// the maximum.
    /// </summary>
    private bool CheckRecoverStaminTime(out long recoverTime)
    {
        int maxStamina = ConfigValue.GetMaxStamina();

        if (GameData.actor != null)
        {
            if (GameData.actor != null && GameData.actor.stamina.value < maxStamina)
            {
                int needTime = maxStamina - GameData.actor.stamina.value;
                int recoverRate = ConfigValue.GetStaminaRecoverRate();

                // For example, with max 100, stamina 97 and rate 360000, needTime is 3 and the
                // result is 2 × 360000 plus absoluteTime minus the current server milliseconds.
                recoverTime = (needTime - 1) * recoverRate + GameData.actor.stamina.absoluteTime - TimeUtil.ServerMilliseconds;
                Log.Debug("Stamin>>>>> Recover Stamin need time : " + recoverTime);

                return true;
            }
            else
            {
                recoverTime = 0;
                Log.Debug("Stamin>>>>> stamin is max value");
            }
        }
        else
        {
            recoverTime = 0;
            Log.Debug("Stamin>>>>> actor is null");
            return false;
        }
        return false;
    }

    /// <summary>
    /// Ascending by time; equal times compare as 0, and List.Sort does not keep their order.
    /// </summary>
    private int SortNotification(LocalNotificationData _data1, LocalNotificationData _data2)
    {
        if (_data1.time > _data2.time)
        {
            return 1;
        }
        else if (_data1.time < _data2.time)
        {
            return -1;
        }
        return 0;
    }

    private void Remove()
    {
        if (!isHide)
        {
            return;
        }
        Debug.Log("LocalNotificationManager Remove!");

        isHide = false;
        // Cancels each id saved by Add, then deletes the list so the same ids are not cancelled
        // again.
        LocalNotification.ClearCount();
        int[] temp = GetLocalNotification();
        if (temp != null)
        {
            for (int i = 0; i < temp.Length; ++i)
            {
                LocalNotification.CancelNotification(temp[i]);
            }
           
            ClearLocalNotification();
        }
    }
}
