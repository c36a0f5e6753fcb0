// Stand-in for the recitation web service, which can't be reached from here: a small HTTP server on
// 127.0.0.1 that answers the app's requests from the data file it ships (data.json), filtering for
// real by the query's LangID, ReadersID, SuraID and VideoID:
//   Livestream?LangID=  Readers?LangID=  Sura?LangID=  Videos?LangID=[&ReadersID=][&SuraID=]  Videos?VideoID=&LangID=
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace RecitationService
{
    public sealed class RecitationService : IDisposable
    {
        public const int DefaultPort = 5080;

        // Each query key and the field of a record that it matches.
        static readonly (string Key, string Field)[] Filters =
            { ("LangID", "LangID"), ("ReadersID", "ReadersID"), ("SuraID", "SuraID"), ("VideoID", "Id") };

        readonly HttpListener listener = new HttpListener();
        readonly JsonNode data;

        public RecitationService(int port)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        public static void Main(string[] args)
        {
            using (var service = new RecitationService(args.Length > 0 ? int.Parse(args[0]) : DefaultPort))
            {
                Console.WriteLine("Recitation service on " + service.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (HttpListenerException) when (!listener.IsListening)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            var answer = Find(context.Request.Url.AbsolutePath.Trim('/'), query);
            var response = context.Response;
            if (answer == null)
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
            }
            else
            {
                var body = Encoding.UTF8.GetBytes(answer.ToJsonString());
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        JsonNode Find(string resource, System.Collections.Specialized.NameValueCollection query)
        {
            JsonNode List(string collection) => new JsonArray(Records(collection, query).Select(r => r.DeepClone()).ToArray());

            switch (resource)
            {
                case "Livestream":
                    return Records("LiveStreams", query).FirstOrDefault()?.DeepClone();
                case "Readers":
                    return List("Readers");
                case "Sura":
                    return List("Suras");
                case "Videos" when query["VideoID"] != null:
                    var video = Records("Videos", query).FirstOrDefault();
                    return video == null ? null : new JsonObject
                    {
                        ["VideoInfo"] = video.DeepClone(),
                        ["VideoDescription"] = video["VideoDescription"]?.DeepClone(),
                        ["VideoUrl1"] = video["VideoUrl1"]?.DeepClone(),
                        ["VideoUrl2"] = video["VideoUrl2"]?.DeepClone(),
                        ["VideoUrl3"] = video["VideoUrl3"]?.DeepClone(),
                    };
                case "Videos":
                    return List("Videos");
                default:
                    return null;
            }
        }

        /// <summary>
        /// The records of a collection that match every filter the query gives.
        /// </summary>
        JsonNode[] Records(string collection, System.Collections.Specialized.NameValueCollection query)
        {
            return data[collection].AsArray()
                .Where(record => Filters.All(f => query[f.Key] == null || record[f.Field]?.ToString() == query[f.Key]))
                .ToArray();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
