// Stand-in for the VirusTotal .NET client, which no package registry serves: see README.md.
using System;
using Newtonsoft.Json;

namespace VirusTotalNET.Objects
{
    /// <summary>
    /// A file or URL report: file/report and url/report.
    /// </summary>
    public class Report : IResponseCode
    {
        [JsonProperty("response_code")]
        public Int32 ResponseCode { get; set; }

        [JsonProperty("verbose_msg")]
        public String VerboseMsg { get; set; }

        [JsonProperty("positives")]
        public int Positives { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("permalink")]
        public string Permalink { get; set; }
    }
}
