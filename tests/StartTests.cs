using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

// The program from its start, as a user runs it: the player (a process of its own, fed typed
// commands) and the server stand-in. A new player gets the narration and the tutorial's two
// battles; started again, the returning player gets the main city, and a language chosen in the settings
// is the game's after its restart. A hot update's packs are
// downloaded at the start and used from the next one.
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

    /// <summary>
    /// Runs play (given the server's address) with the server stand-in on a loopback port of the test's own (18100
    /// and the offset, by process), the channel of the game whose data is in dataPath pointed at it.
    /// </summary>
    static void OnItsOwnServer(GameServer.Server server, string dataPath, int offset, System.Action<string> play)
    {
        var url = GameSession.ChannelOverride(Path.Combine(dataPath, "files"), 18100 + (System.Environment.ProcessId + offset) % 400);
        server.Start(url + "/", GameServer.Server.DefaultDataFile(), Path.Combine(dataPath, "server"));
        try
        {
            play(url);
        }
        finally
        {
            server.Stop();
        }
    }

    // A drag of the guided step: from the tile (x, y) to the tile (x2, y2) of the 6-wide map.
    static string Drag(int x, int y, int x2, int y2) => "drag " + Tile + "[" + (y * 6 + x) + "] " + Tile + "[" + (y2 * 6 + x2) + "]\nwait 35\n" + Dialogue + Dialogue;

    // A new player's start: the narration and the tutorial's two battles, to the story screen.
    static readonly string Tutorial =
        "until " + Start + " 600\nclick " + Start + "\n" +
        "until FrontUICanvas/SpeakAsidePanel(Clone)/Skip 600\ntree\nclick FrontUICanvas/SpeakAsidePanel(Clone)/Skip\n" +
        "until FrontUICanvas/GuideTipsPanel(Clone)/Window/Next 600\ntree\n" +
        "click FrontUICanvas/GuideTipsPanel(Clone)/Window/Next\nclick FrontUICanvas/GuideTipsPanel(Clone)/Window/Ok\nwait 2\n" + Dialogue +
        Drag(0, 4, 2, 4) + Drag(2, 4, 4, 3) +
        "until FrontUICanvas/DialoguePanel(Clone) 600\n" + Dialogue + Dialogue + Dialogue +
        Drag(1, 4, 4, 3) + Drag(1, 3, 4, 3) + Drag(3, 3, 5, 3) +
        "until FrontUICanvas/StoryNewPanel(Clone) 600\n";

    // From the start screen to the main city, then Settings, the language button, the language's cell (the
    // config's order) and OK: the game restarts and its start screen and main city are shown again.
    static string ChooseLanguage(int cell) =>
        "until " + Start + " 600\nclick " + Start + "\nuntil FrontUICanvas/MainCityPanel(Clone) 600\nwait 3\n" +
        "click FrontUICanvas/MainButtonPanel(Clone)/Bar/Setting\nwait 2\nclick FrontUICanvas/MainSettingPanel(Clone)/Rows/Language/Button\nwait 2\n" +
        "click FrontUICanvas/LanguagesPanel(Clone)/Window/Scroll/Content/ChooseLanguageCell(Clone)[" + cell + "]\nwait 1\n" +
        "click FrontUICanvas/AlertPanel(Clone)/Window/Buttons/Blue\nuntil FrontUICanvas/LoadingPanel(Clone) 600\ntree\n" +
        "until " + Start + " 600\nclick " + Start + "\nuntil FrontUICanvas/MainCityPanel(Clone) 600\ntree\n";

    [Fact]
    public void ANewPlayerPlaysTheTutorialAndComesBackToTheMainCity()
    {
        var dataPath = Path.Combine(TestSetup.DataPath, "start");
        OnItsOwnServer(new GameServer.Server(), dataPath, 0, url =>
        {
            var first = Play(dataPath, Tutorial);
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
        });
    }

    [Fact]
    public void TheLanguageChosenInTheSettingsIsTheGamesAfterItsRestart()
    {
        var dataPath = Path.Combine(TestSetup.DataPath, "language");
        OnItsOwnServer(new GameServer.Server(), dataPath, 100, url =>
        {
            Play(dataPath, Tutorial);
            var german = Play(dataPath, ChooseLanguage(1));
            Assert.Contains("restart: the game starts again", german);
            Assert.Contains("LoadingPanel(Clone)/Loading/LoadingText  [\"Lädt...\"]", german);
            Assert.Contains("FrontUICanvas/MainCityPanel(Clone)/Story  [button \"Geschichte\"]", german);

            var english = Play(dataPath, ChooseLanguage(0));
            Assert.Contains("LoadingPanel(Clone)/Loading/LoadingText  [\"Loading...\"]", english);
            Assert.Contains("FrontUICanvas/MainCityPanel(Clone)/Story  [button \"Story\"]", english);
            Assert.DoesNotContain("[Exception]", german + english);
        });
    }

    [Fact]
    public void AHotUpdateDownloadsItsPacksAndTheNextStartUsesThem()
    {
        var dataPath = Path.Combine(TestSetup.DataPath, "hotupdate");
        var packs = Path.Combine(dataPath, "packs");
        Directory.CreateDirectory(packs);
        // A data pack: the client database with a new loading text, which asks for a restart.
        var db = Path.Combine(dataPath, "euclid_dat_en-US.bytes");
        File.Copy(GameServer.Server.DefaultDataFile(), db);
        using (var connection = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
        {
            connection.Open();
            var update = connection.CreateCommand();
            update.CommandText = "UPDATE local SET text = $text WHERE key = 'LOADING_VIEW_02'";
            update.Parameters.AddWithValue("$text", "Loading the update...");
            Assert.Equal(1, update.ExecuteNonQuery());
        }
        using (var zip = ZipFile.Open(Path.Combine(packs, "data.zip"), ZipArchiveMode.Create)) zip.CreateEntryFromFile(db, "data/euclid_dat_en-US.bytes");
        // A bundle pack: the panel bundle as one file (a zip of its folder) with a new start button's label.
        var bundle = Path.Combine(dataPath, "panel");
        ZipFile.CreateFromDirectory(Path.Combine(Application.streamingAssetsPath, "AssetBundles", "panel"), bundle);
        using (var zip = ZipFile.Open(bundle, ZipArchiveMode.Update))
        {
            var entry = zip.GetEntry("assets/prefabs/panel/taptostartpanel.prefab");
            string prefab;
            using (var reader = new StreamReader(entry.Open())) prefab = reader.ReadToEnd();
            entry.Delete();
            using (var writer = new StreamWriter(zip.CreateEntry(entry.FullName).Open())) writer.Write(prefab.Replace("\"Tap to start\"", "\"Tap to play the update\""));
        }
        using (var zip = ZipFile.Open(Path.Combine(packs, "panel.zip"), ZipArchiveMode.Create)) zip.CreateEntryFromFile(bundle, "panel");
        File.WriteAllText(Path.Combine(packs, "packs.json"), "[{\"pack\": \"data\", \"version\": \"99.0\", \"restart\": true}, {\"pack\": \"panel\", \"version\": \"99.0\"}]");

        OnItsOwnServer(new GameServer.Server { PacksFolder = packs }, dataPath, 200, url =>
        {
            var first = Play(dataPath, "until " + Start + " 600\ntree\n");
            Assert.Contains("Download completed: " + url + "/resourceLoad/pack/data.zip", first);
            Assert.Contains("Download completed: " + url + "/resourceLoad/pack/panel.zip", first);
            Assert.Contains("restart: the game starts again", first);
            Assert.Contains(Start + "/Label  [\"Tap to play the update\"]", first);

            var again = Play(dataPath, "until FrontUICanvas/LoadingPanel(Clone) 600\ntree\nuntil " + Start + " 600\ntree\n");
            Assert.Contains("LoadingPanel(Clone)/Loading/LoadingText  [\"Loading the update...\"]", again);
            Assert.Contains(Start + "/Label  [\"Tap to play the update\"]", again);
            Assert.DoesNotContain("Start download", again);
            Assert.DoesNotContain("[Exception]", first + again);
        });
    }
}
