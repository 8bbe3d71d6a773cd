using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

// The data the game ships, as the game loads it (DataHelper.Init at start, Load as LoadingView calls it).
public class DataTests
{
    [Fact]
    public void AStorySiteHasItsMapAndItsEnemyTeam()
    {
        GameSession.Current.Player.Run("wait 0.1");
        DataHelper.Load(false);
        var site = DataHelper.GetSite(100001);

        Assert.Equal(1001, site.chapter.id);
        var map = site.siteMap;
        Assert.Equal(map.width * map.height, map.data.Split(';').Length);
        Assert.NotEmpty(map.attackerBase);
        Assert.True(site.defenderTeamMembers.Count > 1);
        Assert.All(site.defenderTeamMembers, member => Assert.NotNull(DataHelper.GetEnemy(member.enemyId)));
    }

    [Fact]
    public void TheTextsTheScreensAskForAreThereWithTheirArguments()
    {
        GameSession.Current.Player.Run("wait 0.1");
        Assert.Equal("Victory conditions", Game.LOC_TEXT("SITE_TEXT_01"));
        Assert.DoesNotContain("{0}", Game.LOC_TEXT("BATTLE_TEXT_20", "Sage Stone"));
        Assert.Contains("Sage Stone", Game.LOC_TEXT("BATTLE_TEXT_20", "Sage Stone"));
    }

    // The server names a client database version at login (TapToStartView.LoginOver), whose file a
    // hot update has put in the downloaded data folder: its rows and texts are served from then on.
    // A version that is not there keeps the one in use, and a saved version that is not there falls
    // back at the next start to the language's base database.
    [Fact]
    public void AClientDatabaseVersionServesItsOwnRowsAndTexts()
    {
        GameSession.Current.Player.Run("wait 0.1");
        var hero = DataHelper.GetHeroes().Keys.First();
        var versioned = Hotfix.GetDownloadedDataFilePath(string.Format("euclid_dat_{0}_7.bytes", Game.LanguageManager.language));
        File.Copy(Hotfix.GetDownloadedDataFilePath(DataHelper.clientDB), versioned, true);
        using (var db = new SqliteConnection("Data Source=" + versioned + ";Pooling=False"))
        {
            db.Open();
            var update = db.CreateCommand();
            update.CommandText = "update local set text = 'Aims of version 7' where key = 'SITE_TEXT_01'";
            update.ExecuteNonQuery();
        }
        try
        {
            DataHelper.ReLoad("7");
            Assert.NotNull(DataHelper.GetHero(hero));
            Assert.Equal("Aims of version 7", Game.LOC_TEXT("SITE_TEXT_01"));

            DataHelper.ReLoad("8");
            Assert.Equal(7, PlayerPrefs.GetInt(GameConstant.PREFS_KEY_LOCAL_CLIENT_DB));
            Assert.NotNull(DataHelper.GetHero(hero));

            PlayerPrefs.SetInt(GameConstant.PREFS_KEY_LOCAL_CLIENT_DB, 8);
            DataHelper.Load(true);
            Assert.Equal(0, PlayerPrefs.GetInt(GameConstant.PREFS_KEY_LOCAL_CLIENT_DB));
            Assert.Equal("Victory conditions", DataHelper.GetLocalTexts()["SITE_TEXT_01"].text);
        }
        finally
        {
            PlayerPrefs.SetInt(GameConstant.PREFS_KEY_LOCAL_CLIENT_DB, 0);
            DataHelper.Load(true);
            Game.LanguageManager.SetLocalizationData(DataHelper.GetLocalTexts());
            File.Delete(versioned);
        }
    }
}
