// Stand-in for the game's server (the host URLs.cs names): a small ASP.NET Core program on 127.0.0.1 serving the
// requests the game sends, with the parameters the callers send and the JSON fields they read. The game reaches it
// through the http_proxy setting. Each area of the server sits in its own file with one static Map(app, state).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public class GameServerHost : IDisposable
    {
        public const string PortSetting = "GAME_SERVER_PORT";
        public const string FolderSetting = "GAME_SERVER_DIR";

        /// <summary>Where the game's URLs point: "http://" + host + "/blockstory/...", the slashes collapsed.</summary>
        public const string Root = "/GameServer/blockstory";

        public readonly ServerState state;
        public readonly WebApplication app;
        public readonly int port;

        GameServerHost(WebApplication app, ServerState state)
        {
            this.app = app;
            this.state = state;
            IServer server = (IServer)app.Services.GetService(typeof(IServer));
            port = new Uri(server.Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
        }

        /// <summary>Starts the server on 127.0.0.1 (port 0 takes a free one) keeping its files in the folder.</summary>
        public static GameServerHost Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            WebApplication app = builder.Build();
            ServerState state = new ServerState(folder);
            app.Use(Normalize);
            app.UseRouting();
            MapAll(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            return new GameServerHost(app, state);
        }

        static void MapAll(WebApplication app, ServerState state)
        {
            Accounts.Map(app, state);
            Logs.Map(app, state);
            Time.Map(app, state);
            Trades.Map(app, state);
            Uploads.Map(app, state);
            Gifts.Map(app, state);
        }

        /// <summary>The game's URLs carry a double slash after the host's path; a posted form is read before the handlers.</summary>
        static async Task Normalize(HttpContext context, Func<Task> next)
        {
            string path = context.Request.Path.Value ?? "";
            while (path.Contains("//")) path = path.Replace("//", "/");
            context.Request.Path = path;
            if (context.Request.HasFormContentType) await context.Request.ReadFormAsync();
            await next();
        }

        /// <summary>A parameter from the query or, for a POST, from the form; null when not sent.</summary>
        public static string Param(HttpRequest request, string name)
        {
            if (request.Query.ContainsKey(name)) return request.Query[name].ToString();
            if (request.HasFormContentType && request.Form.ContainsKey(name)) return request.Form[name].ToString();
            return null;
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        static void Main(string[] args)
        {
            string portText = Environment.GetEnvironmentVariable(PortSetting);
            string folder = Environment.GetEnvironmentVariable(FolderSetting);
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Directory.GetCurrentDirectory(), "ServerData");
            using (GameServerHost host = Start(string.IsNullOrEmpty(portText) ? 8080 : int.Parse(portText), folder))
            {
                Console.WriteLine("Game server stand-in on http://127.0.0.1:" + host.port + ", files in " + folder);
                Console.WriteLine("Point the game at it with http_proxy=http://127.0.0.1:" + host.port);
                host.app.WaitForShutdownAsync().GetAwaiter().GetResult();
            }
        }
    }
}
