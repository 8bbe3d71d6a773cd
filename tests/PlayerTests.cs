/*
 * Checks the player's two kinds of commands: a click resolved by hierarchy path to a
 * UIEventTrigger handler, and home and resume, which write and clear saved reminders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player starts the game from Main.InitializeOnLoad and stands in for the touch screen and the
// phone's home key.
public class PlayerTests
{
    [Fact]
    public void AClickCommandReachesTheClickHandlerOfTheObjectAtItsPath()
    {
        var player = GameSession.Current.Player;
        var button = new GameObject("TestButton").AddComponent<Image>().gameObject;
        button.transform.SetParent(GameObject.Find("FrontUICanvas").transform, false);
        var clicked = new List<GameObject>();
        UIEventTrigger.Get(button).onClick = go => clicked.Add(go);

        // Tree() must list the new child by its full path under the canvas, flagged clickable.
        Assert.Contains("FrontUICanvas/TestButton  [clickable]", player.Tree());
        // A click that lands returns an empty string and passes the button object itself to the
        // handler.
        Assert.Equal("", player.Run("click FrontUICanvas/TestButton"));
        Assert.Equal(new[] { button }, clicked);

        // Once the object is inactive it is not found, so Run returns an error and the handler
        // still has one call.
        button.SetActive(false);
        Assert.Equal("click: no active object at FrontUICanvas/TestButton", player.Run("click FrontUICanvas/TestButton"));
        Assert.Single(clicked);
    }

    [Fact]
    public void TheHomeKeySchedulesTheRemindersAndComingBackCancelsThem()
    {
        var session = GameSession.Current;
        session.Login();

        // Resume must delete the LocalNotification key, not just empty it.
        session.Player.Run("home");
        Assert.NotEqual("", PlayerPrefs.GetString("LocalNotification"));
        session.Player.Run("resume");
        Assert.False(PlayerPrefs.HasKey("LocalNotification"));
    }
}
