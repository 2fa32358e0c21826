/*
 * Fetches version JSON from the given URL and returns its android integer array. The result is
 * cached in static fields shared by every instance, whatever its URL, and reused for 60 minutes. A
 * non-OK status or any exception is logged and yields null. Failed fetches leave the previous
 * cache and fetch time untouched.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Util;
using Newtonsoft.Json;

namespace MyDrugs
{
    public class CurrentVersionCheckService : ICurrentVersionCheckService
    {
        private readonly string ApiUrl;

        /// <summary>
        /// Null until the first successful fetch, so the first call always goes to the network.
        /// </summary>
        private static int[] versionCache = null;
        private static DateTime fetchTime;
        private const int CACHE_TIMEOUT_MINUTES = 60;

        public CurrentVersionCheckService(string apiUrl)
        {
            this.ApiUrl = apiUrl;
        }

        public async Task<int[]> GetCurrentVersion()
        {
            // Inclusive expiry: a value fetched at 10:00 is still served at exactly 11:00 and
            // refetched after that.
            if (versionCache != null && fetchTime.AddMinutes(CACHE_TIMEOUT_MINUTES) >= DateTime.Now)
            {
                return versionCache;
            }
            else
            {
                using HttpClient client = new HttpClient();
                try 
                {
                    using var response = await client.GetAsync(ApiUrl);
                    if (response.StatusCode == HttpStatusCode.OK) 
                    {
                        using (Stream stream = await response.Content.ReadAsStreamAsync())
                        using (StreamReader reader = new StreamReader(stream)) 
                        {
                            var text = reader.ReadToEnd();
                            // Of the three platform arrays in the JSON, only android is kept.
                            versionCache = JsonConvert.DeserializeObject<VersionInfo>(text).android;
                            fetchTime = DateTime.Now;
                            return versionCache;
                        }
                    } 
                    else 
                    {
                       Log.Error("CurrentVersionCheckService", "Server responded with statuscode " + response.StatusCode + " during version check");
                       return null;
                    }
                } 
                catch (WebException e) 
                {
                    // The cast and ?. turn a missing response into an empty status in the log
                    // text.
                    Log.Error("CurrentVersionCheckService", "Server responded with statuscode " + ((HttpWebResponse)e.Response)?.StatusCode + " during version check");
                    return null;
                }
                catch (Exception e) 
                {
                    Log.Error("CurrentVersionCheckService", "Exception during version check: " + e.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Field names must match the JSON keys exactly for Json.NET to fill them.
        /// </summary>
        private struct VersionInfo 
        {
            public int[] ios;
            public int[] android;
            public int[] wp;
        }
    }
}
