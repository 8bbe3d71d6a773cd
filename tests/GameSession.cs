using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The game as a user has it: the server stand-in running in the test's process, and the game
// started by the player from Main.InitializeOnLoad. The channel's row points at the server through
// the game's own data override (a channel.csv in its downloaded data folder, kept because the saved
// version is the bundled one), on a port of the test's own. One session serves the tests that need
// a player on the server.
sealed class GameSession
{
    static GameSession _current;

    /// <summary>
    /// The session, with the game started again if a test has reset the engine or the game has asked for a
    /// restart since (in this process, whose statics stay: a test of what a restart brings plays the player's
    /// own process, StartTests.Play, which restarts as the phone does).
    /// </summary>
    public static GameSession Current
    {
        get
        {
            if (_current == null) _current = new GameSession();
            else if (GameObject.Find("APIGame") == null || EngineLoop.RestartRequested) _current.StartGame();
            return _current;
        }
    }

    public readonly GameServer.Server Server = new GameServer.Server();
    public readonly Player Player = new Player(false);

    GameSession()
    {
        var url = ChannelOverride(Application.persistentDataPath, 18500 + Environment.ProcessId % 400);
        Server.Start(url + "/", GameServer.Server.DefaultDataFile(), Path.Combine(TestSetup.DataPath, "server"));
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Server.Stop();
        StartGame();
    }

    /// <summary>
    /// Points the channel's servers at a loopback port for the game whose persistent data is in
    /// that folder: its saved version is the bundled one, so the override in its downloaded data is kept.
    /// </summary>
    public static string ChannelOverride(string persistentDataPath, int port)
    {
        var url = "http://127.0.0.1:" + port;
        var data = Path.Combine(persistentDataPath, Hotfix.resourcesDirName, "data");
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(persistentDataPath, "v"), Resources.Load<TextAsset>("v").text.Trim());
        File.WriteAllText(Path.Combine(data, "channel.csv"), Resources.Load<TextAsset>("data/channel").text.Replace("http://127.0.0.1:18080", url));
        return url;
    }

    void StartGame()
    {
        // A new start begins, as in a new process, without the last game's listeners (its view models') in the
        // NotificationCenter, which would otherwise take the new game's notices.
        typeof(NotificationCenter).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Player.Start();
        Player.Run("wait 1");
    }

    /// <summary>Runs frames (and lets replies arrive) until done, 30 s at most.</summary>
    public void Until(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Player.RunFrame();
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>
    /// Logs in as a user does, with a tap on the start screen, once for the session. The session's player is
    /// one who has played the tutorial (a new player's tutorial would start its battle over the tests' screens
    /// some 20 s in): at the first login the tutorial is marked done, as its end marks it (Guide.Refresh), the
    /// narration is skipped as a user skips it (the tutorial it starts then ends at once), and the main city
    /// opens as it does for a returning player.
    /// </summary>
    public void Login()
    {
        if (GameData.actor != null) return;
        const string start = "FrontUICanvas/TapToStartPanel(Clone)/TapToStart/Start";
        Until(() => GameObject.Find(start) != null);
        Player.Run("click " + start);
        Until(() => GameData.actor != null);
        if (!GameData.GuideEnable) return;
        var status = JSON.Decode<ActorStatus>(GameData.actor.status);
        status.guideIndex = -1;
        GameData.actor.UpdateStatus(status);
        Assert.True(Call(h => GameService.ChangeActorStatus(JSON.Encode(status), h)).ok);
        const string narration = "FrontUICanvas/SpeakAsidePanel(Clone)";
        Until(() => GameObject.Find(narration) != null);
        Player.Run("click " + narration + "/Skip");
        Game.ViewManager.OpenMainCityView(null);
        Until(() => GameObject.Find("FrontUICanvas/MainCityPanel(Clone)") != null);
    }

    /// <summary>The player's click on the object at each path in turn, each answered without an error.</summary>
    public void Click(params string[] paths)
    {
        foreach (var path in paths) Assert.Equal("", Player.Run("click " + path));
    }

    /// <summary>The path of an object as the player's commands name it (Name[i]: the i-th of the siblings called Name).</summary>
    public static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        var twins = t.parent.Cast<Transform>().Where(c => c.name == t.name).ToList();
        return PathOf(t.parent) + "/" + t.name + (twins.Count > 1 ? "[" + twins.IndexOf(t) + "]" : "");
    }

    /// <summary>Runs frames until a callback of the game comes back, and gives its value.</summary>
    public T Wait<T>(Action<Action<T>> call)
    {
        (T value, bool done) result = default;
        call(value => result = (value, true));
        Until(() => result.done);
        return result.value;
    }

    public object Wait(Action<Action> call) => Wait<object>(done => call(() => done(null)));

    public ServiceResponse Call(Action<ServiceResponseHandler> call)
    {
        ServiceResponse response = null;
        call(r => response = r);
        Until(() => response != null);
        return response;
    }
}
