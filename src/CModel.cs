/*
 * Base model whose SetValueForKey assigns a public property named by key through reflection.
 */
using System;
using System.Reflection;

/// <summary>
/// CModel, 具有赋值操作
/// </summary>
public abstract class CModel : Model, IModel
{
    protected CModel() { }

    public virtual void SetValueForKey(string key, object val)
    {
        PropertyInfo p = this.GetType().GetProperty(key);
        // Keys with no matching public property are ignored, and failed assignments such as a
        // wrong value type are logged instead of thrown.
        if (p == null) return;
        try
        {
            p.SetValue(this, val, null);
        }
        catch (Exception e)
        {
            Log.Error(string.Format("CModel({0}) SetValueForKey({1} = {2}) got exception: {3}",
                this.GetType().Name, key, val, e));
        }
    }
}
