/*
 * Returns the assembly holding this code, via Assembly.GetExecutingAssembly.
 */
using System.Reflection;

public static class AssemblyUtils
{
    public static Assembly GetCurrentAssembly()
    {
        return Assembly.GetExecutingAssembly();
    }
}
