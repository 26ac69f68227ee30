/*
 * One class serves for both the JSON-RPC request and its answer. A request fills jsonrpc, method
 * and params, and an answer carries result or error.
 */
using Newtonsoft.Json;

namespace Odoo.Data
{
    /// <summary>
    /// A JSON-RPC request or answer of Odoo.
    /// </summary>
    public class OdooRoot
    {
        public int id { get; set; }
        public string jsonrpc { get; set; }
        public string method { get; set; }
        /// <summary>
        /// params is a C# keyword, so the property is named _params and JsonProperty restores the
        /// JSON name.
        /// </summary>
        [JsonProperty("params")]
        public OdooParams _params { get; set; }
        public Error error { get; set; }
        public object result { get; set; }
        /// <summary>
        /// JsonIgnore keeps DebugInformation out of the JSON in both directions.
        /// </summary>
        [JsonIgnore]
        public string DebugInformation { get; set; }
    }

    public class OdooParams
    {
        public string service { get; set; }
        public string method { get; set; }
        public object[] args { get; set; }
    }

    public class Error
    {
        public string message { get; set; }
        public int code { get; set; }
        public ErrorData data { get; set; }
    }

    public class ErrorData
    {
        public string message { get; set; }
    }
}
