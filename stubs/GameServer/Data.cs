// Stand-in of the game servers' copy of the data tables: the servers read the same tables that the
// client ships, here straight from the client database (src/Resources/data/euclid_dat_<lang>.bytes,
// SQLite), by the table and column names that src/DBLoader.cs queries. Tables are read whole once
// and kept; a missing table reads as empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace GameServer
{
    /// <summary>One table row, by column name (any case).</summary>
    internal sealed class Row : Dictionary<string, object>
    {
        public Row() : base(StringComparer.OrdinalIgnoreCase) { }
        public bool Has(string c) => TryGetValue(c, out var v) && v != null && !(v is DBNull) && v.ToString() != "";
        public string S(string c) => Has(c) ? Convert.ToString(this[c], CultureInfo.InvariantCulture) : "";
        public long L(string c, long d = 0) => Has(c) && double.TryParse(S(c), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (long)v : d;
        public int I(string c, int d = 0) => (int)L(c, d);
        public double D(string c) => Has(c) && double.TryParse(S(c), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
        /// <summary>A ';' list of whole numbers, as FieldTransform.IntArrayTransform reads it.</summary>
        public int[] Ints(string c) => Data.Ints(S(c), ';');
        /// <summary>A "a|b;c|d" list of pairs.</summary>
        public List<(int a, int b)> Pairs(string c) => Data.Pairs(S(c));
    }

    internal sealed class Data
    {
        readonly string _file;
        readonly Dictionary<string, List<Row>> _tables = new Dictionary<string, List<Row>>();

        public Data(string file)
        {
            if (!System.IO.File.Exists(file)) throw new System.IO.FileNotFoundException("The client database is missing (build the project first)", file);
            _file = file;
        }

        public string File => _file;

        public List<Row> T(string table)
        {
            lock (_tables)
            {
                if (_tables.TryGetValue(table, out var rows)) return rows;
                rows = new List<Row>();
                try
                {
                    using var db = new SqliteConnection("Data Source=" + _file + ";Mode=ReadOnly");
                    db.Open();
                    using var cmd = db.CreateCommand();
                    cmd.CommandText = "select * from " + table;
                    using var r = cmd.ExecuteReader();
                    while (r.Read())
                    {
                        var row = new Row();
                        for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.GetValue(i);
                        rows.Add(row);
                    }
                }
                catch (SqliteException e) { Console.WriteLine("[server] table " + table + ": " + e.Message); }
                return _tables[table] = rows;
            }
        }

        public Row One(string table, string col, object val) => T(table).FirstOrDefault(r => r.S(col) == Convert.ToString(val, CultureInfo.InvariantCulture));
        public IEnumerable<Row> Where(string table, string col, object val) => T(table).Where(r => r.S(col) == Convert.ToString(val, CultureInfo.InvariantCulture));

        public static int[] Ints(string s, char sep) =>
            (s ?? "").Split(sep, StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x.Trim(), out var v) ? v : 0).ToArray();

        public static List<(int a, int b)> Pairs(string s) =>
            (s ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => Ints(p, '|')).Where(p => p.Length >= 2).Select(p => (p[0], p[1])).ToList();

        // ---- the lookups the commands need ----
        public string Config(string key) => One("client_config", "key", key)?.S("value") ?? "";
        public int ConfigInt(string key, int d) => int.TryParse(Config(key), out var v) ? v : d;
        /// <summary>A "id|amount" setting (a currency or article and its amount), or null.</summary>
        public (int id, int n)? ConfigPair(string key) { var p = Pairs(Config(key)); return p.Count > 0 ? p[0] : null; }

        /// <summary>The rows of an award code, as acquisitions (target type, id, amount).</summary>
        public List<(int type, int id, long amount)> Award(string code) =>
            string.IsNullOrEmpty(code) ? new List<(int, int, long)>()
            : Where("award", "code", code).OrderBy(r => r.I("sn")).Select(r => (r.I("target_type"), r.I("target_id"), r.L("target_amount"))).ToList();

        public Row Hero(int id) => One("hero", "id", id);
        public Row Site(int id) => One("site", "id", id);
        public Row Chapter(int id) => One("chapter", "id", id);
        public Row SiteOf(int chapterId, int sn) => T("site").FirstOrDefault(r => r.I("chapter_id") == chapterId && r.I("sn") == sn);
        public List<Row> SitesOf(int chapterId) => T("site").Where(r => r.I("chapter_id") == chapterId).OrderBy(r => r.I("sn")).ToList();
        public List<Row> ChaptersOf(int type) => T("chapter").Where(r => r.I("chapter_type") == type).OrderBy(r => r.I("sn")).ToList();
        public Row HeroStar(int hero, int star) => T("hero_star").FirstOrDefault(r => r.I("hero_id") == hero && r.I("star") == star);
        public Row EnemyStar(int enemy, int star) => T("enemy_star").FirstOrDefault(r => r.I("enemy_id") == enemy && r.I("star") == star);
        public Row Level(int level) => One("hero_exp_require", "level", level);
        public Row Skill(int id) => One("role_skill", "id", id);
        public Row Category(int id) => One("role_skill_category", "id", id);

        /// <summary>The skill category holding a role_skill id, and that skill's level (1-based) in it.</summary>
        public (Row cat, int level) CategoryOfSkill(int skillId)
        {
            foreach (var c in T("role_skill_category"))
            {
                var i = Array.IndexOf(c.Ints("skill_id"), skillId);
                if (i >= 0) return (c, i + 1);
            }
            return (null, 0);
        }

        /// <summary>hero_skill.require_star of a hero's category: the star each skill level needs.</summary>
        public int[] RequireStars(int hero, int category) =>
            T("hero_skill").FirstOrDefault(r => r.I("hero_id") == hero && r.I("category_id") == category)?.Ints("require_star") ?? new int[0];
    }
}
