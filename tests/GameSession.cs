using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game as a user has it: the server stand-in running in the test's process at the channel's
// address, and the game started by the player from Main.InitializeOnLoad. One session serves the
// tests that need a player on the server.
sealed class GameSession
{
    static GameSession _current;

    /// <summary>The session, with the game started again if a test has reset the engine since.</summary>
    public static GameSession Current
    {
        get
        {
            if (_current == null) _current = new GameSession();
            else if (GameObject.Find("APIGame") == null) _current.StartGame();
            return _current;
        }
    }

    public readonly GameServer.Server Server = new GameServer.Server();
    public readonly Player Player = new Player(false);

    GameSession()
    {
        Server.Start(GameServer.Server.DefaultUrl, GameServer.Server.DefaultDataFile(), Path.Combine(TestSetup.DataPath, "server"));
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Server.Stop();
        StartGame();
    }

    void StartGame()
    {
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

    /// <summary>Logs in as TapToStartView does and waits for the game server's answer.</summary>
    public InitialBean Login()
    {
        InitialBean bean = null;
        LoginAsync.loginOverCallBack = b => bean = b;
        LoginAsync.Login();
        Until(() => bean != null);
        return bean;
    }

    public ServiceResponse Call(Action<ServiceResponseHandler> call)
    {
        ServiceResponse response = null;
        call(r => response = r);
        Until(() => response != null);
        return response;
    }
}
