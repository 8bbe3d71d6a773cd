using System;
using System.IO;
using System.Runtime.CompilerServices;

// The tests' device: its own data folder (persistent data, PlayerPrefs), made new for each run.
static class TestSetup
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
    }
}
