// Stand-in for the VirusTotal .NET client, which no package registry serves: see README.md.
// It speaks the public API v2 over HTTP, with only the members that this program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using VirusTotalNET.Objects;

namespace VirusTotalNET
{
    public class VirusTotal
    {
        static readonly HttpClient client = new HttpClient();

        private string apiKey;

        public VirusTotal(string apiKey)
        {
            this.apiKey = apiKey;
            UseTLS = true;
        }

        public bool UseTLS { get; set; }

        /// <summary>
        /// VT_API_URL, when set, replaces the service's address.
        /// </summary>
        string BaseUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("VT_API_URL");
                if (String.IsNullOrEmpty(url))
                    url = (UseTLS ? "https" : "http") + "://www.virustotal.com/vtapi/v2/";
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public List<Report> GetFileReport(string resource)
        {
            return ReadList<Report>(Post("file/report", Form("resource", resource)));
        }

        public List<Report> GetUrlReport(string url)
        {
            return ReadList<Report>(Post("url/report", Form("resource", url)));
        }

        public ScanResult ScanFile(string path)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            content.Add(new StringContent(apiKey), "apikey");
            content.Add(new ByteArrayContent(File.ReadAllBytes(path)), "file", Path.GetFileName(path));
            return JsonConvert.DeserializeObject<ScanResult>(Post("file/scan", content));
        }

        public List<ScanResult> ScanUrl(string url)
        {
            return ReadList<ScanResult>(Post("url/scan", Form("url", url)));
        }

        public ScanResult CreateComment(string resource, string comment)
        {
            return JsonConvert.DeserializeObject<ScanResult>(
                Post("comments/put", Form("resource", resource, "comment", comment)));
        }

        /// <summary>
        /// The API key and the given name, value pairs as a form.
        /// </summary>
        HttpContent Form(params string[] fields)
        {
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("apikey", apiKey));
            for (int i = 0; i + 1 < fields.Length; i += 2)
                values.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return new FormUrlEncodedContent(values);
        }

        string Post(string method, HttpContent content)
        {
            using (HttpResponseMessage response = client.PostAsync(BaseUrl + method, content).Result)
            {
                // The API answers 204 with no body once a key passes its request rate.
                if (response.StatusCode == HttpStatusCode.NoContent)
                    throw new Exception("Request rate limit exceeded (HTTP 204): wait before sending more requests.");
                if (!response.IsSuccessStatusCode)
                    throw new Exception("VirusTotal answered HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase + ".");
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// A single resource is answered with one object; the list holds it.
        /// </summary>
        static List<T> ReadList<T>(string json)
        {
            return new List<T> { JsonConvert.DeserializeObject<T>(json) };
        }
    }
}
