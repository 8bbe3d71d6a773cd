using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The program from its start, as a user runs it: the player (a process of its own, fed typed
// commands) and the server stand-in. A new player gets the narration and the tutorial's two
// battles; started again, the returning player gets the main city.
public class StartTests
{
    const string Start = "FrontUICanvas/TapToStartPanel(Clone)/TapToStart/Start";
    const string Tile = "FrontUICanvas/BattleMapPanel(Clone)/Map/TileMap/Tile(Clone)";
    const string Dialogue = "click FrontUICanvas/DialoguePanel(Clone)\nwait 1\n";

    /// <summary>The player's output for the commands, in a process of its own (and the new ones its game's restarts make).</summary>
    internal static string Play(string dataPath, string commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + typeof(Player).Assembly.Location + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        };
        info.Environment["UNITY_DATA_PATH"] = dataPath;
        info.Environment["PLAYER_REALTIME"] = "0";
        using (var player = Process.Start(info))
        {
            var output = player.StandardOutput.ReadToEndAsync();
            player.StandardInput.Write(commands + "quit\n");
            player.StandardInput.Close();
            Assert.True(player.WaitForExit(300000));
            return output.Result;
        }
    }

    // A drag of the guided step: from the tile (x, y) to the tile (x2, y2) of the 6-wide map.
    static string Drag(int x, int y, int x2, int y2) => "drag " + Tile + "[" + (y * 6 + x) + "] " + Tile + "[" + (y2 * 6 + x2) + "]\nwait 35\n" + Dialogue + Dialogue;

    [Fact]
    public void ANewPlayerPlaysTheTutorialAndComesBackToTheMainCity()
    {
        var dataPath = Path.Combine(TestSetup.DataPath, "start");
        var server = new GameServer.Server();
        var url = GameSession.ChannelOverride(Path.Combine(dataPath, "files"), 18100 + System.Environment.ProcessId % 400);
        server.Start(url + "/", GameServer.Server.DefaultDataFile(), Path.Combine(dataPath, "server"));
        try
        {
            var first = Play(dataPath,
                "until " + Start + " 600\nclick " + Start + "\n" +
                "until FrontUICanvas/SpeakAsidePanel(Clone)/Skip 600\ntree\nclick FrontUICanvas/SpeakAsidePanel(Clone)/Skip\n" +
                "until FrontUICanvas/GuideTipsPanel(Clone)/Window/Next 600\ntree\n" +
                "click FrontUICanvas/GuideTipsPanel(Clone)/Window/Next\nclick FrontUICanvas/GuideTipsPanel(Clone)/Window/Ok\nwait 2\n" + Dialogue +
                Drag(0, 4, 2, 4) + Drag(2, 4, 4, 3) +
                "until FrontUICanvas/DialoguePanel(Clone) 600\n" + Dialogue + Dialogue + Dialogue +
                Drag(1, 4, 4, 3) + Drag(1, 3, 4, 3) + Drag(3, 3, 5, 3) +
                "until FrontUICanvas/StoryNewPanel(Clone) 600\n");
            Assert.Contains("FrontUICanvas/SpeakAsidePanel(Clone)/Narration", first);
            Assert.Contains("FrontUICanvas/BattleMapPanel(Clone)/Map/RoleMap", first);
            Assert.Contains("until: FrontUICanvas/StoryNewPanel(Clone) is active", first);
            Assert.DoesNotContain("[Exception]", first);

            var again = Play(dataPath, "until " + Start + " 600\nclick " + Start + "\nuntil FrontUICanvas/MainCityPanel(Clone) 600\ntree\n");
            Assert.Contains("until: FrontUICanvas/MainCityPanel(Clone) is active", again);
            Assert.Contains("FrontUICanvas/MainCityPanel(Clone)/Story  [button \"Story\"]", again);
            Assert.Matches(@"MainTopPanel\(Clone\)/Bar/Crystal/Count  \[""\d+""\]", again);
            Assert.Matches(@"MainTopPanel\(Clone\)/Bar/Stamina/Value  \[""\d+/\d+""\]", again);
            Assert.DoesNotContain("[Exception]", again);
        }
        finally
        {
            server.Stop();
        }
    }
}
