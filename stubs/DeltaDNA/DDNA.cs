// Stand-in of the DeltaDNA analytics SDK (DeltaDNA.DDNA), not its code: the singleton, its settings
// and the recording of events, each logged (UnityEngine.Debug.Log) and nothing sent. No SDK session
// is started here, so there is no user id.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeltaDNA
{
    public class Settings
    {
        public int BackgroundEventUploadRepeatRateSeconds { get; set; } = 60;
    }

    public class DDNA
    {
        static DDNA instance;
        DDNA() { }

        public static DDNA Instance => instance ??= new DDNA();
        public Settings Settings { get; } = new Settings();
        public string UserID => null;

        public void RecordEvent(string eventName) => RecordEvent(eventName, null);

        public void RecordEvent(string eventName, Dictionary<string, object> eventParams) =>
            Debug.Log("DeltaDNA (stand-in, nothing sent): RecordEvent " + eventName
                + (eventParams == null ? "" : " {" + string.Join(", ", eventParams.Select(p => p.Key + "=" + p.Value)) + "}"));
    }
}
