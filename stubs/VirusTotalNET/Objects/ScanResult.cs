// Stand-in for the VirusTotal .NET client, which no package registry serves: see README.md.
using System;
using Newtonsoft.Json;

namespace VirusTotalNET.Objects
{
    /// <summary>
    /// The answer to file/scan, url/scan and comments/put.
    /// </summary>
    public class ScanResult : IResponseCode
    {
        [JsonProperty("response_code")]
        public Int32 ResponseCode { get; set; }

        [JsonProperty("verbose_msg")]
        public String VerboseMsg { get; set; }

        [JsonProperty("permalink")]
        public string Permalink { get; set; }
    }
}
