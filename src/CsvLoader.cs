/*
 * Loads CSV tables from the data path into dictionaries, each method setting per-header CsvColumn
 * options and collecting rows through a ReadCsvString callback. Entries go in through
 * Dictionary.Add, so a repeated key throws and stops the load.
 */
using System;
using System.Collections.Generic;
using LitJson;


public class CsvLoader: CsvBaseLoader {

    // 定义空的字段的列定义
    private static readonly Dictionary<string, CsvColumn> EMPTY_COLUMN = new Dictionary<string, CsvColumn>();

    public Dictionary<string, GameChannel> LoadGameChannel()
    {
        string csvString = Hotfix.ReadTextFromDataPath("channel.csv");
        Dictionary<string, GameChannel> result = new Dictionary<string, GameChannel>();
        Dictionary<string, CsvColumn> column = new Dictionary<string, CsvColumn>();
        column.Add("source", new CsvColumn(CsvColumn.ToInt32));
        column.Add("isDeltaDNALive", new CsvColumn(CsvColumn.ToInt32));
        column.Add("useHelpshift", new CsvColumn(CsvColumn.ToInt32));
        column.Add("isFacebookAnalytics", new CsvColumn(CsvColumn.ToInt32));
        
        // Channels are keyed by name, so a duplicate name in channel.csv throws here.
        ReadCsvString<GameChannel>(csvString, column, (model) =>
        {
            result.Add(model.name, model);
        });
        
        return result;
    }

    public Dictionary<string, LocalText> LoadLocalText()
    {
        string csvString = Hotfix.ReadTextFromDataPath("local.csv");
        Dictionary<string, LocalText> result = new Dictionary<string, LocalText>();
        
        ReadCsvString<LocalText>(csvString, EMPTY_COLUMN, (model) =>
        {
            // The key is logged before rethrowing so a duplicate or null key in local.csv can be
            // traced; throw; keeps the original stack trace.
            try {
                result.Add(model.key, model);
            }catch(Exception e) {
                Log.Error(e.Message + ">" + model.key);
                throw;
            }
        });
        
        return result;
    }

    public Dictionary<string, TextStyle> LoadTextStyle()
    {
        string csvString = Hotfix.ReadTextFromDataPath("text_style.csv");
        Dictionary<string, TextStyle> result = new Dictionary<string, TextStyle>();
        Dictionary<string, CsvColumn> column = new Dictionary<string, CsvColumn>();
        // Snake_case headers are paired with camelCase names here; font and font_size also use
        // ToInt32.
        column.Add("font", new CsvColumn("fontId", CsvColumn.ToInt32));
        column.Add("font_size", new CsvColumn("fontSize", CsvColumn.ToInt32));
        column.Add("stroke_color", new CsvColumn("strokeColor", null));
        column.Add("stroke_effect_distance", new CsvColumn("strokeEffectDistance", null));
        column.Add("shadow_effect_distance", new CsvColumn("shadowEffectDistance", null));
        
        ReadCsvString<TextStyle>(csvString, column, (model) =>
        {
            result.Add(model.code, model);
        });
        
        return result;
    }

    public Tuple<Dictionary<string, Dictionary<string, string>>, Dictionary<string, string>> LoadAssetPath()
    {
        string csvString = Hotfix.ReadTextFromDataPath("assetPath.csv");
        Dictionary<string, Dictionary<string, string>> pathsByAsset = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> assetByPath = new Dictionary<string, string>();
        Dictionary<string, CsvColumn> column = new Dictionary<string, CsvColumn>();
        column.Add("asset", new CsvColumn("asset", null));
        column.Add("type", new CsvColumn("type", null));
        column.Add("path", new CsvColumn("path", null));

        // Each row arrives as a header-to-value dictionary; a row lacking any of these three
        // headers makes the indexer throw.
        ReadCsvString<Dictionary<string, string>>(csvString, column, (row) =>
        {
            string asset = row["asset"];
            string type = row["type"];
            string path = row["path"];

            Dictionary<string, string> paths;
            // First row for an asset creates its type map, later rows reuse it: rows (hero, icon,
            // a.png) and (hero, full, b.png) give hero → {icon: a.png, full: b.png}.
            if (pathsByAsset.ContainsKey(asset)) {
                paths = pathsByAsset[asset];
            } else {
                paths = new Dictionary<string, string>();
                pathsByAsset.Add(asset, paths);
            }
            // A type repeated for one asset, or any path used twice in the file, makes Add throw.
            paths.Add(type, path);
            assetByPath.Add(path, asset);
        });

        // Item1 resolves asset and type to a path; Item2 maps a path back to its asset.
        return Tuple.Create(pathsByAsset, assetByPath);
    }
    
}
