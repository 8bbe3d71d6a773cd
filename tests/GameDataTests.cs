/*
 * Checks the two table loaders: CsvLoader reads a channel.csv written into Hotfix's downloaded
 * data folder, and DBLoader reads rows by id from a SQLite file built in the test's data path.
 */
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// The game's tables: the channels from CSV (Hotfix's data folder first), the rest from the client database.
public class GameDataTests
{
    [Fact]
    public void ChannelRowsLoadIntoGameChannelsWithTheirColumnsConverted()
    {
        Hotfix.Init();
        // Row one has a quoted field with a comma and doubled quotes; row two has a quoted field
        // with a line break and empty trailing fields, which must fall back to defaults.
        File.WriteAllText(Hotfix.GetDownloadedDataFilePath("channel.csv"),
            "name,source,version,paymentMethods,supportEmailAddress,isDeltaDNALive\r\n" +
            "one,1,1.0.0,testMobile;googleplayMobile,\"help, \"\"us\"\"\",1\r\n" +
            "two,2,\"2.0\n.1\",,,\r\n");
        try
        {
            var channels = new CsvLoader().LoadGameChannel();

            Assert.Equal(new[] { "one", "two" }, channels.Keys);
            var one = channels["one"];
            // Source column 1 converts to GameConfig.Source.UNIC, and paymentMethods splits on
            // semicolons.
            Assert.Equal(GameConfig.Source.UNIC, one.source);
            Assert.Equal(new[] { "testMobile", "googleplayMobile" }, one.paymentMethods);
            Assert.Equal("help, \"us\"", one.supportEmailAddress);
            Assert.Equal(1, one.isDeltaDNALive);
            var two = channels["two"];
            Assert.Equal("2.0\n.1", two.version);
            Assert.Empty(two.paymentMethods);
            Assert.Equal(0, two.isDeltaDNALive);
        }
        finally
        {
            // Removed so that later loads do not read this test's channels.
            File.Delete(Hotfix.GetDownloadedDataFilePath("channel.csv"));
        }
    }

    [Fact]
    public void ATableRowIsFoundByItsIdAndAMissingOneIsNull()
    {
        var path = Path.Combine(TestSetup.DataPath, "attributes.db");
        using (var db = new SqliteConnection("Data Source=" + path))
        {
            db.Open();
            var create = db.CreateCommand();
            create.CommandText = "create table actor_attribute (id integer, name text, resource_code text);" +
                "insert into actor_attribute values (1, 'Level', 'attr_level'), (2, 'Exp ?', 'attr_exp');";
            create.ExecuteNonQuery();
        }
        // Clears pooled connections so the setup connection no longer holds the file when DBLoader
        // opens it.
        SqliteConnection.ClearAllPools();
        var loader = new DBLoader();
        loader.Init(path);

        var level = loader.GetActorAttribute(1);
        Assert.Equal((1, "Level", "attr_level"), (level.id, level.name, level.resourceCode));
        Assert.Equal("Exp ?", loader.GetActorAttribute(2).name);
        // No row has id 3, so the lookup yields null rather than throwing.
        Assert.Null(loader.GetActorAttribute(3));
        loader.Close();
    }
}
