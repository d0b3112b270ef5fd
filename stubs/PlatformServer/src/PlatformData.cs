// Stand-in for the platform's storage (part of stubs/PlatformServer): the rows the platform holds per site
// and type, and what sites upload or confirm, all as JSON files in the data folder given at start.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PlatformServer
{
    /// <summary>
    /// Data folder layout:
    /// &lt;root&gt;/&lt;proxyNo&gt;/&lt;Type&gt;.json          rows served by /api&lt;Type&gt;/listByProxyNo (a JSON array)
    /// &lt;root&gt;/&lt;proxyNo&gt;/latest/&lt;Type&gt;.json   rows changed on the platform, served by listLatestByProxyNo
    ///                                          until a value of the row is confirmed by updateStatusByIds
    /// &lt;root&gt;/&lt;proxyNo&gt;/&lt;Type&gt;.&lt;action&gt;.json  the whole answer for that route, sent as it is; the only
    ///                                          source of the whetherToExamine answer (e.g. BaseVillage.whetherToExamine.json)
    /// &lt;root&gt;/&lt;Type&gt;.&lt;action&gt;.json          the same for upload and updateStatusByIds, which send no proxyNo
    /// &lt;root&gt;/uploaded/&lt;Type&gt;.json, &lt;root&gt;/confirmed/&lt;Type&gt;.json   rows uploaded and keys confirmed, appended
    /// </summary>
    public class PlatformData
    {
        /// <summary>
        /// Writes Chinese text as it is, so answers and kept files stay readable.
        /// </summary>
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public PlatformData(string root)
        {
            Root = root;
        }

        /// <summary>
        /// The data folder.
        /// </summary>
        public string Root { get; private set; }

        /// <summary>
        /// The site's folder, or null when the platform has no such site.
        /// </summary>
        public string SiteFolder(string proxyNo)
        {
            if (string.IsNullOrEmpty(proxyNo) || Path.GetFileName(proxyNo) != proxyNo || proxyNo == "..")
            {
                return null;
            }
            string folder = Path.Combine(Root, proxyNo);
            return Directory.Exists(folder) ? folder : null;
        }

        /// <summary>
        /// The answer written for this route in the folder, or null when there is none.
        /// </summary>
        public JsonObject Answer(string folder, string type, string action)
        {
            return Read(Path.Combine(folder, type + "." + action + ".json")) as JsonObject;
        }

        /// <summary>
        /// All rows of the type for the site.
        /// </summary>
        public JsonArray Rows(string site, string type)
        {
            return (Read(Path.Combine(site, type + ".json")) as JsonArray) ?? new JsonArray();
        }

        /// <summary>
        /// The changed rows of the type not yet confirmed: a row drops out once one of its values
        /// is among the keys confirmed for the type.
        /// </summary>
        public JsonArray LatestRows(string site, string type)
        {
            JsonArray rows = (Read(Path.Combine(site, "latest", type + ".json")) as JsonArray) ?? new JsonArray();
            JsonArray confirmed = (Read(Path.Combine(Root, "confirmed", type + ".json")) as JsonArray) ?? new JsonArray();
            HashSet<string> keys = new HashSet<string>(confirmed.Select(k => k?.ToString()));
            JsonArray latest = new JsonArray();
            foreach (JsonNode row in rows)
            {
                if (!row.AsObject().Any(p => p.Value is JsonValue && keys.Contains(p.Value.ToString())))
                {
                    latest.Add(row.DeepClone());
                }
            }
            return latest;
        }

        /// <summary>
        /// Appends the posted items to &lt;root&gt;/&lt;kind&gt;/&lt;Type&gt;.json.
        /// </summary>
        public void Keep(string kind, string type, JsonArray items)
        {
            string file = Path.Combine(Root, kind, type + ".json");
            JsonArray kept = (Read(file) as JsonArray) ?? new JsonArray();
            foreach (JsonNode item in items)
            {
                kept.Add(item?.DeepClone());
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, kept.ToJsonString(JsonOptions));
        }

        private static JsonNode Read(string file)
        {
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
        }
    }
}
