/*
 * Runs the scripted tutorial combats a new player plays before the guide is marked finished. Awake
 * reads the actor status and, unless guideIndex is -1, loads the first entry of _guidecombats.
 * From then on, combat events dispatched on the shared _eventGO drive the guide. Round events show
 * a round's panel, and step events show a step's panel and accept map presses and releases only on
 * that step's cells. combat_end either loads the next combat or writes guideIndex -1 back to the
 * server and removes the component; _index, _roundList, _combatRound and _roundStep carry progress
 * between events.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using superFunction;
using UnityEngine;

public class Guide : MonoBehaviour
{
    /// <summary>
    /// Builds the two guide combats in play order. Each round table is keyed by the round number
    /// that CombatRound receives; the first Initialize argument of each round is stored in its
    /// round property but is not used for lookups here. Each RoundStep takes a panel name, then
    /// press x, press y, release x, release y.
    /// </summary>
    public Guide()
    {
        List<GuideCombat> list = new List<GuideCombat>();
        // First combat: round 1 opens GuideTipsPanel when the round begins, and each of its two
        // rounds has a single step, whose panel is shown after a dialogue.
        list.Add(GuideCombat.Initialize(Guide.combatJSON01, new Dictionary<int, GuideCombatRound>
        {
            {
                1,
                GuideCombatRound.Initialize(1, "GuideTipsPanel", new List<RoundStep>
                {
                    RoundStep.Initialize("GuideTipAnimationPanel", 0, 4, 2, 4)
                })
            },
            {
                2,
                GuideCombatRound.Initialize(1, new List<RoundStep>
                {
                    RoundStep.Initialize("GuideTipAnimationPanel5", 2, 4, 4, 3)
                })
            }
        }));
        // Second combat: round 1 has two steps, taken in turn by step index 0 and 1, and neither
        // round has a round-level panel, so CombatRound shows nothing for them.
        list.Add(GuideCombat.Initialize(Guide.combatJSON02, new Dictionary<int, GuideCombatRound>
        {
            {
                1,
                GuideCombatRound.Initialize(1, new List<RoundStep>
                {
                    RoundStep.Initialize("GuideTipAnimationPanel2", 1, 4, 4, 3),
                    RoundStep.Initialize("GuideTipAnimationPanel3", 1, 3, 4, 3)
                })
            },
            {
                2,
                GuideCombatRound.Initialize(1, new List<RoundStep>
                {
                    RoundStep.Initialize("GuideTipAnimationPanel4", 3, 3, 5, 3)
                })
            }
        }));
        // _index selects from this list; GetGuideCombat returns null once _index reaches its count
        // of two.
        this._guidecombats = list;
    }

    /// <summary>
    /// Creates the shared event object on first access and returns the same one on later calls; the
    /// listener methods use _eventGO directly, so they act on the object stored here.
    /// </summary>
    public static GameObject EventGo
    {
        get
        {
            GameObject result;
            if (Guide._eventGO == null)
            {
                GameObject gameObject = new GameObject("GuideEventGo");
                Guide._eventGO = gameObject;
                result = gameObject;
            }
            else
            {
                result = Guide._eventGO;
            }
            return result;
        }
    }

    private void Awake()
    {
        // A null status string and a decode that yields null both fall back to a default
        // ActorStatus, so _status is never null past this point.
        ActorStatus actorStatus;
        if (GameData.actor.status != null)
        {
            actorStatus = JSON.Decode<ActorStatus>(GameData.actor.status);
        }
        else
        {
            actorStatus = new ActorStatus();
        }
        if (actorStatus == null)
        {
            actorStatus = new ActorStatus();
        }
        this._status = actorStatus;
        // guideIndex -1 is the finished mark written by Refresh. Any other value starts the guide
        // from the first combat, since _index is reset to 0 rather than taken from guideIndex.
        if (this._status.guideIndex == -1)
        {
            UnityEngine.Object.Destroy(this);
        }
        else
        {
            this._index = 0;
            this._roundList = null;
            this._combatRound = null;
            this._roundStep = null;

            GuideCombat guideCombat = this.GetGuideCombat(this._index);
            if (guideCombat != null)
            {
                // The round table is set before listeners are added so that any round event finds
                // the current combat's rounds.
                this._roundList = guideCombat.combatRounds;
                this.AddEventListeners();
                // DisableCombatClick makes the click checks refuse every press and release until
                // CombatRoundStep installs the checks for an actual step.
                this.DisableCombatClick();
                this.InitCombat(guideCombat.combatJSON);

            }
            else
            {
                UnityEngine.Object.Destroy(this);
            }
            // Object.Destroy takes effect at the end of the frame, so this event is still logged
            // when no combat exists.
            AnalyticsUtils.LogEvent("newguide_enter");
        }
    }

    /// <summary>
    /// Returns the combat at index, or null once index is at or past the end; with two combats,
    /// index 2 gives null, which EndCombat treats as the guide being over.
    /// </summary>
    private GuideCombat GetGuideCombat(int index)
    {
        GuideCombat result;
        if (index < this._guidecombats.Count)
        {
            result = this._guidecombats[index];
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Takes the site id from initData.initMap.siteId in the combat JSON to build the prelude
    /// view's data, then waits for combat resources to load. Inside the callback it clears every
    /// open view, shows SitePreludeView, and only then hands the decoded start result to
    /// CombatManager.
    /// </summary>
    private void InitCombat(string combatJSON)
    {
        CombatStartResult initCombatResult = JSON.Decode<CombatStartResult>(combatJSON);
        int siteId = initCombatResult.initData.initMap.siteId;
        SiteDetailVO data = SiteDetailVO.Initialize(siteId);
        Game.ViewManager.LoadCombatResources(delegate
        {
            Game.ViewManager.RemoveAllView(null);
            Game.ViewManager.ShowView<SitePreludeView>(data, false, true);
            CombatManager.GetInstance().Initialize(initCombatResult);
        });
    }

    /// <summary>
    /// Binds each guide handler to its event name on the shared _eventGO, using literals equal to
    /// the class constants. The two click check events are not bound here; DisableCombatClick and
    /// CombatRoundStep manage them.
    /// </summary>
    private void AddEventListeners()
    {
        superFunction.SuperFunction.Instance.AddEventListener<int>(Guide._eventGO, "combat_start", new SuperFunction.SuperFunctionCallBack1<int>(this.StartCombat));
        superFunction.SuperFunction.Instance.AddEventListener<BaseView, int>(Guide._eventGO, "CombatRoundEvent", new SuperFunction.SuperFunctionCallBackV1<BaseView, int>(this.CombatRound));
        superFunction.SuperFunction.Instance.AddEventListener<int>(Guide._eventGO, "CombatRoundStepEvent", new SuperFunction.SuperFunctionCallBack1<int>(this.CombatRoundStep));
        superFunction.SuperFunction.Instance.AddEventListener<bool>(Guide._eventGO, "combat_end", new SuperFunction.SuperFunctionCallBackV0<bool>(this.EndCombat));
        superFunction.SuperFunction.Instance.AddEventListener<int>(Guide._eventGO, "CombatCloseTipViewEvent", new SuperFunction.SuperFunctionCallBack1<int>(this.CloseTipView));
        superFunction.SuperFunction.Instance.AddEventListener<int>(Guide._eventGO, "CombatOpenTipViewEvent", new SuperFunction.SuperFunctionCallBack1<int>(this.OpenTipView));
    }

    /// <summary>
    /// Unbinds the six combat events and also both click check events, so after this no guide
    /// handler answers any of them.
    /// </summary>
    private void RemoveEventListeners()
    {
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "combat_start");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CombatRoundEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CombatRoundStepEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "combat_end");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CombatCloseTipViewEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CombatOpenTipViewEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CheckCombatUpEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CheckCombatDownEvent");
    }

    /// <summary>
    /// Sends analytics only. The event's index and data are merely logged; whether the first or
    /// second combat is reported depends on _index.
    /// </summary>
    private void StartCombat(int index, int data)
    {
        Log.Debug(new object[]
        {
            "StartCombat =============>",
            index
        });
        Log.Debug(new object[]
        {
            "StartCombat =============>",
            data
        });
        if (this._index == 0)
        {
            Game.sdk.accountSdk.SendBIData("guide_combat_start_1");
            Game.DDNAManager.SendGameFlow("guide_first_battle_start", string.Empty, string.Empty, string.Empty, string.Empty);
            AnalyticsUtils.LogEvent("newguid_step1");
        }
        else if (this._index == 1)
        {
            Game.sdk.accountSdk.SendBIData("guide_combat_start_2");
            Game.DDNAManager.SendGameFlow("guide_second_battle_start", string.Empty, string.Empty, string.Empty, string.Empty);
            AnalyticsUtils.LogEvent("newguid_step3");
        }
    }

    /// <summary>
    /// Reports the end of the current combat, drops all listeners and advances _index. Ending the
    /// first combat moves _index to 1 and loads the second with fresh listeners and blocked clicks;
    /// ending the second moves it to 2, GetGuideCombat returns null, and the guide finishes.
    /// </summary>
    private void EndCombat(int index, ref bool guideEnd)
    {
        if (this._index == 0)
        {
            Game.sdk.accountSdk.SendBIData("guide_combat_end_1");
            Game.DDNAManager.SendGameFlow("guide_first_battle_end", string.Empty, string.Empty, string.Empty, string.Empty);
            AnalyticsUtils.LogEvent("newguid_step2");
        }
        else if (this._index == 1)
        {
            Game.sdk.accountSdk.SendBIData("guide_combat_end_2");
            Game.DDNAManager.SendGameFlow("guide_second_battle_end", string.Empty, string.Empty, string.Empty, string.Empty);
            AnalyticsUtils.LogEvent("newguid_step4");
        }

        this.RemoveEventListeners();
        this._index++;
        GuideCombat guideCombat = this.GetGuideCombat(this._index);
        if (guideCombat == null)
        {
            this.RemoveEventListeners();
            Game.sdk.accountSdk.SendBIData("guide_course_end");
            Game.sdk.accountSdk.SetExtData("guide_course_end");
            FBUtils.LogCompletedTutorialEvent(40, true);
            AnalyticsUtils.LogEvent("guideover");
            // Sets the caller's flag through the ref parameter so the code dispatching combat_end
            // learns that the guide is over.
            guideEnd = true;
            // Refresh stores guideIndex -1 before the component is destroyed, so the next Awake
            // exits at once.
            this.Refresh();
            UnityEngine.Object.Destroy(this);
        }
        else
        {
            // Same setup order as Awake, applied to the next combat.
            this._roundList = guideCombat.combatRounds;
            this.AddEventListeners();
            this.DisableCombatClick();
            this.InitCombat(guideCombat.combatJSON);
        }
    }

    /// <summary>
    /// Marks the guide finished: sets guideIndex to -1, updates the local actor status and sends
    /// the JSON-encoded status to the server. The response handler is created once and kept in a
    /// static field, so later calls reuse it; it only passes the response to
    /// GameUtil.CheckResponse.
    /// </summary>
    public void Refresh()
    {
        this._status.guideIndex = -1;
        GameData.actor.UpdateStatus(this._status);
        string json = JSON.Encode(this._status);
        if (Guide._changeStatusHandler == null)
        {
            Guide._changeStatusHandler = new ServiceResponseHandler(delegate (ServiceResponse response)
            {
                GameUtil.CheckResponse(response, true);
            });
        }
        GameService.ChangeActorStatus(json, Guide._changeStatusHandler);
    }

    /// <summary>
    /// Looks up the scripted round for the round number. TryGetValue sets _combatRound to null on a
    /// miss, which also makes later step events for that round return early. On a hit it shows the
    /// round's panel with its dialogue and returns the view through the ref parameter; a round
    /// without a panel yields null.
    /// </summary>
    private void CombatRound(int index, ref BaseView view, int round)
    {
        if (!this._roundList.TryGetValue(round, out this._combatRound))
        {
            return;
        }
        string tipPanel = this._combatRound.tipPanel;
        view = this.ShowTipView(tipPanel, true);
    }

    /// <summary>
    /// Maps a panel name to its view type. With showDialogue true, a guide dialogue built from the
    /// given site id, hero id and localized text comes first and the view is opened from its
    /// callback; with false the view opens at once. A null or unknown name opens nothing and
    /// returns null. Each name here has a matching branch in CloseTipView, so a new panel needs
    /// both.
    /// </summary>
    private BaseView ShowTipView(string tipPanel, bool showDialogue)
    {
        BaseView result = null;
        if (tipPanel != null)
        {
            if (tipPanel == "GuideTipsPanel")
            {
                result = Game.ViewManager.ShowView<GuideTipsView>(null, false, true);
            }
            else if (tipPanel == "GuideTipAnimationPanel")
            {
                if (showDialogue)
                {
                    this.ShowDialogueView(900101, 1201, Game.LOC_TEXT_N("GUIDE_DIALOG_1"), delegate
                    {
                        result = Game.ViewManager.ShowView<GuideTipsAnimationView>(null, false, true);
                    });
                }
                else
                {
                    result = Game.ViewManager.ShowView<GuideTipsAnimationView>(null, false, true);
                }
            }
            else if (tipPanel == "GuideTipAnimationPanel2")
            {
                if (showDialogue)
                {
                    this.ShowDialogueView(900201, 1901, Game.LOC_TEXT_N("GUIDE_DIALOG_3"), delegate
                    {
                        result = Game.ViewManager.ShowView<GuideTipsAnimationView2>(null, false, true);
                    });
                }
                else
                {
                    result = Game.ViewManager.ShowView<GuideTipsAnimationView2>(null, false, true);
                }
            }
            else if (tipPanel == "GuideTipAnimationPanel3")
            {
                if (showDialogue)
                {
                    this.ShowDialogueView(900201, 1201, Game.LOC_TEXT_N("GUIDE_DIALOG_4"), delegate
                    {
                        result = Game.ViewManager.ShowView<GuideTipsAnimationView3>(null, false, true);
                    });
                }
                else
                {
                    result = Game.ViewManager.ShowView<GuideTipsAnimationView3>(null, false, true);
                }
            }
            else if (tipPanel == "GuideTipAnimationPanel4")
            {
                if (showDialogue)
                {
                    this.ShowDialogueView(900201, 1201, Game.LOC_TEXT_N("GUIDE_DIALOG_5"), delegate
                    {
                        result = Game.ViewManager.ShowView<GuideTipsAnimationView4>(null, false, true);
                    });
                }
                else
                {
                    result = Game.ViewManager.ShowView<GuideTipsAnimationView4>(null, false, true);
                }
            }
            else if (tipPanel == "GuideTipAnimationPanel5")
            {
                if (showDialogue)
                {
                    this.ShowDialogueView(900101, 1201, Game.LOC_TEXT_N("GUIDE_DIALOG_2"), delegate
                    {
                        result = Game.ViewManager.ShowView<GuideTipsAnimationView5>(null, false, true);
                    });
                }
                else
                {
                    result = Game.ViewManager.ShowView<GuideTipsAnimationView5>(null, false, true);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Closes the view type mapped to the panel name, using the same names as ShowTipView; null or
    /// unknown names close nothing.
    /// </summary>
    private void CloseTipView(string tipPanel)
    {
        if (tipPanel != null)
        {
            if (tipPanel == "GuideTipsPanel")
            {
                Game.ViewManager.CloseView<GuideTipsView>(false, null);
                return;
            }
            if (tipPanel == "GuideTipAnimationPanel")
            {
                Game.ViewManager.CloseView<GuideTipsAnimationView>(false, null);
                return;
            }
            if (tipPanel == "GuideTipAnimationPanel2")
            {
                Game.ViewManager.CloseView<GuideTipsAnimationView2>(false, null);
                return;
            }
            if (tipPanel == "GuideTipAnimationPanel3")
            {
                Game.ViewManager.CloseView<GuideTipsAnimationView3>(false, null);
                return;
            }
            if (tipPanel == "GuideTipAnimationPanel4")
            {
                Game.ViewManager.CloseView<GuideTipsAnimationView4>(false, null);
                return;
            }
            if (tipPanel == "GuideTipAnimationPanel5")
            {
                Game.ViewManager.CloseView<GuideTipsAnimationView5>(false, null);
                return;
            }
        }
    }

    /// <summary>
    /// Reopens the current step's panel without its dialogue; does nothing when no step is active.
    /// </summary>
    private void OpenTipView(int index, int roundIndex)
    {
        if (this._roundStep == null)
        {
            return;
        }
        this.ShowTipView(this._roundStep.tipPanel, false);
    }

    /// <summary>
    /// Handles the step index inside the current round. It first removes whichever click checks are
    /// registered, including the refusing ones from DisableCombatClick. When _combatRound is null
    /// it returns before touching _roundStep; otherwise _roundStep is cleared before the range
    /// check, so a bad index leaves no step active. Example: in the second combat's round 1, index
    /// 1 picks GuideTipAnimationPanel3 and accepts a press at (1,3) and a release at (4,3).
    /// </summary>
    private void CombatRoundStep(int index, int roundIndex)
    {
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CheckCombatUpEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CheckCombatDownEvent");
        if (this._combatRound == null)
        {
            return;
        }
        this._roundStep = null;
        // A null step list, or an index at or past its count, stops here with no click check
        // registered; each round of the first combat has one step, so any index above 0 stops.
        if (this._combatRound.steps == null || roundIndex >= this._combatRound.steps.Count)
        {
            return;
        }
        this._roundStep = this._combatRound.steps[roundIndex];
        this.ShowTipView(this._roundStep.tipPanel, true);
        superFunction.SuperFunction.Instance.AddEventListener<bool, int, int>(Guide._eventGO, "CheckCombatUpEvent", new SuperFunction.SuperFunctionCallBackV2<bool, int, int>(this.CheckMapUp));
        superFunction.SuperFunction.Instance.AddEventListener<bool, int, int>(Guide._eventGO, "CheckCombatDownEvent", new SuperFunction.SuperFunctionCallBackV2<bool, int, int>(this.CheckMapDown));
    }

    /// <summary>
    /// Closes the current step's panel; does nothing when no step is active.
    /// </summary>
    private void CloseTipView(int index, int roundIndex)
    {
        if (this._roundStep == null)
        {
            return;
        }
        this.CloseTipView(this._roundStep.tipPanel);
    }

    /// <summary>
    /// Dispatches the combat event with value 1 on the shared event object.
    /// </summary>
    private void Step()
    {
        superFunction.SuperFunction.Instance.DispatchEvent<int>(Guide._eventGO, "combat", 1);
    }

    /// <summary>
    /// Refuses any press or release by clearing the caller's flag, whatever the cell.
    /// </summary>
    private void CheckMapClickFail(int index, ref bool b, int x, int y)
    {
        b = false;
    }

    /// <summary>
    /// Replaces any registered click checks with CheckMapClickFail for both press and release, so
    /// no map input is accepted until CombatRoundStep installs a step's checks. Removing first also
    /// drops step checks left over from an earlier combat.
    /// </summary>
    private void DisableCombatClick()
    {
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CheckCombatUpEvent");
        superFunction.SuperFunction.Instance.RemoveEventListener(Guide._eventGO, "CheckCombatDownEvent");
        superFunction.SuperFunction.Instance.AddEventListener<bool, int, int>(Guide._eventGO, "CheckCombatUpEvent", new SuperFunction.SuperFunctionCallBackV2<bool, int, int>(this.CheckMapClickFail));
        superFunction.SuperFunction.Instance.AddEventListener<bool, int, int>(Guide._eventGO, "CheckCombatDownEvent", new SuperFunction.SuperFunctionCallBackV2<bool, int, int>(this.CheckMapClickFail));
    }

    /// <summary>
    /// Release check for the current step: a release on (ex, ey) leaves the flag as the caller
    /// passed it, and any other cell sets it false, so this never sets it true. It reads
    /// _roundStep, which CombatRoundStep sets before registering this handler.
    /// </summary>
    private void CheckMapUp(int index, ref bool b, int x, int y)
    {
        Log.Debug(new object[]
        {
            "---------------------------CheckMapUp------------->>>>>>>>>>>"
        });
        Log.Debug(new object[]
        {
            "x ==",
            x,
            "  y====",
            y
        });
        if (x == this._roundStep.ex && y == this._roundStep.ey)
        {
            Log.Debug(new object[]
            {
                "---------------------------------------->>>>>>>>>>>"
            });
        }
        else
        {
            b = false;
        }
    }

    /// <summary>
    /// Press check with the same rule against (sx, sy). For a step built with 0, 4, 2, 4, a press
    /// at (0,4) keeps the flag and one at (1,4) clears it.
    /// </summary>
    private void CheckMapDown(int index, ref bool b, int x, int y)
    {
        Log.Debug(new object[]
        {
            "---------------------------CheckMapDown------------->>>>>>>>>>>"
        });
        Log.Debug(new object[]
        {
            "x ==",
            x,
            "  y====",
            y
        });
        if (x == this._roundStep.sx && y == this._roundStep.sy)
        {
            Log.Debug(new object[]
            {
                "---------------------------------------->>>>>>>>>>>"
            });
        }
        else
        {
            b = false;
        }
    }

    /// <summary>
    /// Exit path that removes every listener and then the component without calling Refresh, so
    /// guideIndex is not changed here.
    /// </summary>
    public void GuideOnExit()
    {
        this.RemoveEventListeners();
        UnityEngine.Object.Destroy(this);
    }

    /// <summary>
    /// Builds the dialogue data from site id, hero id and text. When that returns null the callback
    /// runs at once, so the tip view still opens without a dialogue; otherwise the data and the
    /// callback go to DialogueView together as one tuple.
    /// </summary>
    private void ShowDialogueView(int siteId, int heroId, string content, Action callback)
    {
        SiteDialoguesVO siteDialoguesVO = SiteDialoguesVO.SetGuideDialoguesVO(siteId, heroId, content);
        if (siteDialoguesVO == null)
        {
            callback();
            return;
        }
        Tuple<SiteDialoguesVO, Action> param = new Tuple<SiteDialoguesVO, Action>(siteDialoguesVO, callback);
        DialogueView dialogueView = Game.ViewManager.ShowView<DialogueView>(param, false, true);
    }

    /// <summary>
    /// Actor status decoded in Awake; Refresh writes guideIndex -1 into it and sends it.
    /// </summary>
    private ActorStatus _status;

    /// <summary>
    /// Static, so it is shared by every instance; all listeners and dispatches in this class use
    /// it.
    /// </summary>
    private static GameObject _eventGO;

    /// <summary>
    /// Position in _guidecombats of the combat being played; it also picks the first or second
    /// analytics names in StartCombat and EndCombat.
    /// </summary>
    private int _index;

    private List<GuideCombat> _guidecombats;

    /// <summary>
    /// Round table of the current combat, keyed by round number.
    /// </summary>
    private Dictionary<int, GuideCombatRound> _roundList;

    /// <summary>
    /// Round chosen by the last CombatRound event; null when that round is not scripted.
    /// </summary>
    private GuideCombatRound _combatRound;

    /// <summary>
    /// Step chosen by the last CombatRoundStep event; the click checks and the tip open and close
    /// handlers read it.
    /// </summary>
    private RoundStep _roundStep;

    /// <summary>
    /// Created on the first Refresh call and reused afterwards.
    /// </summary>
    private static ServiceResponseHandler _changeStatusHandler;

    /// <summary>
    /// Start data for the first combat, decoded by InitCombat; its initData.initMap.siteId sets the
    /// prelude view's site.
    /// </summary>
    private static string combatJSON01 = "{\"combatId\": 9683, \"initData\": {\"initTeamAttack\": {\"id\": 101, \"displayName\": \"ZhaoAn\", \"useAIDecider\": false, \"members\": [{\"id\": \"101_2\", \"instanceId\": 2, \"prototypeId\": 1201, \"roleType\": 2, \"prototypeType\": 2, \"level\": 1, \"exp\": 0, \"maxHp\": 18, \"hp\": 18, \"dmg\": 7, \"defPhy\": 4, \"defMag\": 5, \"speed\": 10, \"sp\": 0, \"move\": 2, \"star\": 4, \"grade\": 0, \"hpGrow\": 6, \"atkGrow\": 6, \"spdGrow\": 9, \"defGrow\": 4, \"resGrow\": 6, \"character\": 1, \"x\": 0, \"y\": 4, \"skills\": [{\"id\": 1020103, \"type\": 1, \"power\": 11, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 0, \"range\": 1, \"sp\": 200, \"script\": \"SkillIncapability\", \"skillParams\": \"\"}, {\"id\": 2010501, \"type\": 2, \"power\": 0, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 3, \"range\": 0, \"sp\": 200, \"script\": \"SkillShadow\", \"skillParams\": \"{\\\"atk\\\":1.5}\"}], \"backToBack\": false, \"teamIndex\": 0, \"attackType\": 1, \"armType\": 1, \"color\": 3, \"weaponType\": 2, \"attackRange\": 1}], \"maxMember\": 0}, \"initTeamDefense\": {\"id\": 102, \"displayName\": \"\", \"useAIDecider\": true, \"members\": [{\"id\": \"102_1\", \"instanceId\": 1, \"prototypeId\": 10061, \"roleType\": 1, \"prototypeType\": 2, \"level\": 1, \"exp\": 0, \"maxHp\": 17, \"hp\": 17, \"dmg\": 2, \"defPhy\": 5, \"defMag\": 2, \"speed\": 4, \"sp\": 10, \"move\": 2, \"star\": 1, \"grade\": 0, \"hpGrow\": 7, \"atkGrow\": 7, \"spdGrow\": 7, \"defGrow\": 6, \"resGrow\": 4, \"character\": 1, \"x\": 5, \"y\": 2, \"skills\": [{\"id\": 1020101, \"type\": 1, \"power\": 6, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 0, \"range\": 1, \"sp\": 50, \"script\": \"SkillIncapability\", \"skillParams\": \"\"}], \"backToBack\": false, \"teamIndex\": 0, \"attackType\": 1, \"armType\": 1, \"color\": 3, \"weaponType\": 2, \"attackRange\": 1}], \"maxMember\": 0}, \"initMap\": {\"siteId\": 900101, \"name\": null, \"width\": 6, \"height\": 8, \"block\": null, \"data\": \"3;4;4;4;4;3;3;1;1;1;1;4;3;1;1;1;3;1;1;1;1;1;1;1;1;1;1;1;1;1;1;1;1;1;1;1;1;3;1;1;1;1;1;1;3;1;3;1\"}, \"randomNumberList\": null, \"roundLimit\": 99, \"model\": \"AllIn;AllKill\"}, \"stamina\": {\"absoluteTime\": 1535023011000, \"actorId\": 13327, \"code\": \"STAMINA\", \"time\": 24869, \"value\": 77}}";

    /// <summary>
    /// Start data for the second combat, in the same format.
    /// </summary>
    private static string combatJSON02 = "{\"combatId\": 9683, \"initData\": {\"initTeamAttack\": {\"id\": 101, \"displayName\": \"ZhaoAn\", \"useAIDecider\": false, \"members\": [{\"id\": \"101_3\", \"instanceId\": 3, \"prototypeId\": 1201, \"roleType\": 2, \"prototypeType\": 2, \"level\": 2, \"exp\": 10, \"maxHp\": 18, \"hp\": 18, \"dmg\": 7, \"defPhy\": 4, \"defMag\": 5, \"speed\": 10, \"sp\": 6, \"move\": 2, \"star\": 4, \"grade\": 0, \"hpGrow\": 6, \"atkGrow\": 6, \"spdGrow\": 9, \"defGrow\": 4, \"resGrow\": 6, \"character\": 1, \"x\": 1, \"y\": 3, \"skills\": [{\"id\": 1020103, \"type\": 1, \"power\": 11, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 0, \"range\": 1, \"sp\": 200, \"script\": \"SkillIncapability\", \"skillParams\": \"\"}, {\"id\": 2010501, \"type\": 2, \"power\": 0, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 2, \"range\": 0, \"sp\": 200, \"script\": \"SkillShadow\", \"skillParams\": \"{\\\"atk\\\":1.5}\"}], \"backToBack\": false, \"teamIndex\": 0, \"attackType\": 1, \"armType\": 1, \"color\": 3, \"weaponType\": 2, \"attackRange\": 1}, {\"id\": \"101_4\", \"instanceId\": 4, \"prototypeId\": 1901, \"roleType\": 2, \"prototypeType\": 2, \"level\": 1, \"exp\": 0, \"maxHp\": 18, \"hp\": 18, \"dmg\": 7, \"defPhy\": 7, \"defMag\": 3, \"speed\": 6, \"sp\": 0, \"move\": 2, \"star\": 4, \"grade\": 0, \"hpGrow\": 7, \"atkGrow\": 7, \"spdGrow\": 5, \"defGrow\": 7, \"resGrow\": 2, \"character\": 1, \"x\": 1, \"y\": 4, \"skills\": [{\"id\": 1050202, \"type\": 1, \"power\": 9, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 0, \"range\": 2, \"sp\": 200, \"script\": \"SkillFlyEffect\", \"skillParams\": \"{\\\"dmg\\\":150}\"}, {\"id\": 2012301, \"type\": 2, \"power\": 0, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 2, \"range\": 0, \"sp\": 200, \"script\": \"SkillRevenge\", \"skillParams\": \"{\\\"hpToDmg\\\":30}\"}], \"backToBack\": false, \"teamIndex\": 0, \"attackType\": 1, \"armType\": 1, \"color\": 4, \"weaponType\": 5, \"attackRange\": 2}], \"maxMember\": 0}, \"initTeamDefense\": {\"id\": 102, \"displayName\": \"\", \"useAIDecider\": true, \"members\": [{\"id\": \"102_1\", \"instanceId\": 1, \"prototypeId\": 10061, \"roleType\": 1, \"prototypeType\": 2, \"level\": 1, \"exp\": 0, \"maxHp\": 17, \"hp\": 17, \"dmg\": 3, \"defPhy\": 5, \"defMag\": 2, \"speed\": 5, \"sp\": 10, \"move\": 2, \"star\": 2, \"grade\": 0, \"hpGrow\": 7, \"atkGrow\": 7, \"spdGrow\": 7, \"defGrow\": 6, \"resGrow\": 4, \"character\": 1, \"x\": 4, \"y\": 3, \"skills\": [{\"id\": 1020101, \"type\": 1, \"power\": 6, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 0, \"range\": 1, \"sp\": 50, \"script\": \"SkillIncapability\", \"skillParams\": \"\"}], \"backToBack\": false, \"teamIndex\": 0, \"attackType\": 1, \"armType\": 1, \"color\": 3, \"weaponType\": 2, \"attackRange\": 1}, {\"id\": \"102_2\", \"instanceId\": 2, \"prototypeId\": 10241, \"roleType\": 1, \"prototypeType\": 2, \"level\": 1, \"exp\": 0, \"maxHp\": 16, \"hp\": 16, \"dmg\": 3, \"defPhy\": 4, \"defMag\": 0, \"speed\": 5, \"sp\": 10, \"move\": 2, \"star\": 2, \"grade\": 0, \"hpGrow\": 7, \"atkGrow\": 7, \"spdGrow\": 6, \"defGrow\": 6, \"resGrow\": 2, \"character\": 1, \"x\": 5, \"y\": 4, \"skills\": [{\"id\": 1050101, \"type\": 1, \"power\": 4, \"hp\": 0, \"atk\": 0, \"spd\": 0, \"def\": 0, \"res\": 0, \"cd\": 0, \"range\": 2, \"sp\": 50, \"script\": \"SkillFlyEffect\", \"skillParams\": \"{\\\"dmg\\\":150}\"}], \"backToBack\": false, \"teamIndex\": 0, \"attackType\": 1, \"armType\": 1, \"color\": 4, \"weaponType\": 5, \"attackRange\": 2}], \"maxMember\": 0}, \"initMap\": {\"siteId\": 900201, \"name\": null, \"width\": 6, \"height\": 8, \"block\": \"[{\\\"resourceCode\\\": \\\"BlockBarrierIndestructibility\\\", \\\"hp\\\": 0, \\\"type\\\": 5, \\\"x\\\": 2, \\\"y\\\": 4}, {\\\"resourceCode\\\": \\\"BlockBarrierIndestructibility\\\", \\\"hp\\\": 0, \\\"type\\\": 5, \\\"x\\\": 3, \\\"y\\\": 4}, {\\\"resourceCode\\\": \\\"BlockBarrierIndestructibility\\\", \\\"hp\\\": 0, \\\"type\\\": 5, \\\"x\\\": 3, \\\"y\\\": 5}, {\\\"resourceCode\\\": \\\"BlockBarrierIndestructibility\\\", \\\"hp\\\": 0, \\\"type\\\": 5, \\\"x\\\": 4, \\\"y\\\": 5}]\", \"data\": \"4;1;1;1;1;4;1;1;1;1;1;1;4;1;1;1;1;4;1;1;1;1;1;1;4;1;4;4;1;4;1;1;1;4;4;1;4;1;1;1;1;4;1;1;1;1;1;1\"}, \"randomNumberList\": null, \"roundLimit\": 99, \"model\": \"AllIn;AllKill\"}, \"stamina\": {\"absoluteTime\": 1535023011000, \"actorId\": 13327, \"code\": \"STAMINA\", \"time\": 24869, \"value\": 77}}";

    /// <summary>
    /// Event names for the guide. The methods above use literal strings equal to these values, so
    /// changing a constant does not change which events are bound.
    /// </summary>
    public const string COMBAT_START_EVENT = "combat_start";

    public const string CHECK_COMBAT_UP_EVENT = "CheckCombatUpEvent";

    public const string CHECK_COMBAT_DOWN_EVENT = "CheckCombatDownEvent";

    public const string COMBAT_CLICK_EVENT = "CombatClickEvent";

    public const string COMBAT_ROUND_EVENT = "CombatRoundEvent";

    public const string COMBAT_ROUND_STEP_EVENT = "CombatRoundStepEvent";

    public const string COMBAT_CLOSE_TIP_VIEW_EVENT = "CombatCloseTipViewEvent";

    public const string COMBAT_OPEN_TIP_VIEW_EVENT = "CombatOpenTipViewEvent";

    public const string COMBAT_END_EVENT = "combat_end";
}
