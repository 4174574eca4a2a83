// Replacement for the promo portal behind PromoService: serves the game list and blank images from its site/ folder on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace PromoPortal
{
    public static class Portal
    {
        // Usage: PromoPortal PORT. Serves until the process ends.
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("promo portal on http://127.0.0.1:" + args[0] + "/");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        // "/?lang=L&game=G" answers site/games.json without the asking game G; any other path is the file under site/.
        public static HttpListener Start(int port)
        {
            var site = Path.Combine(AppContext.BaseDirectory, "site");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Each request re-arms BeginGetContext before it is answered.
            listener.BeginGetContext(OnRequest, (listener, site));
            return listener;
        }

        static void OnRequest(IAsyncResult result)
        {
            var (listener, site) = ((HttpListener, string))result.AsyncState;
            if (!listener.IsListening)
            {
                return;
            }
            var context = listener.EndGetContext(result);
            listener.BeginGetContext(OnRequest, result.AsyncState);
            var path = Path.Combine(site, context.Request.Url.AbsolutePath.TrimStart('/'));
            byte[] body;
            if (context.Request.Url.AbsolutePath == "/")
            {
                var games = JsonNode.Parse(File.ReadAllText(Path.Combine(site, "games.json"))).AsArray();
                var game = context.Request.QueryString["game"];
                // Entries named as the game parameter are dropped; without one, all are kept.
                body = System.Text.Encoding.UTF8.GetBytes(new JsonArray(games.Where(g => (string)g["name"] != game).Select(g => g.DeepClone()).ToArray()).ToJsonString());
            }
            else if (File.Exists(path))
            {
                body = File.ReadAllBytes(path);
            }
            else
            {
                context.Response.StatusCode = 404;
                body = new byte[0];
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
