using System.Linq;
using Xunit;

// The data the game ships, as the game loads it (DataHelper.Init at start, Load as LoadingView calls it).
public class DataTests
{
    [Fact]
    public void AStorySiteHasItsMapAndItsEnemyTeam()
    {
        // Lets the game run 0.1 s first, so its start-up loading has taken place before the data
        // is read.
        GameSession.Current.Player.Run("wait 0.1");
        DataHelper.Load(false);
        var site = DataHelper.GetSite(100001);

        Assert.Equal(1001, site.chapter.id);
        var map = site.siteMap;
        // The map's cells are separated by ";": a 10 by 8 map must hold 80 entries.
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
        // The argument has to replace the placeholder, not be appended after it.
        Assert.DoesNotContain("{0}", Game.LOC_TEXT("BATTLE_TEXT_20", "Sage Stone"));
        Assert.Contains("Sage Stone", Game.LOC_TEXT("BATTLE_TEXT_20", "Sage Stone"));
    }
}
