/*
 * Holds the summon state fetched from the server and wraps each summon request in an asynchronous
 * call covered by the HUD. GetActorSummonRecords loads every record into actorSummonRecords, which
 * GetAllSummonFocusVos and CheckInSummonPoint then read. The start, redeem, hero and end calls
 * work on the single current record held in actorSummonRecord. After each of them succeeds,
 * LocalSummon is initialised from that record with different flags. Callbacks run only when the
 * response passes CheckResponse and reports ok, so on failure the caller is not notified.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SummonViewModel : ViewModel
{
    /// <summary>
    /// Raised only after EndSummon succeeds with a true result, and only after the caller's own
    /// callback has run.
    /// </summary>
    public event Action endSummonCallBack;
    /// <summary>
    /// Raised each time GetActorSummonRecords stores a new set of records.
    /// </summary>
    public event Action actorSummonRecordChanged;
    /// <summary>
    /// The record of the summon in progress. StartSummon and SummonHero replace it.
    /// </summary>
    public ActorSummonRecord actorSummonRecord { get; set; }
    public IntJsonMap<ActorSummonRecord> actorSummonRecords { get; set; }

    public SummonViewModel()
    {
    }

    public override string[] InterestedNotifications()
    {
        return base.InterestedNotifications();
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
    }

    /// <summary>
    /// Reads actorSummonRecords, so GetActorSummonRecords must have completed first.
    /// </summary>
    public List<SummonFocusVO> GetAllSummonFocusVos()
    {
        List<SummonFocusVO> vos = new List<SummonFocusVO>();
        foreach (KeyValuePair<int, ActorSummonRecord> record in this.actorSummonRecords)
        {
            vos.Add(SummonFocusVO.TransFormActorSummonRecord(record.Value));
        }
        return vos;
    }

    /// <summary>
    /// 第一次进入抽卡界面提示界面
    /// </summary>
    public void CheckInSummonPoint(Action<bool> callback)
    {
        // Becomes true when any record has a summonCount of zero. An empty set of records leaves
        // it false.
        var isFirstSummon = false;
        // If no records are loaded yet, they are fetched first and the check runs inside the
        // callback. If that request fails, the callback is never called.
        if (this.actorSummonRecords == null)
        {
            this.GetActorSummonRecords(() =>
            {
                foreach (KeyValuePair<int, ActorSummonRecord> item in this.actorSummonRecords)
                {
                    if (item.Value.summonCount == 0)
                    {
                        isFirstSummon = true;
                        break;
                    }
                }
                callback(isFirstSummon);
            });
        }
        else
        {
            foreach (KeyValuePair<int, ActorSummonRecord> item in this.actorSummonRecords)
            {
                if (item.Value.summonCount == 0)
                {
                    isFirstSummon = true;
                    break;
                }
            }
            callback(isFirstSummon);
        }
    }

    public void OpenSummonView(Action callBack)
    {
        // The view is opened only through callBack, which GetActorSummonRecords calls after it has
        // stored the records.
        this.GetActorSummonRecords(callBack.Invoke);
    }

    public void GetActorSummonRecords(Action callBack = null)
    {
        HUDView.Show();
        GameService.SummonDashboard(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<IntJsonMap<ActorSummonRecord>> res = response.message as Result<IntJsonMap<ActorSummonRecord>>;
                // An empty result shows an alert, but it is still stored and the event and
                // callback still run.
                if (res.result.Count == 0)
                {
                    AlertView view = Game.ViewManager.ShowView<AlertView>();
                    view.SetContent(Game.LOC_TEXT("SUMMON_VIEW_17")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                }
                this.actorSummonRecords = res.result;
                if (this.actorSummonRecordChanged != null)
                {
                    this.actorSummonRecordChanged();
                }
                if (callBack != null)
                {
                    callBack();
                }
            }
        });
    }

    public void RedeemSummon(int focusId, int count, Action callBack)
    {
        HUDView.Show();
        GameService.RedeemSummon(focusId, count, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<ActorMoney> res = response.message as Result<ActorMoney>;
                // The returned currency id and amount are passed to the actor's money update
                // before callBack runs.
                GameData.actor.UpdateMoney(res.result.currencyId, res.result.amount);
                callBack();
                // LocalSummon is reinitialised from the current record, which this call does not
                // change.
                LocalSummon.Initialize(this.actorSummonRecord, true);
            }
        });
    }

    public void StartSummon(int focusId, Action callBack)
    {
        HUDView.Show();
        GameService.StartSummon(focusId, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<ActorSummonRecord> res = response.message as Result<ActorSummonRecord>;
                // The new record is stored before callBack runs, so both the callback and
                // LocalSummon see it.
                this.actorSummonRecord = res.result;
                callBack();
                LocalSummon.Initialize(this.actorSummonRecord, true);
            }
        });
    }

    public void EndSummon(int focusId, Action callBack)
    {
        HUDView.Show();
        GameService.EndSummon(focusId, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<bool> res = response.message as Result<bool>;
                // A false result from the server stops here: no callback, event or LocalSummon
                // reset runs.
                if (res.result)
                {
                    Log.Debug(new object[] { "结束本次抽卡" });
                    callBack();
                    if (this.endSummonCallBack != null)
                    {
                        this.endSummonCallBack();
                    }
                    // This is the only call that passes a third argument, true. StartSummon and
                    // RedeemSummon pass true as the second argument only.
                    LocalSummon.Initialize(this.actorSummonRecord, false, true);
                }
            }
        });
    }

    public void SummonHero(int focusId, int slot, Action<ActorHero> callBack)
    {
        HUDView.Show();
        GameService.SummonHero(focusId, slot, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<ActorSummonHeroResult> res = response.message as Result<ActorSummonHeroResult>;
                this.actorSummonRecord = res.result.record;
                // LocalSummon is initialised with default arguments here, before the hero is
                // stored and callBack runs.
                LocalSummon.Initialize(this.actorSummonRecord);
                // The indexer adds the hero under its id, or overwrites an existing entry with
                // that id.
                GameData.actor.heroes[res.result.hero.id] = res.result.hero;
                callBack(res.result.hero);
            }
        });
    }

    /// <summary>
    /// Re-keys the summon sets by their slot instead of their original key. Two sets with the same
    /// slot make Add throw. Returns null when there is no current record or the record has no sets.
    /// </summary>
    public Dictionary<int, ActorSummonSet> GetActorSummonSetDic()
    {
        if (this.actorSummonRecord != null && this.actorSummonRecord.summonSet != null)
        {
            Dictionary<int, ActorSummonSet> dic = new Dictionary<int, ActorSummonSet>();
            foreach (KeyValuePair<int, ActorSummonSet> pair in this.actorSummonRecord.summonSet)
            {
                dic.Add(pair.Value.slot, pair.Value);
            }
            return dic;
        }
        return null;
    }

    public void GetSummonFocusRates(int focusId, Action<List<SummonRate>> callBack)
    {
        HUDView.Show();
        GameService.SummonRates(focusId, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<List<SummonRate>> res = response.message as Result<List<SummonRate>>;
                List<SummonRate> rates = res.result;
                callBack(rates);
            }
        });
    }
}
