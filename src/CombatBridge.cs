/*
 * Bridges Unity gameplay code to a JavaScript combat engine run through JsEngine. The first
 * Instance() call starts the engine, loads the 'combat' module and publishes two global aliases.
 * InitJsCsvData then pushes table data as JSON strings, and NewCombatManager creates the global
 * combatManager that every later combat call targets by name. Each JS call returns an array whose
 * element 0 is a success flag and element 1 a JSON string. Most combat methods make that call
 * inside Loom.RunAsync and hand the string to their callback through Loom.QueueOnMainThread; when
 * a method throws instead, its callback is never invoked.
 */
using UnicCommon;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CombatBridge
{
    /// <summary>
    /// Set on the first Instance() call, which is also the only call that runs
    /// IniinitializeJavaScript.
    /// </summary>
    private static CombatBridge _instance;
    private CombatBridge() {
    }

    /// <summary>
    /// Prefix added to the messages of some exceptions and logs, as in DoResurrectionJson and
    /// GetReinitStepJson.
    /// </summary>
    private const string BRIDGE_TAG = "Unity CombatBridge ";
    private const bool MODEL_DEBUG = false;

    /// <summary>
    /// Returns the shared bridge, creating it and initializing the JS engine on first use; every
    /// other method relies on that setup having run.
    /// </summary>
    public static CombatBridge Instance() {
        if (_instance == null) {
            _instance = new CombatBridge();
            IniinitializeJavaScript();
        }
        return _instance;
    }

    private static void IniinitializeJavaScript()
    {
        JsEngine.GetInstance().Init(".js");
        JsEngine.SearchPath = "js";
        // Assigned before the require below, so that loading 'combat' resolves its source text
        // through requireJsMod.
        JsEngine.requireProc = requireJsMod;

        JsEngine.GetInstance().ExecuteString("require('combat');");

        // 封装接口
        JsEngine.GetInstance().ExecuteString("global.combatSetCsv = CombatUtil.setCsv;");
        // InitJsCsvData and CalculateRoleAttributeGrow reach CombatUtil only through the global
        // names set here, so their calls depend on this setup having run.
        JsEngine.GetInstance().ExecuteString("global.combatGetRoleAttributeGrow = CombatUtil.getRoleAttributeGrow;");
    }

    /// <summary>
    /// Resolves a module's source text, preferring a downloaded hotfix copy over the bundled one.
    /// For modId "combat" it first looks for downloadedPath/js/combat.json, then falls back to the
    /// Resources asset at "js/combat", which Resources.Load addresses without a file extension.
    /// </summary>
    private static string requireJsMod(string modId)
    {
        string content;
        var path = Path.Combine(Path.Combine(Hotfix.downloadedPath, JsEngine.SearchPath), modId) + ".json";
        if (File.Exists(path))
        {
            content = File.ReadAllText(path);
        }
        else
        {
            path = Path.Combine(JsEngine.SearchPath, modId);
            // If neither source exists, Resources.Load returns null and reading .text throws.
            content = Resources.Load<TextAsset>(path).text;
        }
        return content;
    }

    #region js二进制数据流问题,改用string传输

    /// <summary>
    /// Converts four tables into string-keyed dictionaries, encodes each as JSON and passes all
    /// four in one call to combatSetCsv. That call's arguments are positional, and their order (exp
    /// requires, attribute grow, level exp, characters) differs from the order in which they are
    /// built here.
    /// </summary>
    public void InitJsCsvData() {

        // RoleAttributeGrowData
        var attributeGrowDic = DataHelper.GetRoleAttributeGrow();
        // Keys join three fields with dashes: characterId 1001, point 3 and star 5 give
        // "1001-3-5". ToDictionary throws ArgumentException if two rows produce the same key.
        var attributeGrowJSON = JSON.Encode(attributeGrowDic.ToDictionary(item => item.characterId + "-" + item.attributeGrowPoint + "-" + item.star, item => item.attributeGrowLevel));
        Log.Debug("levelExpsJSON===>", attributeGrowJSON);

        //HeroExpRequire
        var heroExpRequires = DataHelper.GetHeroExpRequires();
        // Keys are converted with ToString so the encoded object has string property names.
        var heroExpRequiresJSON = JSON.Encode(heroExpRequires.ToDictionary(item => item.Key.ToString(), item => item.Value));
        Log.Debug("levelExpsJSON===>", heroExpRequiresJSON);

        // HeroLevelExp
        var heroLevelExps = DataHelper.GetHeroLevelExps();
        var heroLevelExpJSON = JSON.Encode(heroLevelExps.ToDictionary(item => item.Key.ToString(), item => item.Value));
        Log.Debug("expGainsJSON===>", heroLevelExpJSON);

        // RoleCharacter
        var roleCharacters = DataHelper.GetRoleCharacters();
        var roleCharactersJSON = JSON.Encode(roleCharacters.ToDictionary(item => item.Key.ToString(), item => item.Value));
        Log.Debug("charactersJSON ====>", roleCharactersJSON);

        // CombatUtil.setCsv
        JsEngine.GetInstance().CallGlobalFunction("combatSetCsv", new List<object> { heroExpRequiresJSON, attributeGrowJSON, heroLevelExpJSON, roleCharactersJSON });
    }


    /// <summary>
    /// 基础属性计算
    /// </summary>
    public FigureRoleVO CalculateRoleAttributeGrow(ActorHero actorHero)
    {
        // Runs synchronously on the caller's thread, unlike the combat methods below. It converts
        // the hero to a FigureRoleVO, sends that as JSON and decodes the JS reply into a new
        // FigureRoleVO. Exceptions are logged with the hero id and are not rethrown.
        const string CALL_FUNCTION_NAME = "combatGetRoleAttributeGrow";
 
        try
        {
            var role = new FigureRoleVO().TransformFromActorHero(actorHero);
            var args = new List<object>() { JSON.Encode(role) };
            var result = JsEngine.GetInstance().CallGlobalFunction(CALL_FUNCTION_NAME, args);

            // result[0] is the success flag; a false flag falls through to the null return without
            // logging anything.
            if ((bool)result[0])
            {
                string resultJSON = result[1] as string;
                return JSON.Decode<FigureRoleVO>(result[1] as string);
            }
        }
        catch (Exception ex)
        {

            Log.Error("calculateRoleAttribute erroe " + actorHero.heroId);
            Log.Error("actorHero : ", JSON.Encode(actorHero));
            Log.Error(ex);
        }


        return null;
    }
    #endregion

    #region 战斗


    /// <summary>
    /// Creates a new global combatManager inside a background task. Every
    /// CallObjectFunction("combatManager", ...) below targets this object, so combat calls belong
    /// after this callback has fired.
    /// </summary>
    public void NewCombatManager( Action callback)
    {
        Loom.RunAsync(() => {
            JsEngine.GetInstance().ExecuteString("global.combatManager = new CombatManager();");
            Loom.QueueOnMainThread(callback);
        });
    }

    /// <summary>
    /// 初始化战斗数据
    /// </summary>
    public void InitCombat(string attackerJson, string defenderJson, string mapJson, string randomNumberListStr, int round, string model, Action<string> callback) {

        // Passes all six values positionally to initCombatJson, with round as an int and the rest
        // as strings. A false flag and an empty result each throw inside the background task, so
        // the callback only ever receives a non-empty init string.
        Loom.RunAsync(() => {

            Log.Debug("-------------------------------------------------");
            Log.Debug("##AttackTeamJson : ", attackerJson);
            Log.Debug("##DefenceTeamJson : ", defenderJson);
            Log.Debug("##MapJson : ", mapJson);
            Log.Debug("##RandomJson : ", randomNumberListStr);
            Log.Debug("##Round : ", round);
            Log.Debug("##model : ", model);
            Log.Debug("-------------------------------------------------");

            var args = new List<object>() { attackerJson, defenderJson, mapJson, randomNumberListStr, round, model };
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "initCombatJson", args);
            if (!(bool)obj[0])
            {
                throw new System.Exception("CombatBridge.InitCombat: call error! ");
            }

            if (string.IsNullOrEmpty((string)obj[1]))
            {
                throw new System.Exception("CombatBridge.InitCombat: init data is null or empty!");
            }

            Log.Debug("initCombatJson result : ", obj[1].ToString());
            Loom.QueueOnMainThread(() => {
                callback((string)obj[1]);
            });
        });
    }


    /// <summary>
    /// Unlike most methods here, failure does not throw: a false flag or an empty result delivers
    /// null to the callback.
    /// </summary>
    public void NextStep(bool isAuto, Action<string> callback) {
        Loom.RunAsync(() =>
        {
            var args = new List<object>() { isAuto };
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "nextStepJson", args);
            if (!(bool)obj[0] || string.IsNullOrEmpty((string)obj[1]))
            {
                Loom.QueueOnMainThread(() =>
                {
                    callback(null);
                });
                return;
            }

            Log.Debug("CombatBridge.NextStep result : ", obj[1].ToString());
            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Only the x and y of the Vector5 are sent. A false flag throws, but a null or empty result is
    /// passed to the callback without any check.
    /// </summary>
    public void GetMovingPath(string id, Vector5 currenttp, Action<string> callback) {
        Loom.RunAsync(() =>
        {
            var args = new List<object> { id, currenttp.x, currenttp.y };
            Log.Debug("##getMovingPathJson args: ",id, currenttp.x, currenttp.y );
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "getMovingPathJson", args);
            if (!(bool)obj[0])
            {
                throw new System.Exception("CombatBridge.GetMovingPath: call error ! ");
            }
            Log.Debug("getMovingPathJson result : ", obj[1]);

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Makes two JS calls in sequence: createMoveOperationJson builds the operation, and
    /// ExecuteUserOperationJson applies it on the same background thread. If creation fails the
    /// callback gets string.Empty; if execution fails it gets null.
    /// </summary>
    public void GetMoveOperationJson(string id, Vector5  tp, Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>() { id, tp.x, tp.y };
            Log.Debug("##createMoveOperationJson : ", id, tp.x, tp.y);
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "createMoveOperationJson", args);
            var stepvostr = string.Empty;
            if ((bool)obj[0] && !string.IsNullOrEmpty((string)obj[1]))
            { 
                stepvostr = ExecuteUserOperationJson(obj[1].ToString());
            }

            Loom.QueueOnMainThread(() =>
            {
                callback(stepvostr);
            });
        });
    }

    /// <summary>
    /// Follows the same create-then-execute sequence as GetMoveOperationJson, but creation failures
    /// throw instead of yielding an empty string. The sixth argument is the literal false here,
    /// whereas TestAttackJson forwards the caller's isTest.
    /// </summary>
    public void GetAttackOperationJson(string roleId, Vector5 tp, Vector5 targettp, Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>() { roleId, tp.x, tp.y, targettp.x, targettp.y, false };
            Log.Debug("##createAttackOperationJson args : ", roleId, tp.x, tp.y, targettp.x, targettp.y, false);
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "createAttackOperationJson", args);

            if (!(bool)obj[0])
            {
                throw new System.Exception("CombatBridge.GetAttackOperationJson: call error ! ");
            }

            if (obj[1] == null)
            {
                throw new System.Exception("CombatBridge.GetAttackOperationJson: obj[1] is null or empty !");
            }

            Log.Debug("GetAttackOperationJson result : ", obj[1].ToString());
            var stepvostr = ExecuteUserOperationJson(obj[1].ToString());

            Loom.QueueOnMainThread(() =>
            {
                callback(stepvostr);
            });
        });
    }

    /// <summary>
    /// Synchronous: it runs on whatever thread calls it, and the async wrappers here call it from
    /// inside their Loom.RunAsync tasks. It returns the step JSON, or null when the flag is false
    /// or the payload is null.
    /// </summary>
    public string ExecuteUserOperationJson(string operationJson) {
        var args = new List<object>() { operationJson };
        var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "executeUserOperationJson", args);
        if (!(bool)obj[0])
        {
            return null;
        }
        if (obj[1] == null)
        {
            return null;
        }
        Log.Debug("executeUserOperationJson result : ", obj[1].ToString());
        return (string)obj[1];
    }

    /// <summary>
    /// Sends the same six arguments as GetAttackOperationJson but with the caller's isTest, and
    /// forwards testAttackJson's raw result without executing any operation. The Debug.Log line
    /// formats the call as the text of a JS statement.
    /// </summary>
    public void TestAttackJson(string executorId, Vector5 executorTp, Vector5 targetTp, bool isTest, Action<string> callback)
    {
        Loom.RunAsync(() =>
        {
            var args = new List<object>() { executorId, executorTp.x, executorTp.y, targetTp.x, targetTp.y, isTest };
            Debug.Log("print(cm.testAttackJson(" + executorId + "," + executorTp.x + "," + executorTp.y + "," + targetTp.x + "," + targetTp.y + "," + isTest + "));");
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "testAttackJson", args);
            if (!(bool)obj[0])
            {
                throw new System.Exception("CombatBridge.IsAttackJson: call error ! ");
            }
            Debug.Log("TestAttackJson result : " + obj[1]);

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Calls the same JS function, testAttackJson, with the same arguments as TestAttackJson; only
    /// the logged text differs.
    /// </summary>
    public void TestAttackJson2(string executorId, Vector5 executorTp, Vector5 targetTp, bool isTest, Action<string> callback)
    {
        Loom.RunAsync(() =>
        {
            var args = new List<object>() { executorId, executorTp.x, executorTp.y, targetTp.x, targetTp.y, isTest };
            Debug.Log("print(cm.TestAttackJson2(" + executorId + "," + executorTp.x + "," + executorTp.y + "," + targetTp.x + "," + targetTp.y + "," + isTest + "));");
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "testAttackJson", args);
            if (!(bool)obj[0])
            {
                throw new System.Exception("CombatBridge.IsAttackJson: call error ! ");
            }
            Debug.Log("TestAttackJson2 result : " + obj[1]);

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// The whole position list is encoded into a single JSON string argument; a false flag or an
    /// empty result throws before the callback is reached.
    /// </summary>
    public void DoSwapSpacesJson(List<RolePositionVO> list, Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>() { JSON.Encode(list) };
            Log.Debug("doSwapSpacesJson args", JSON.Encode(args));

            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "doSwapSpacesJson", args);
            if (!(bool)obj[0] || string.IsNullOrEmpty((string)obj[1]))
            {
                throw new System.Exception("CombatBridge.doSwapSpacesJson obj[1] is null");
            }
            Debug.Log("DoSwapSpacesJson result : " + obj[1]);

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });

        });
    }

    /// <summary>
    /// Takes no arguments. A false flag and an empty result raise separate exceptions, and in
    /// neither case is the callback reached.
    /// </summary>
    public void EndRoundJson(Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>();
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "endRoundJson", args);
            if (!(bool)obj[0])
            {
                throw new Exception("CombatBridge.EndRoundJson: call error ! ");
            }

            if (string.IsNullOrEmpty((string)obj[1]))
            {
                throw new System.Exception("CombatBridge.EndRoundJson obj[1] is null");
            }
            Log.Debug("EndRoundJson result : ", obj[1].ToString());

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Passes three fixed booleans to getCombatReportJson, and forwards the result string only when
    /// it is non-empty.
    /// </summary>
    public void GetCombatReport(Action<string> callback) {
        Loom.RunAsync(() => {
            var args = new List<object>() { true, false, false };
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "getCombatReportJson", args);
            if (!(bool)obj[0])
            {
                throw new System.Exception("CombatBridge.getCombatReportJson: call error ! ");
            }

            if (string.IsNullOrEmpty((string)obj[1]))
            {
                throw new System.Exception("CombatBridge.getCombatReportJson obj[1] is null");
            }

            Loom.QueueOnMainThread(() => {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Builds a surrender operation and immediately executes it through ExecuteUserOperationJson,
    /// as the move and attack helpers do. The callback receives the step result, or null if
    /// execution fails.
    /// </summary>
    public void CreateSurrenderOperationJson(Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>();
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "createSurrenderOperationJson", args);

            if (!(bool)obj[0])
            {
                throw new Exception("CombatBridge.CreateSurrenderOperationJson: call error ! ");
            }

            if (obj[1] == null)
            {
                throw new System.Exception("CombatBridge.CreateSurrenderOperationJson: obj[1] is null or empty !");
            }
            var stepvostr = ExecuteUserOperationJson(obj[1].ToString());

            Loom.QueueOnMainThread(() =>
            {
                callback(stepvostr);
            });
        });

    }

    /// <summary>
    /// Applies the same flag and empty-result checks as EndRoundJson, with BRIDGE_TAG at the start
    /// of the messages.
    /// </summary>
    public void DoResurrectionJson(Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>();
            Log.Debug("## endRoundJson args :");
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "doResurrectionJson", args);
            if (!(bool)obj[0])
            {
                throw new Exception(BRIDGE_TAG + "DoResurrectionJson: call error ! ");
            }

            if (string.IsNullOrEmpty((string)obj[1]))
            {
                throw new System.Exception(BRIDGE_TAG + "DoResurrectionJson obj[1] is null");
            }

            Log.Debug(BRIDGE_TAG, "DoResurrectionJson result : ", obj[1].ToString());

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Passes the init data and the recorded operations to deduceCombatJson. The returned array is
    /// not inspected, so the callback, which takes no data, fires whatever the flag says.
    /// </summary>
    public void DeduceCombatJson(string initData, string userOperations, Action callback) {

        Loom.RunAsync(() =>
        {
            Log.Debug("DeduceCombatJson InitData : ",initData);
            Log.Debug("DeduceCombatJson userOperations : ",userOperations);
            var args = new List<object>() { initData, userOperations };
            var result = JsEngine.GetInstance().CallObjectFunction("combatManager", "deduceCombatJson", args);
            Loom.QueueOnMainThread(callback);
        });
    }

    /// <summary>
    /// needCombatStart is forwarded unchanged; a false flag or an empty result throws with
    /// BRIDGE_TAG in the message.
    /// </summary>
    public void GetReinitStepJson(bool needCombatStart, Action<string> callback) {

        Loom.RunAsync(() =>
        {
            var args = new List<object>() { needCombatStart };
            var obj = JsEngine.GetInstance().CallObjectFunction("combatManager", "getReinitStepJson", args);
            if (!(bool)obj[0] || string.IsNullOrEmpty((string)obj[1]))
            {
                throw new Exception(BRIDGE_TAG + "GetReinitStepJson is null");
            }
            Log.Debug("getReinitStepJson result : ", obj[1].ToString());

            Loom.QueueOnMainThread(() =>
            {
                callback((string)obj[1]);
            });
        });
    }

    /// <summary>
    /// Encodes a ready-made UserOperation and executes it in a background task, then queues the
    /// step JSON, or null on failure, to the callback.
    /// </summary>
    public void DoExecuteUserOperationJson(UserOperation operation, Action<string> callback) {
        Loom.RunAsync(() =>
        {
            var stepvostr = ExecuteUserOperationJson(JSON.Encode(operation));
            Loom.QueueOnMainThread(() =>
            {
                callback(stepvostr);
            });
        });
    }

    private void UploadErrorLog(int code, string error) { 
    }

    #endregion
}
