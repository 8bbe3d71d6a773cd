/*
 * HTSDK implementation that works through GameService calls rather than a native SDK. Username and
 * password are kept in PlayerPrefs through two private properties that save on every change.
 * Purchase asks GameService.RecallByTest to confirm the order. The static Login and Register call
 * GameService and turn the response into a CheckResult plus the SiteUser it carries. Init and the
 * instance Login do nothing, and DefaultHandler only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unic : HTSDK
{
    private LoginResult _loginResult;

    private const string username_key = "unic_username";
    private const string password_key = "unic_password";

    public Unic() : base() { }

    public override void Init()
    {
    }

    #region PlayerPrefs
    /// <summary>
    /// Reads return an empty string when the key is missing. Writing null or empty deletes the key,
    /// writing anything else stores it, and either change is saved at once. password works the same
    /// way.
    /// </summary>
    private string username
    {
        get
        {
            if (PlayerPrefs.HasKey(username_key))
            {
                return PlayerPrefs.GetString(username_key);
            }
            return string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey(username_key))
                {
                    PlayerPrefs.DeleteKey(username_key);

                    PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString(username_key, value);

                PlayerPrefs.Save();
            }
        }
    }

    private string password
    {
        get
        {
            if (PlayerPrefs.HasKey(password_key))
            {
                return PlayerPrefs.GetString(password_key);
            }
            return string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey(password_key))
                {
                    PlayerPrefs.DeleteKey(password_key);

                    PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString(password_key, value);

                PlayerPrefs.Save();
            }
        }
    }
    #endregion

    public override void Login(Action<SDKResult> callback)
    {
    }

    /// <summary>
    /// Answers synchronously with an empty "testMobile" list marked noData; the ids are not used.
    /// </summary>
    public override void ProductList(List<string> ids, Action<SDKResult> callback)
    {
        var thirdProductList = new ThirdPartyProductList("testMobile") { noData = true };
        callback(new SDKResult(null, thirdProductList));
    }

    public override void Purchase(long orderId, string productId, string productName, Action<SDKResult> callback)
    {
        // The current server time in milliseconds is sent with the order id. The callback runs
        // only when the response passes CheckResponse, so on failure the caller is never called
        // back.
        var time = TimeUtil.ServerMilliseconds.ToString();
        GameService.RecallByTest(orderId, time, new ServiceResponseHandler(response =>
        {
            if (GameUtil.CheckResponse(response, true))
            {
                callback(new SDKResult(null, null));
            }
        }));
    }

    public override void DefaultHandler(TPSDKResult result)
    {
        Log.Debug("DefaultHandler:", result.type);
    }

    public override void Logout(Action<SDKResult> callback)
    {
        // Clearing both properties deletes the stored credentials before the success result is
        // passed on.
        username = string.Empty;
        password = string.Empty;
        callback(new SDKResult(null, null));
    }

    /// <summary>
    /// On success the response message is cast to SiteUser, which gives null if it is another type.
    /// On failure the handler gets a CheckResult built from response.error.errorMessage and a null
    /// user. Register follows the same pattern.
    /// </summary>
    public static void Login(string userName, string password, Action<CheckResult, SiteUser> handler)
    {
        GameService.Login(userName, password, new ServiceResponseHandler(response =>
        {
            if (GameUtil.CheckResponse(response, true))
            {
                var siteUser = response.message as SiteUser;
                handler(CheckResult.SUCCESS, siteUser);
            }
            else
            {
                handler(CheckResult.FAIL(response.error.errorMessage), null);
            }
        }));
    }

    public static void Register(string userName, string password, Action<CheckResult, SiteUser> handler)
    {
        GameService.Register(userName, password, new ServiceResponseHandler(response =>
        {
            if (GameUtil.CheckResponse(response, true))
            {
                var siteUser = response.message as SiteUser;
                handler(CheckResult.SUCCESS, siteUser);
            }
            else
            {
                handler(CheckResult.FAIL(response.error.errorMessage), null);
            }
        }));
    }
}
