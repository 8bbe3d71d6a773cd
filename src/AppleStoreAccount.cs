/*
 * Handles login with the native Game Center side through a table of pending results keyed by
 * action type. Login clears any old "login" entry, sends the request through NorrorixApple and
 * starts a coroutine that checks the table each frame until a result appears. Native results come
 * back through DefaultHandler, which records failures itself and passes successful "login" results
 * to LoginHandler to build a LoginResult. Initialize must run first, because it creates the table
 * that every other step reads and writes.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppleStoreAccount : IAccountSdk
{
    /// <summary>
    /// Maps an action type such as "login" to its outcome and payload; the presence of an entry is
    /// what ends the matching wait.
    /// </summary>
    private Dictionary<string, Tuple<CheckResult, object>> _actionStatus;

    public void Initialize(System.Action callback)
    {
        _actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();
        callback();
    }

    public void Exit()
    {
        Log.Debug("Exit");
    }

    public void Register(string userName, string password, System.Action<SDKResult> callback)
    {
        Log.Debug("NotImplemented - Register");
    }

    public void SetExtData(string status)
    {
        Log.Debug("NotImplemented - SetExtData:", status);
    }

    public void SendBIData(string status)
    {
        Log.Debug("NotImplemented - SendBIData:", status);
    }

    public void Login(System.Action<SDKResult> callback)
    {
        Log.Debug("AppleStore.Login...");

        // Dropping a leftover result first keeps the coroutine from finishing at once on an
        // earlier login's outcome.
        _actionStatus.Remove("login");

        NorrorixApple.SendMessage("login", string.Empty);

        Game.Mono.StartCoroutine(WaitActionResult("login", callback));
    }

    public void Logout(System.Action<SDKResult> callback)
    {
        Log.Debug("AppleStore.Logout...");

        // Logout makes no native call and reports an empty result right away.
        Utils.SafeInvoke(callback, new SDKResult(null, null));
    }

    private System.Collections.IEnumerator WaitActionResult(string actionType, System.Action<SDKResult> callback)
    {
        Log.Debug("WaitActionResult:", actionType, _actionStatus.ContainsKey(actionType));

        yield return new WaitUntil(() => _actionStatus.ContainsKey(actionType));

        var checkData = _actionStatus.SafeGet(actionType);
        // The entry is removed after it is read, so the next login waits for a fresh result.
        _actionStatus.Remove(actionType);

        if (checkData.First.success)
        {
            callback(new SDKResult(null, checkData.Second));
        }
        else
        {
            // On failure, First.message is converted to the integer SDKError code. The text
            // message comes from the payload when it is a TPSDKResult, as in the LoginHandler
            // failure path. Otherwise it falls back to First.message, because DefaultHandler
            // stores a null payload.
            var code = Utils.CheckInt(checkData.First.message);
            string message = null;

            var result = checkData.Second as TPSDKResult;
            if (result != null)
            {
                message = Utils.First(result.message);
            }
            callback(new SDKResult(new SDKError((int)code, message ?? checkData.First.message), null));
        }
    }

    public void LoginHandler(TPSDKResult result)
    {
        Log.Debug("AppleStore:LoginHandler:", result);
        if (result.IsOK)
        {
            //0.urls.get(0),验证服务器、
            //1.url.getSign(),
            //2.result.getSalt(),
            //3.result.getTimestamp(),
            //4.result.getPlayerId(),
            //5.result.getDisplayName(),
            //6.result.getAlias()
            //7.bundleIdentifier

            var gcResult = JSON.Decode<List<string>>(result.message.First());

            // The native side sends one JSON string holding an eight-item list in the order listed
            // above. Index 4 is the player id, which also serves as the token, and index 6 is the
            // alias used as the user name.
            var userId = gcResult[4];
            var userName = gcResult[6];

            var sdkResult = new LoginResult();
            sdkResult.userId = userId;
            sdkResult.userName = userName;
            sdkResult.token = sdkResult.userId;

            sdkResult.AddAdditionValue("publickeyurl", gcResult[0]);
            sdkResult.AddAdditionValue("signature", gcResult[1]);
            sdkResult.AddAdditionValue("salt", gcResult[2]);
            sdkResult.AddAdditionValue("timestamp", gcResult[3]);
            sdkResult.AddAdditionValue("playerId", userId);
            sdkResult.AddAdditionValue("displayName", gcResult[5]);
            sdkResult.AddAdditionValue("alias", userName);
            sdkResult.AddAdditionValue("bundleId", gcResult[7]);

            // Storing the result under result.type ends the waiting coroutine for that action.
            _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)sdkResult);
        }
        else
        {
            Log.Error("GameCenter login failed:", result.errorCode, Utils.First(result.message));
            _actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(result.errorCode.ToString()), (object)result);
        }
    }

    public void DefaultHandler(TPSDKResult result)
    {
        Log.Debug("AppleStore - DefaultHandler:", result.type);
        if (!result.IsOK)
        {
            Log.Error("AppleStore Error:", result.type, result.errorCode, Utils.First(result.message));
            Game.DDNAManager.SendGameFlow("GAMEFLOW_PURCHASE", result.type, result.errorCode.ToString(), Utils.First(result.message), string.Empty);
            _actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(result.errorCode.ToString()), (object)null);
            // Errors 2004 and 3001 are logged and recorded but show no alert; any other failure
            // shows the first message line in an AlertView.
            if (result.errorCode != 2004 && result.errorCode != 3001)
            {
                var message = result.message == null ? string.Empty :  result.message.SafeGet(0);
                var alert = Game.ViewManager.ShowView<AlertView>(null, false, true);
                alert.SetContent(message).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            }
        }
        else
        {
            switch (result.type)
            {
                case "login":
                    {
                        LoginHandler(result);
                        break;
                    }
            }
        }
    }

    public string GetDeviceTokenPlatform()
    {
        return "APNS";
    }
}
