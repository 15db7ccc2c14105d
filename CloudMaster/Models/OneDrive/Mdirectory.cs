/*
 * Json.NET shape of a Microsoft Graph folder listing: value holds the items, and file is null for
 * folders, which carry no file facet.
 */
using Newtonsoft.Json;

namespace CloudMaster.Models.OneDrive
{
    public class Mdirectory
    {
        public Item[] value { get; set; }

        public class Item
        {
            public string id { get; set; }
            public string name { get; set; }
            public long size { get; set; }
            public FileFacet file { get; set; }
            /// <summary>
            /// Graph sends the item's download address under this annotation name, which is not a
            /// valid C# name.
            /// </summary>
            [JsonProperty("@microsoft.graph.downloadUrl")]
            public string downloadUrl { get; set; }
            public ItemReference parentReference { get; set; }
        }

        public class FileFacet
        {
            public string mimeType { get; set; }
        }

        public class ItemReference
        {
            public string id { get; set; }
        }
    }
}
