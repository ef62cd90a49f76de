// Game server stand-in, logs: the exceptions the game reports and the action log sent on save and exit. Each is
// kept with all the fields it came with.
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace GameServer
{
    public static class Logs
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapPost(GameServerHost.Root + "/exception/insertExceptionLog.html", delegate(HttpRequest request)
            {
                return Keep(request, state, state.exceptionLogs);
            });
            app.MapPost(GameServerHost.Root + "/user/addActionLog.html", delegate(HttpRequest request)
            {
                return Keep(request, state, state.actionLogs);
            });
        }

        static IResult Keep(HttpRequest request, ServerState state, List<Dictionary<string, string>> log)
        {
            Dictionary<string, string> entry = new Dictionary<string, string>();
            foreach (KeyValuePair<string, StringValues> field in request.Query) entry[field.Key] = field.Value.ToString();
            if (request.HasFormContentType)
            {
                foreach (KeyValuePair<string, StringValues> field in request.Form) entry[field.Key] = field.Value.ToString();
            }
            lock (state.sync) log.Add(entry);
            return Results.Json(new { result = 1 });
        }
    }
}
