using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evvanix.Mobile.Tests
{
    /// <summary>
    /// Stands between the app and the tests' service and holds each request until the test lets it
    /// through, so answers can arrive in another order than their requests, as on a slow network.
    /// </summary>
    sealed class HeldService : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly HttpClient client = new HttpClient();
        readonly List<(string Query, SemaphoreSlim Gate)> held = new List<(string, SemaphoreSlim)>();
        readonly string target;

        public HeldService(string target)
        {
            this.target = target;
            Url = "http://127.0.0.1:" + Phone.FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                var gate = new SemaphoreSlim(0);
                var query = context.Request.Url.PathAndQuery.TrimStart('/');
                lock (held)
                    held.Add((query, gate));
                _ = Task.Run(async () =>
                {
                    await gate.WaitAsync();
                    var body = await client.GetByteArrayAsync(target + query);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
            }
        }

        /// <summary>
        /// Lets through the request that has been asked for with this query.
        /// </summary>
        public void Release(string query)
        {
            SemaphoreSlim gate = null;
            Phone.WaitUntil(() =>
            {
                lock (held)
                    gate = held.FirstOrDefault(h => h.Query == query).Gate;
                return gate != null;
            });
            gate.Release();
        }

        public void Dispose()
        {
            listener.Close();
            client.Dispose();
        }
    }
}
