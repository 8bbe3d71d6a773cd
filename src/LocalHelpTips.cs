/*
 * Reports whether a help tip is being seen for the first time by the current actor. The first call
 * stores the tip name under an actor-prefixed key and returns true; later calls return false.
 */
using UnityEngine;

public class LocalHelpTips
{
    public LocalHelpTips()
    {
    }
    public static bool CheckFirstHelpTips(string helpTips)
    {
        string localString = PlayerPrefs.GetString(GameData.actor.id + helpTips);
        if (string.IsNullOrEmpty(localString))
        {
            PlayerPrefs.SetString(GameData.actor.id + helpTips, helpTips);
            return true;
        }
        return false;
    }

}
