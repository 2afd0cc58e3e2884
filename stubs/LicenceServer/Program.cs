// Stand-in for the licence server: a small HTTP server on this machine that answers every request
// the licence client sends (check-out, check-in, licence table, administration calls) with a refusal.
// It grants nothing: no setting, date or request changes its answer.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenceServer
{
    public static class Program
    {
        /// <summary>The answer to every request: a status in the client's "NNN|text" form.</summary>
        public const string Refusal = "603|Keine Lizenz: dieser Lizenzserver vergibt keine Lizenzen.";

        /// <summary>Starts the server on the prefix given (default http://localhost:5080/) and runs until it is ended.</summary>
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://localhost:5080/";
            Start(prefix);
            Console.WriteLine("Licence server stand-in (refuses every request) on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        Answer(listener.GetContext());
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            // The request's body is read to its end, so the connection is left fit for the client's next request.
            context.Request.InputStream.CopyTo(System.IO.Stream.Null);
            // A delete is judged by its status alone, so it gets a refusing status too.
            context.Response.StatusCode = context.Request.HttpMethod == "DELETE" ? 403 : 200;
            context.Response.ContentType = "text/plain; charset=utf-8";
            var body = Encoding.UTF8.GetBytes(Refusal);
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
