/*
 * Reports device details. GetIDFA passes through a native helper's value, and DeviceInfo encodes
 * memory size and network reachability as JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PlatformUtils {

	public static string GetIDFA () {
        return NorrorixApple.GetIDFA();
    }
    
    public static string DeviceInfo () {
            // systemMemorySize is in megabytes, so 6144 is formatted as "6.00G".
            string einfo = string.Format("{0:N2}G", SystemInfo.systemMemorySize / 1024f);

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("memory", einfo);
            dict.Add("network", ((int)Application.internetReachability).ToString());

            return JSON.Encode(dict);
    }
    
}
