/*
 * Carries a login outcome: token, user id and user name, plus three string dictionaries for
 * account-side master values, game server values and additional values. Each Add method creates
 * its dictionary on first use and overwrites an existing key.
 */
using System.Collections.Generic;

public class LoginResult
{
    #region 基础参数

    public string userName { get; set; }

    public string token { get; set; }

    public string userId { get; set; }
    #endregion

    #region 第三方扩展参数

    private Dictionary<string, string> _masterParams;

    /// <summary>
    /// Returns null until AddMasterValue has been called at least once; gameParams behaves the same
    /// way with AddGameValue.
    /// </summary>
    public Dictionary<string, string> masterParams
    {
        get { return _masterParams; }
    }

    public void AddMasterValue(string key, string val)
    {
        if (_masterParams == null)
            _masterParams = new Dictionary<string, string>();

        _masterParams[key] = val;
    }
    #endregion

    #region 游戏服务器扩展参数

    Dictionary<string, string> _gameParams;

    public Dictionary<string, string> gameParams
    {
        get { return _gameParams; }
    }

    public void AddGameValue(string key, string val)
    {
        if (_gameParams == null)
            _gameParams = new Dictionary<string, string>();

        _gameParams[key] = val;
    }
    #endregion

    #region 附加参数

    private Dictionary<string, string> _additionValues;

    public void AddAdditionValue(string key, string val)
    {
        if (_additionValues == null)
            _additionValues = new Dictionary<string, string>();

        _additionValues[key] = val;
    }

    /// <summary>
    /// Returns an empty string both when the key is absent and when no additional value was ever
    /// added, so a stored empty string and a missing key look alike.
    /// </summary>
    public string GetValue(string key)
    {
        if (_additionValues == null || _additionValues.Count == 0)
            return string.Empty;

        string val;
        return _additionValues.TryGetValue(key, out val) ? val : string.Empty;
    }
    #endregion
}
