/*
 * Wraps the app's REST calls to the server at Constants.APIURL and turns JSON replies into model
 * objects. Each public request builds a query string with its language and filter IDs and passes
 * it to one of the private helpers. Those helpers create a fresh HttpClient per call in the shared
 * static field, send the request and deserialize or convert the body. Failures are reported to App
 * Center Crashes and the console rather than thrown, so callers get default values or an empty
 * string. A fixed language list is also kept here, apart from the network code.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Evvanix.Mobile.Enums;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;

namespace Evvanix.Mobile.Services
{
    public class WebAPIService : IDisposable
    {
        #region General Functions
        /// <summary>
        /// Shared by all instances; each helper assigns a new client here and disposes it when its
        /// using block ends.
        /// </summary>
        static HttpClient client;

        /// <summary>
        /// Gets the generic asynchronous.
        /// </summary>
        /// <returns>Get Records</returns>
        private async Task<T> GetGenericAsync<T>(string query)
        {
            // Stays default(T) (null for the model and list types used here) when the status is
            // not 200 or any step throws.
            T ret = default(T);

            try
            {
                using (client = new HttpClient())
                {
                    // Replies above 1,280,000 bytes raise an exception, which the catch turns into
                    // the default return.
                    client.MaxResponseContentBufferSize = 1280000;
                    client.Timeout = TimeSpan.FromSeconds(10);
                    // Any {0} placeholder left in the joined base URL and query is replaced by an
                    // empty string.
                    Uri uri = new Uri(string.Format(Constants.APIURL + query, string.Empty));
                    HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        string content = response.Content.ReadAsStringAsync().Result;
                        ret = JsonConvert.DeserializeObject<T>(content);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers must treat a null or default result
                // as a failed request.
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message + " --- " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Posts the generic asynchronous.
        /// </summary>
        private async Task<string> PostGenericAsync(object obj, string query, string Method = "POST")
        {
            // Returned unchanged as an empty string when the request throws.
            string jsonResult = string.Empty;

            try
            {
                using (client = new HttpClient())
                {
                    // Smaller buffer than GetGenericAsync: bodies over 256,000 bytes fail and
                    // yield the empty string.
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("Accept", "application/json");
                    Uri uri = new Uri(string.Format(Constants.APIURL + query, string.Empty));

                    var json = JsonConvert.SerializeObject(obj);
                    Console.WriteLine(json);
                    var content = new StringContent(json);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    HttpResponseMessage response = null;

                    // The match is case-sensitive; any other value leaves response null, so
                    // reading its content throws and the catch returns the empty string.
                    switch (Method)
                    {
                        case "POST":
                            response = await client.PostAsync(uri, content).ConfigureAwait(false);
                            break;
                        case "PUT":
                            response = await client.PutAsync(uri, content).ConfigureAwait(false);
                            break;
                        case "DELETE":
                            // DELETE sends no body, so the serialized content is built but not
                            // used on this path.
                            response = await client.DeleteAsync(uri).ConfigureAwait(false);
                            break;
                    }

                    // The body is returned whatever the status code, so error replies reach the
                    // caller as text.
                    jsonResult = response.Content.ReadAsStringAsync().Result;
                    Console.WriteLine(jsonResult);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message + " --- " + ex.StackTrace);
            }

            return jsonResult;
        }
        /// <summary>
        /// Like GetGenericAsync but turns the raw body into a simple type instead of parsing JSON.
        /// </summary>
        private async Task<T> GetGenericValueAsync<T>(string query)
        {
            T ret = default(T);

            try
            {
                using (client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(10);
                    Uri uri = new Uri(string.Format(Constants.APIURL + query, string.Empty));
                    HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        string result = response.Content.ReadAsStringAsync().Result;
                        // For example a body of 42 with T as int gives 42; a JSON-quoted body such
                        // as "42" throws a FormatException and yields default.
                        ret = (T)Convert.ChangeType(result, typeof(T));
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message + " --- " + ex.StackTrace);
            }
            return ret;
        }
        #endregion

        #region API Requests

        /// <summary>
        /// Get Live Stream
        /// </summary>
        /// <returns>LiveStreamModel</returns>
        internal async Task<LiveStreamModel> GetLiveStream(int getCurrentLanguage)
        {
            // The language number goes into the LangID query parameter, giving for example
            // Livestream?LangID=2.
            return await GetGenericAsync<LiveStreamModel>(string.Format("Livestream?LangID={0}", getCurrentLanguage)).ConfigureAwait(false);
        }
        internal async Task<List<ReaderModel>> GetAllReaders(int LangId)
        {
            // Requests the same Readers?LangID URL as GetTopReaders, so both return the same data.
            return await GetGenericAsync<List<ReaderModel>>(string.Format("Readers?LangID={0}", LangId)).ConfigureAwait(false);
        }

        internal async Task<List<VideoModel>> GetTopVideos(int LangId)
        {
            return await GetGenericAsync<List<VideoModel>>(string.Format("Videos?LangID={0}", LangId)).ConfigureAwait(false);
        }
        internal async Task<VideoDetail> GetVideoDetail(int LangId, long videoId)
        {
            // The video ID comes before the language in the query, for example
            // Videos?VideoID=10&LangID=1.
            return await GetGenericAsync<VideoDetail>(string.Format("Videos?VideoID={0}&LangID={1}", videoId, LangId)).ConfigureAwait(false);
        }
        /// <summary>
        /// Gets the sourah list asynchronous.
        /// </summary>
        /// <returns>List of SourahModel</returns>
        internal async Task<List<SourahModel>> GetSourahList(int LangId)
        {
            return await GetGenericAsync<List<SourahModel>>(string.Format("Sura?LangID={0}", LangId)).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the videos filtered by reader and sourah asynchronous.
        /// </summary>
        /// <returns>List of VideoModel</returns>
        internal async Task<List<VideoModel>> GetFilteredVideos(int LangId, long? ReaderId,int? SourahId)
        {
            // Filters are added only when they have a value: LangId 2, ReaderId 5 and no sourah
            // give Videos?LangID=2&ReadersID=5.
            string url = string.Format("Videos?LangID={0}",LangId) + (ReaderId.HasValue ? string.Format("&ReadersID={0}",ReaderId) : "") + (SourahId.HasValue ? string.Format("&SuraID={0}", SourahId) : "");
            return await GetGenericAsync<List<VideoModel>>(url).ConfigureAwait(false);
        }
        /// <summary>
        /// Gets the top readers asynchronous.
        /// </summary>
        /// <returns>List of ReaderModel</returns>
        internal async Task<List<ReaderModel>> GetTopReaders(int LangId)
        {
            return await GetGenericAsync<List<ReaderModel>>(string.Format("Readers?LangID={0}", LangId)).ConfigureAwait(false);
        }
        #endregion

        #region Static Lists
        /// <summary>
        /// Builds a new list on each call, so callers may change it freely; nothing here is fetched
        /// from the server.
        /// </summary>
        internal List<LanguageModel> GetLanguages()
        {
            // Ids run from 1 to 9 in this order, and each Code is the matching Language value's
            // description from GetDescription.
            return new List<LanguageModel>() {
                new LanguageModel() { Id = 1, Name = "العربية", Code = Enums.Enums.Language.Arabic.GetDescription() ,Image = "ksa.png", LangEnum = Enums.Enums.Language.Arabic },
                new LanguageModel() { Id = 2, Name = "English", Code = Enums.Enums.Language.English.GetDescription(),Image = "uk.png", LangEnum = Enums.Enums.Language.English },
                new LanguageModel() { Id = 3, Name = "Français", Code = Enums.Enums.Language.French.GetDescription(),Image = "france.png", LangEnum = Enums.Enums.Language.French },
                new LanguageModel() { Id = 4, Name = "中國", Code = Enums.Enums.Language.Chinese.GetDescription() ,Image = "china.png", LangEnum = Enums.Enums.Language.Chinese },
                new LanguageModel() { Id = 5, Name = "भारतीय", Code = Enums.Enums.Language.Indian.GetDescription(),Image = "india.png", LangEnum = Enums.Enums.Language.Indian },
                new LanguageModel() { Id = 6, Name = "Pусский", Code = Enums.Enums.Language.Russian.GetDescription() ,Image = "russia.png", LangEnum = Enums.Enums.Language.Russian },
                new LanguageModel() { Id = 7, Name = "Türkçe", Code = Enums.Enums.Language.Turkish.GetDescription(),Image = "turkey.png", LangEnum = Enums.Enums.Language.Turkish},
                new LanguageModel() { Id = 8, Name = "Español", Code = Enums.Enums.Language.Spain.GetDescription() ,Image = "spain.png", LangEnum = Enums.Enums.Language.Spain },
                new LanguageModel() { Id = 9, Name = "Deutsch", Code = Enums.Enums.Language.deutsch.GetDescription(),Image = "germany.png", LangEnum = Enums.Enums.Language.deutsch },
            };
        }
        #endregion

        
        /// <summary>
        /// Releases nothing; each request already disposes its own HttpClient through its using
        /// block.
        /// </summary>
        public void Dispose()
        {}
    }
}
