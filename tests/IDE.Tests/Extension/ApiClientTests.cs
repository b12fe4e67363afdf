/*
 * Tests that ApiClient's GET and POST calls send the token in a Bearer Authorization header, and
 * that they return the response body on success or null on a 401, using a local HTTP server.
 * FakeApi takes a free loopback port by briefly binding a TcpListener, then starts an HttpListener
 * on that port and serves requests on a background task. It records each request in arrival order
 * as "METHOD path | Authorization | body" and answers with the status and body its callback
 * returns. Disposing cancels a 20-second timeout whose callback closes the listener, and closing
 * the listener ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ide.Server;
using Xunit;

namespace IDE.Tests.Extension
{
    [Collection("Extension")]
    public class ApiClientTests
    {
        [Fact]
        public async Task GetAndPostSendTheBearerTokenAndReturnTheBodyOrNull()
        {
            // Only the exact header "Bearer t1" is accepted; any other header gets 401 with an
            // empty body, so the "expired" call below must come back as null.
            using (var api = new FakeApi(request => request.Headers["Authorization"] == "Bearer t1"
                ? Tuple.Create(200, "{\"echo\":\"" + request.HttpMethod + "\"}")
                : Tuple.Create(401, "")))
            {
                Assert.Equal("{\"echo\":\"GET\"}", await ApiClient.MakeGetCallAsync(api.Url + "a", "t1"));
                var payload = new StringContent("{\"q\":1}", Encoding.UTF8, "application/json");
                Assert.Equal("{\"echo\":\"POST\"}", await ApiClient.MakePostCallAsync(api.Url + "b", payload, "t1", "Bearer"));
                // an expired token: 401
                Assert.Null(await ApiClient.MakeGetCallAsync(api.Url + "c", "expired"));

                // GET calls get the "Bearer " prefix although only the token is passed, and their
                // empty bodies leave the trailing "| ". The POST payload arrives unchanged.
                Assert.Equal(new[] { "GET /a | Bearer t1 | ", "POST /b | Bearer t1 | {\"q\":1}", "GET /c | Bearer expired | " }, api.Requests);
            }
        }
    }

    /// <summary>
    /// The API server: an HttpListener on http://127.0.0.1:&lt;free port&gt;/ answering each request with answer(request)
    /// (status, body); it stops when disposed, at the latest after 20 seconds.
    /// </summary>
    public sealed class FakeApi : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly CancellationTokenSource _timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));

        // "METHOD path?query | Authorization | body" of each request
        public List<string> Requests { get; } = new List<string>();
        public string Url { get; }

        public FakeApi(Func<HttpListenerRequest, Tuple<int, string>> answer)
        {
            // Port 0 lets the OS choose a free loopback port, which is read from LocalEndpoint and
            // released so the HttpListener can bind it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // Closing the listener makes a pending GetContextAsync throw, and the loop catches
            // that and returns, so the task also ends when a test never disposes.
            _timeout.Token.Register(() => _listener.Close());
            _ = Task.Run(async () =>
            {
                // Each request is read, recorded and answered before the next GetContextAsync, so
                // requests are served one at a time and Requests keeps their order.
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                    Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " | " + context.Request.Headers["Authorization"] + " | " + body);
                    var reply = answer(context.Request);
                    var buffer = Encoding.UTF8.GetBytes(reply.Item2);
                    context.Response.StatusCode = reply.Item1;
                    // The length is the UTF-8 byte count, not the string length, so non-ASCII
                    // bodies are sized correctly.
                    context.Response.ContentLength64 = buffer.Length;
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length);
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            // Cancelling runs the registered Close callback at once, which stops the serving loop.
            _timeout.Cancel();
        }
    }
}
