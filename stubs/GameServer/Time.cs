// Game server stand-in, the server time: this machine's clock, in a form the game parses with the invariant culture.
using System;
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class Time
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet(GameServerHost.Root + "/time/getTime.html", delegate()
            {
                return Results.Json(new { result = 1, time = Clock.Now().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
            });
        }
    }
}
