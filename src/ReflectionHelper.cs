/*
 * Creates an object from its full type name in the executing assembly and casts it to T.
 */
using System.Reflection;
using System.IO;
using UnityEngine;


public static class ReflectionHelper
{
    //T该设置为基类类型，这样返回的对象可以强制类型转换为基类对象
    public static T CreateInstance<T>(string fullName)
    {
        try
        {
            Assembly assembly               = Assembly.GetExecutingAssembly();
            FileStream fileStream           = assembly.GetFile(fullName);
            object modelDataObject          = assembly.CreateInstance(fullName); //System.Reflection命名空间
            return (T)modelDataObject;
        }
        catch
        {
            Debug.Log("类型转换错误: " + fullName);
            return default(T);
        }
    }
}
