/*
 * Request and response data types for a relief call; every field, duration included, is a plain
 * string.
 */
using Common.Entities;
using Common.Entities.Query;

namespace Framework.Common.Model
{
    public class ReliefModel
    {
        public string plateNo { get; set; }
        public string merchId { get; set; }
        public string duration { get; set; }
        public string sign { get; set; }
    }

    public class ReliefModelRes
    {
        public string code { get; set; }
        public string msg { get; set; }
        public string data { get; set; }
    }
}
