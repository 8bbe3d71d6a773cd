/*
 * Channel settings: servers, payment gateway and methods, support contact, extra key-value data,
 * and integer feature flags where only 1 counts as on. paymentMethods arrives as one
 * semicolon-separated string and is split into an array. The properties below derive platform
 * codes and feature switches from source and those flags.
 */
using System.Collections.Generic;

public class GameChannel : CModel
{
	public string name { get; set; }
	public GameConfig.Source source { get; set; }
	public string version { get; set; }
    public string showVersion { get; set; }
	public string paymentGateway { get; set; }
	public string[] paymentMethods { get; set; }
	public string userServer { get; set; }
	public string mainServer { get; set; }
    public string pvpServer { get; set; }
	public string resourceServer { get; set; }
    public string testServer { get; set; }
    public string announceServer { get; set; }
	public string supportEmailAddress { get; set; }
	public Dictionary<string, string> addition { get; set; }
	public int isDeltaDNALive { get; set; }
	public int useHelpshift { get; set; }
	public string helpShiftWebUrl { get; set; }
	public string guideScoreUrl { get; set; }
	public int isFacebookAnalytics { get; set; }

	public override void SetValueForKey(string key,object val)
    {
        switch(key)
        {
        case "paymentMethods":
            // A value that is not a string becomes null through the as-cast, which yields an empty
            // array.
            paymentMethods = FieldTransform.StringArrayTransform(val as string);
            break;

        default:
            base.SetValueForKey(key,val);
            break;
        }
    }

	/// <summary>
	/// 'ios' for APPLE, 'google' for GOOGLE, and an empty string for any other source.
	/// </summary>
	public string gameCenterCode
	{
		get
		{
			if(source == GameConfig.Source.APPLE)
				return "ios";
			else if(source == GameConfig.Source.GOOGLE)
				return "google";
			else
				return string.Empty;
		}
	}

	public bool isBraleza
	{
		get
		{
			return source == GameConfig.Source.BRALEZA;
		}
	}

	public bool isEnableFacebookAnalytics
	{
		get
		{
			return isFacebookAnalytics == 1;
		}
	}

	/// <summary>
	/// AppsFlyer is enabled for every source except BRALEZA.
	/// </summary>
	public bool enabledAppsFlyer
	{
		get
		{
			return !isBraleza;
		}
	}

	/// <summary>
	/// True unless useHelpshift is exactly 1, so both 0 and 2 disable it.
	/// </summary>
	public bool disabledHelpShift
	{
		get
		{
			if(useHelpshift == 1)
				return false;
			else
				return true;
		}
	}

    /// <summary>
    /// Only writes the channel name to the debug log.
    /// </summary>
    public void PreparePackage()
    {
        Log.Debug("PreparePackage:", name);
    }
}
