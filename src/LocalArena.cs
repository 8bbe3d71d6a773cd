/*
 * Keeps the current actor's arena progress in PlayerPrefs as JSON, under a key prefixed by the
 * actor id so each account on the device has its own entry. Initialize replaces the stored record
 * and flags, Save writes them, and GetLocalArena reads them back, returning null when nothing is
 * stored. CheckArena combines the stored flags with a freshly fetched arena dashboard to decide
 * whether an interrupted match can be resumed, and reports the outcome through its callback.
 */
using JsonFx.Json;
using UnityEngine;
using System;

public class LocalArena
{
	public LocalArena ()
	{
	}
    public ActorArenaRecord localActorArenaRecord { get; set; }
    public bool isMatched { get; set; }
    public bool isEndCombat { get; set; }

    /// <summary>
    /// Whether or not an entry exists, all three stored values are replaced and the entry is
    /// written at once.
    /// </summary>
    public static void Initialize(ActorArenaRecord actorArenaRecord, bool isMatched, bool isEndCombat = false)
    {
        LocalArena localArena =  GetLocalArena();

        if (localArena != null)
        {
            localArena.localActorArenaRecord = actorArenaRecord;
            localArena.isMatched = isMatched;
            localArena.isEndCombat = isEndCombat;
        }
        else {
            localArena = new LocalArena();
            localArena.localActorArenaRecord = actorArenaRecord;
            localArena.isMatched = isMatched;
            localArena.isEndCombat = isEndCombat;

        }
        Save(localArena);
    }

    public static void Save(LocalArena localArena)
    {
        // The key is the actor id followed by a fixed suffix; for example, actor 1001 gives
        // 1001prefs_key_local_arena_data.
        PlayerPrefs.SetString(GameData.actor.id + "prefs_key_local_arena_data", JSON.Encode(localArena));
    }

    public static LocalArena GetLocalArena()
    {
        string json = PlayerPrefs.GetString(GameData.actor.id + "prefs_key_local_arena_data");
        // PlayerPrefs returns an empty string for a missing key, which is treated as no saved
        // state.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        return JSON.Decode<LocalArena>(json);
    }

    /// <summary>
    /// The callback gets true only when the player chooses to resume, or whatever
    /// CheckUnFinishedCombat reports. Every other path passes false.
    /// </summary>
    public static void CheckArena(Action<bool> callback)
    {
        LocalArena localArena = GetLocalArena();

        // Not matched: reports false at once, then refreshes the dashboard with no follow-up
        // callback.
        if (localArena != null && !localArena.isMatched)
        {
            callback(false);
            Game.ViewModelManager.arenaViewModel.GetActorArenaDashboard(null);
        }
        else if (localArena == null || (localArena.isMatched && localArena.isEndCombat))
        {
            // Reached when nothing is stored or the stored match has ended; the decision waits for
            // the dashboard fetch.
            Game.ViewModelManager.arenaViewModel.GetActorArenaDashboard(() =>
            {
                ActorArenaDashboard dashboard = Game.ViewModelManager.arenaViewModel.arenaDashboard;
                // Resuming needs server match info, a joined status, a stored record, and the same
                // season id on both sides. A null localArena here always gives false.
                bool canResume = dashboard.record.matchInfo != null
                    && dashboard.record.status == GameConstant.ACTOR_ARENA_STATUS_JOINED
                    && localArena != null
                    && localArena.localActorArenaRecord.seasonId == dashboard.record.seasonId;

                if (!canResume)
                {
                    callback(false);
                    return;
                }

                // Before the question is asked, the check view is shown and the tap-to-start and
                // loading views are closed.
                Game.ViewManager.ShowView<CheckView>(null, false, true);
                Game.ViewManager.CloseView<TapToStartView>(false, null);
                Game.ViewManager.UnloadLoadingView();

                // Blue resumes through the arena choose view; red aborts the duel match.
                AlertView alertView = Game.ViewManager.ShowView<AlertView>(null, false, true);
                alertView.SetContent(Game.LOC_TEXT("LOADING_VIEW_03"))
                    .SetBlueLabel(Game.LOC_TEXT("BTN_43"))
                    .SetRedLabel(Game.LOC_TEXT("BTN_38"))
                    .SetBlueBtnHandler(() =>
                    {
                        callback(true);
                        Game.ViewManager.OpenArenaChooseView();
                        Game.ViewManager.CloseView<CheckView>(false, null);
                    })
                    .SetRedBtnHandler(() =>
                    {
                        // Abandoning waits for AbortDuelMatch to complete before reporting false
                        // and closing both views.
                        Game.ViewModelManager.arenaViewModel.AbortDuelMatch(() =>
                        {
                            callback(false);
                            Game.ViewManager.CloseView<AlertView>(false, null);
                            Game.ViewManager.CloseView<CheckView>(false, null);
                        });
                    });
            });
        }
        else if (localArena.isMatched && !localArena.isEndCombat)
        {
            // Stored match not yet ended: the same server checks decide whether to hand the
            // callback to CheckUnFinishedCombat, which then answers it.
            Game.ViewModelManager.arenaViewModel.GetActorArenaDashboard(() =>
            {
                ActorArenaDashboard dashboard = Game.ViewModelManager.arenaViewModel.arenaDashboard;
                if (dashboard.record.matchInfo != null
                    && dashboard.record.status == GameConstant.ACTOR_ARENA_STATUS_JOINED
                    && localArena.localActorArenaRecord.seasonId == dashboard.record.seasonId)
                {
                    CombatManager.GetInstance().CheckUnFinishedCombat(callback);
                }
                else
                {
                    callback(false);
                }
            });
        }
        else
        {
            callback(false);
        }
    }
}
