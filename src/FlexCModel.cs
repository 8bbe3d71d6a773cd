/*
 * Key-value model whose SetValueForKey stores into a dictionary created on first use instead of
 * setting properties. The readers return null, an empty string or 0 for keys that were never set.
 */
using System.Collections.Generic;

public class FlexCModel : CModel
{
    private Dictionary<string, object> _data;

    public FlexCModel() { }

    public override void SetValueForKey(string key, object val)
    {
        if (_data == null)
        {
            _data = new Dictionary<string, object>();
        }
        _data[key] = val;
    }

    public object Value(string key)
    {
        object val;
        return _data != null && _data.TryGetValue(key, out val) ? val : null;
    }

    public string StringValue(string key)
    {
        object val;
        return _data != null && _data.TryGetValue(key, out val) ? val.ToString() : string.Empty;
    }

    public int IntValue(string key)
    {
        object val;
        // Converting the stored value is left to Utils.CheckInt.
        return _data != null && _data.TryGetValue(key, out val) ? Utils.CheckInt(val) : 0;
    }
}
