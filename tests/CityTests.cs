using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main city's jobs around the player's session, through the game's own views and requests on the
// logged-in actor: the notice of the start screen, a session that has expired, the events list and the
// settings that a new start keeps.
public class CityTests
{
    static GameSession S => GameSession.Current;
    static ViewManager VM => Game.ViewManager;
    const string Start = "FrontUICanvas/TapToStartPanel(Clone)/TapToStart/Start";
    const string Settings = "FrontUICanvas/MainSettingPanel(Clone)/Rows/";

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    // The notice: at its start the game's start screen asks the announce server for the channel's notice and
    // shows it in AnnounceView, with the title and text that the server gives.
    [Fact]
    public void TheStartScreenShowsTheServersNotice()
    {
        S.Login();
        ResponseResult answer = null;
        GameService.CheckAnnounce(r => answer = r);
        S.Until(() => answer != null);
        var notice = JSON.Decode<Announce>(answer.dataAsText);
        try
        {
            const string window = "FrontUICanvas/AnnouncePanel(Clone)/Window/";
            VM.RemoveAllView();
            VM.OpenTapToStartView(false);
            S.Until(() => GameObject.Find(window + "Content") != null);
            Assert.NotEmpty(notice.content);
            Assert.Equal(notice.title, Text(window + "Title"));
            Assert.Equal(notice.content, Text(window + "Content"));
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // Log out by session expiry: a request that the game server answers 9009 (it no longer knows the game's
    // session) shows its alert, whose OK takes the player back to the start screen; the next login reaches
    // the same actor.
    [Fact]
    public void AnExpiredSessionGoesBackToTheStartScreenAndTheNextLoginReachesTheSameActor()
    {
        S.Login();
        long actor = GameData.actor.id;
        // The game's session as the server no longer knows it (as when it expired or a login elsewhere replaced it).
        string held = GameData.token, expired = "expired";
        GameData.token = expired;
        try
        {
            var response = S.Call(h => GameService.ActorMoney(GameConstant.CURRENCY_TYPE_CRYSTAL, h));
            Assert.False(GameUtil.CheckResponse(response));
            Assert.Equal(GameConstant.ERROR_CODE_SESSION_TIMEOUT, response.error.errorCode);
            S.Player.Run("click FrontUICanvas/AlertPanel(Clone)/Window/Buttons/Blue");
            S.Until(() => GameObject.Find(Start) != null && GameData.actor == null);

            S.Login();
            Assert.Equal(actor, GameData.actor.id);
        }
        finally
        {
            if (GameData.token == expired) GameData.token = held;
            VM.RemoveAllView();
        }
    }

    // The events list: the main city's Events button shows the events that the game server answers in
    // ActivityView, a point for each, the first one's picture downloaded from the server.
    [Fact]
    public void TheEventsButtonShowsTheServersEvents()
    {
        S.Login();
        var events = ((Result<List<ActorEvent>>)S.Call(GameService.GetActivity).message).result;
        const string city = "FrontUICanvas/MainCityPanel(Clone)/Activity", window = "FrontUICanvas/ActivityPanel(Clone)/Window/";
        try
        {
            GameData.actor.isFirstOpenMainCity = false; // else the main city's first opening shows the events itself
            VM.OpenMainCityView(null);
            S.Until(() => GameObject.Find(city) != null);
            S.Player.Run("click " + city);
            S.Until(() => GameObject.Find(window + "Banner/Image") != null);
            Assert.NotEmpty(events);
            Assert.Equal(events.Count, GameObject.Find(window + "Points").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // The settings: music, sound effects and battle animations switched in the settings screen stay switched
    // after a new start of the game (they are kept in PlayerPrefs), and are switched back there.
    [Fact]
    public void MusicSoundAndAnimationsSwitchedInTheSettingsStaySoAfterANewStart()
    {
        S.Login();
        string[] rows = { "Music", "Sound", "Animation" };
        List<string> Switches()
        {
            VM.RemoveAllView();
            VM.ShowView<MainSettingView>(false);
            S.Until(() => GameObject.Find(Settings + "Music/Switch") != null);
            return rows.Select(row => Text(Settings + row + "/Switch/Label")).ToList();
        }
        void Click() { foreach (var row in rows) S.Player.Run("click " + Settings + row + "/Switch"); }
        var before = Switches();
        try
        {
            Click();
            // A new start in this process (GameSession starts the game again once the engine is reset), where a tap
            // on the start screen goes on with the logged-in player.
            EngineLoop.Reset();
            S.Player.Run("until " + Start + " 60");
            S.Player.Run("click " + Start);
            S.Until(() => GameObject.Find(Start) == null);

            var after = Switches();
            Assert.All(before.Zip(after), pair => Assert.NotEqual(pair.First, pair.Second));
            Click();
            Assert.Equal(before, Switches());
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // Music switched off and at once on again in the settings screen plays on: the fade-out that switching
    // it off began is cancelled, so it does not mute the music when it would have ended.
    [Fact]
    public void MusicSwitchedOffAndAtOnceOnAgainPlaysOn()
    {
        S.Login();
        try
        {
            VM.RemoveAllView();
            VM.ShowView<MainSettingView>(false);
            S.Until(() => GameObject.Find(Settings + "Music/Switch") != null);
            if (!Game.SoundManager.IsBGMOpen) S.Player.Run("click " + Settings + "Music/Switch");
            S.Player.Run("wait 1");
            var music = GameObject.Find("APIGame/" + ScreensTests.Field(Game.SoundManager, "_currentBGM")).GetComponent<AudioSource>();
            S.Player.Run("click " + Settings + "Music/Switch");
            S.Player.Run("click " + Settings + "Music/Switch");
            S.Player.Run("wait 1");
            Assert.True(Game.SoundManager.IsBGMOpen);
            Assert.False(music.mute);
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // A login through Facebook's account SDK that the user cancels (the SDK's stand-in answers every login
    // cancelled): the login flow gets a failure back, once.
    [Fact]
    public void ACancelledFacebookLoginComesBackAsAFailure()
    {
        var sdk = new TPSDK(new FacebookAccount(), null);
        S.Wait(sdk.Initialize);
        var results = new List<SDKResult>();
        sdk.Login(results.Add);
        S.Until(() => results.Count > 0);
        S.Player.Run("wait 1");
        Assert.False(Assert.Single(results).IsOK);
    }
}
