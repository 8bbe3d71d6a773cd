/*
 * Carries a pass/fail flag with an optional message, and combines results with + as a logical AND.
 * SUCCESS is a ready-made passing value, FAIL builds a failing one, and AllSuccess checks a whole
 * collection.
 */
using System.Collections.Generic;

/// <summary>
/// 自定义检测结果
/// </summary>
public struct CheckResult
{
    private bool _success;
    private string _message;

    public static CheckResult SUCCESS = new CheckResult
    {
        _success = true,
    };

    public CheckResult(bool success = false, string message = null)
    {
        this._success = success;
        this._message = message;
    }

    public static CheckResult FAIL(string message)
    {
        return new CheckResult
        {
            _success = false,
            _message = message
        };
    }

    /// <summary>
    /// 是否成功
    /// </summary>
    public bool success
    {
        get { return this._success; }
    }

    /// <summary>
    /// 附加消息
    /// </summary>
    public string message
    {
        get { return this._message; }
    }

    /// <summary>
    /// 融合 AND 处理多个结果
    /// </summary>
    private CheckResult Merge(CheckResult other)
    {
        // The message is chosen before _success is overwritten, so the first failure's message
        // wins: SUCCESS + FAIL("x") gives false/"x", while FAIL("a") + FAIL("b") stays false/"a".
        this._message = this._success ? other._message : this._message;
        this._success = this._success && other._success;
        return this;
    }

    /// <summary>
    /// 融合 AND 处理多个结果
    /// </summary>
    public static CheckResult operator +(CheckResult a, CheckResult b)
    {
        // a is passed by value, so Merge changes only this copy and the caller's operand stays as
        // it was.
        return a.Merge(b);
    }

    /// <summary>
    /// 是否全部成功
    /// </summary>
    public static bool AllSuccess(ICollection<CheckResult> values)
    {
        // An empty collection returns true.
        foreach (var item in values)
        {
            if (!item.success)
                return false;
        }
        return true;
    }

    public override string ToString()
    {
        return string.Format("{0} ({1})", _success, _message ?? "<NULL>");
    }
}
