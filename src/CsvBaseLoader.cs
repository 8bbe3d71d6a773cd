using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// How one CSV column is read: the name it is handed over under (its own name when none is
/// given) and the conversion of its text (kept as a string when none is given).
/// </summary>
public class CsvColumn
{
    // An empty cell reads as 0.
    public static readonly Func<string, object> ToInt32 = (string s) => string.IsNullOrEmpty(s) ? 0 : Int32.Parse(s.Trim());

    public readonly string fieldName;
    public readonly Func<string, object> converter;

    public CsvColumn(Func<string, object> converter) : this(null, converter)
    {
    }

    public CsvColumn(string fieldName, Func<string, object> converter)
    {
        this.fieldName = fieldName;
        this.converter = converter;
    }
}

/// <summary>
/// Reads CSV text: the first line names the columns, each other line is one row, handed over as
/// a model (through IModel.SetValueForKey) or as a dictionary of strings. Fields may be quoted as
/// CSV has them: commas, line breaks and doubled quotes inside quotes.
/// </summary>
public class CsvBaseLoader
{
    protected void ReadCsvString<T>(string csv, Dictionary<string, CsvColumn> columns, Action<T> onRow) where T : new()
    {
        List<List<string>> rows = ParseCsv(csv);
        if (rows.Count == 0)
        {
            return;
        }
        List<string> header = rows[0];
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row.Count == 1 && row[0].Length == 0)
            {
                continue;
            }
            T model = new T();
            for (int c = 0; c < header.Count; c++)
            {
                string text = c < row.Count ? row[c] : string.Empty;
                CsvColumn column;
                columns.TryGetValue(header[c], out column);
                string key = column != null && column.fieldName != null ? column.fieldName : header[c];
                object val = column != null && column.converter != null ? column.converter(text) : text;
                var dict = model as IDictionary<string, string>;
                if (dict != null)
                {
                    dict[key] = Convert.ToString(val);
                }
                else
                {
                    ((IModel)model).SetValueForKey(key, val);
                }
            }
            onRow(model);
        }
    }

    private static List<List<string>> ParseCsv(string csv)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        csv = csv.TrimStart('\uFEFF');
        for (int i = 0; i < csv.Length; i++)
        {
            char ch = csv[i];
            if (quoted)
            {
                if (ch != '"')
                {
                    field.Append(ch);
                }
                else if (i + 1 < csv.Length && csv[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (ch == '"')
            {
                quoted = true;
            }
            else if (ch == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
            }
            else if (ch == '\n' || ch == '\r')
            {
                if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(field.ToString());
                field.Length = 0;
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                field.Append(ch);
            }
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
