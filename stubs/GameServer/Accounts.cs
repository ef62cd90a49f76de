// Game server stand-in, accounts: register a device account, sign in, the device's account list, the password
// (set and changed, Base64 in a POST form as the game sends it) and the chat nickname.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class Accounts
    {
        // The codes the game's callers tell apart: 1 done; for a password change -1 a wrong password and 10001 no
        // such account; for a sign-in 10002 a wrong id or password.
        const int Done = 1;
        const int Wrong = -1;
        const int NoAccount = 10001;
        const int WrongLogin = 10002;

        public static void Map(WebApplication app, ServerState state)
        {
            string user = GameServerHost.Root + "/user/";

            app.MapGet(user + "addUserInfo.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Account account = state.NewAccount();
                    state.Bind(GameServerHost.Param(request, "uid"), account.userId);
                    state.SaveAccounts();
                    return Results.Json(new { result = Done, userId = account.userId });
                }
            });

            app.MapPost(user + "login.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Account account = state.Find(GameServerHost.Param(request, "userId"));
                    if (account == null || Decode(GameServerHost.Param(request, "pwd")) != account.pwd)
                        return Results.Json(new { result = WrongLogin });
                    state.Bind(GameServerHost.Param(request, "uid"), account.userId);
                    state.SaveAccounts();
                    return Results.Json(new { result = Done });
                }
            });

            app.MapGet(user + "getAccounts.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    List<string> ids;
                    if (!state.deviceAccounts.TryGetValue(GameServerHost.Param(request, "uid") ?? "", out ids) || ids.Count == 0)
                        return Results.Json(new { result = 0, list = new string[0] });
                    return Results.Json(new { result = Done, list = ids.ToArray() });
                }
            });

            app.MapGet(user + "checkHasPwd.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Account account = state.Find(GameServerHost.Param(request, "userId"));
                    if (account == null) return Results.Json(new { result = Wrong });
                    return Results.Json(new { result = account.pwd.Length > 0 ? 1 : 0 });
                }
            });

            // The old password must match (empty while the account has none); newPwd becomes the password.
            app.MapPost(user + "setPwd.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Account account = state.Find(GameServerHost.Param(request, "userId"));
                    if (account == null) return Results.Json(new { result = NoAccount });
                    string newPwd = Decode(GameServerHost.Param(request, "newPwd"));
                    if (Decode(GameServerHost.Param(request, "pwd")) != account.pwd || string.IsNullOrEmpty(newPwd))
                        return Results.Json(new { result = Wrong });
                    account.pwd = newPwd;
                    state.SaveAccounts();
                    return Results.Json(new { result = Done });
                }
            });

            // A nickname is the account's unless another account holds it already.
            app.MapGet(user + "addNickyName.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Account account = state.Find(GameServerHost.Param(request, "userId"));
                    string nickName = GameServerHost.Param(request, "nickName");
                    if (account == null) return Results.Json(new { result = NoAccount });
                    if (string.IsNullOrEmpty(nickName)) return Results.Json(new { result = 0 });
                    foreach (Account other in state.accounts.Values)
                    {
                        if (other != account && other.nickName == nickName) return Results.Json(new { result = 0 });
                    }
                    account.nickName = nickName;
                    state.SaveAccounts();
                    return Results.Json(new { result = Done });
                }
            });

            app.MapGet(user + "getUploadRecord.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string time;
                    if (!state.uploadTimes.TryGetValue(GameServerHost.Param(request, "userId") ?? "", out time))
                        return Results.Json(new { result = 0 });
                    return Results.Json(new { result = Done, time = time });
                }
            });
        }

        /// <summary>A Base64 password as sent in a query (where a '+' arrives as a space); null when absent or not Base64.</summary>
        public static string Decode(string base64)
        {
            if (base64 == null) return null;
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64.Replace(' ', '+')));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
