using System;
using System.IO;
using System.Runtime.CompilerServices;

// The tests' device: its own data folder (persistent data, PlayerPrefs), made new for each run; the
// game's log (standard output) goes to game.log there.
static class TestSetup
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
        Directory.CreateDirectory(DataPath);
        Console.SetOut(new StreamWriter(Path.Combine(DataPath, "game.log")) { AutoFlush = true });
    }
}
