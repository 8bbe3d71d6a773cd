/*
 * Keeps the current actor's summon state in PlayerPrefs as JSON under an actor-prefixed key.
 * Initialize replaces the stored record and both flags and saves at once. GetLocalSummon returns
 * null when nothing has been stored.
 */
using JsonFx.Json;
using UnityEngine;

public class LocalSummon
{
    public LocalSummon()
    {
    }
    public ActorSummonRecord localActorSummonRecord { get; set; }
    public bool isReddem { get; set; }
    public bool isEndSummon { get; set; }

    /// <summary>
    /// Omitting the flags resets them to false, even if they were stored as true.
    /// </summary>
    public static void Initialize(ActorSummonRecord actorSummonRecord, bool isReddem = false, bool isEndSummon = false)
    {
        LocalSummon localSummon = GetLocalSummon();

        if (localSummon != null)
        {
            localSummon.localActorSummonRecord = actorSummonRecord;
            localSummon.isReddem = isReddem;
            localSummon.isEndSummon = isEndSummon;
        }
        else {
            localSummon = new LocalSummon();
            localSummon.localActorSummonRecord = actorSummonRecord;
            localSummon.isReddem = isReddem;
            localSummon.isEndSummon = isEndSummon;

        }
        Save(localSummon);
    }

    public static void Save(LocalSummon localSummon)
    {
        PlayerPrefs.SetString(GameData.actor.id + "prefs_key_local_summon_data", JSON.Encode(localSummon));
    }

    public static LocalSummon GetLocalSummon()
    {
        string json = PlayerPrefs.GetString(GameData.actor.id + "prefs_key_local_summon_data");
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        return JSON.Decode<LocalSummon>(json);
    }
}
