// Stand-in of the game's resource server (not its code): the hot update's packs, those of the folder
// that the setting GAME_SERVER_PACKS names (none by default). The folder's packs.json lists them as
// the client reads them, without their address: [{"pack": "panel", "version": "1.0.3", "restart": false}];
// each pack is the zip <pack>.zip beside it (pack "data" is data.zip). resourceLoad/load answers
// that list with each pack's address here, /resourceLoad/pack/<pack>.zip, which serves the zip. The
// client downloads the packs whose version is newer than it has (its bundled v, or the version it
// installed last) and unzips each into its hot update folder; see README.md, "Hot update packs".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        const string PackPath = "/resourceLoad/pack/";

        /// <summary>The folder of the packs served (GAME_SERVER_PACKS), or null: no pack.</summary>
        public string PacksFolder { get; set; } = Env("GAME_SERVER_PACKS");

        List<JObject> PackList() => PacksFolder == null ? new List<JObject>()
            : JArray.Parse(File.ReadAllText(Path.Combine(PacksFolder, "packs.json"))).Cast<JObject>().ToList();

        /// <summary>resourceLoad/load: the packs, for the channel and language asked for, with their addresses.</summary>
        object Packs(Dictionary<string, string> p) => PackList().Select(x => new
        {
            pack = (string)x["pack"], channel = p.GetValueOrDefault("channel"), language = p.GetValueOrDefault("lang"),
            uri = _base + PackPath + x["pack"] + ".zip", version = (string)x["version"], restart = (bool?)x["restart"] ?? false,
        }).ToList();

        /// <summary>A listed pack's zip; 404 for any other address under PackPath.</summary>
        void ServePack(HttpListenerContext c, string file)
        {
            Log(PackPath + file);
            if (!PackList().Any(x => x["pack"] + ".zip" == file))
            {
                c.Response.StatusCode = 404;
                return;
            }
            var zip = File.ReadAllBytes(Path.Combine(PacksFolder, file));
            c.Response.ContentType = "application/zip";
            c.Response.ContentLength64 = zip.Length;
            c.Response.OutputStream.Write(zip, 0, zip.Length);
        }
    }
}
