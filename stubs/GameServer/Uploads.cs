// Game server stand-in, cloud saves: the whole save uploaded at once and its download path, one world (zipped) or one
// character (.chr) uploaded to one of five slots and downloaded from it, the slot lists. Each upload is kept as sent
// under uploads/<userId>/ in the server's folder (the slot's name beside it) and handed back byte for byte.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class Uploads
    {
        const int Done = 1;
        const int Refused = 0;
        const string TimeFormat = "yyyy/MM/dd HH:mm:ss";

        public static void Map(WebApplication app, ServerState state)
        {
            string user = GameServerHost.Root + "/user/";
            string files = GameServerHost.Root + "/files/";
            // A restarted server still knows when each account last uploaded everything.
            string root = Path.Combine(state.folder, "uploads");
            if (Directory.Exists(root))
            {
                lock (state.sync)
                {
                    foreach (string dir in Directory.GetDirectories(root))
                    {
                        string all = Path.Combine(dir, "all.zip");
                        if (File.Exists(all)) state.uploadTimes[Path.GetFileName(dir)] = File.GetLastWriteTime(all).ToString(TimeFormat, CultureInfo.InvariantCulture);
                    }
                }
            }

            app.MapPost(user + "uploadAll.html", delegate(HttpRequest request)
            {
                string userId = GameServerHost.Param(request, "userId");
                byte[] body = Body(request);
                lock (state.sync)
                {
                    if (!Accepts(state, request, body)) return Results.Json(new { result = Refused });
                    File.WriteAllBytes(Path.Combine(Folder(state, userId), "all.zip"), body);
                    state.uploadTimes[userId] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
                    return Results.Json(new { result = Done });
                }
            });
            app.MapGet(user + "downloadAllPath.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    return Offer(state, request, "object", "all.zip");
                }
            });

            MapSlots(app, state, user, "uploadProfile.html", "downloadProfile.html", "getWorldList.html", "world", ".zip", "serverWorld", "worldName");
            MapSlots(app, state, user, "uploadCharacter.html", "downloadCharacter.html", "getCharacterList.html", "character", ".chr", "serverCharacter", "characterName");

            app.MapGet(files + "{userId}/{name}", delegate(HttpRequest request, string userId, string name)
            {
                lock (state.sync)
                {
                    string file = SavedFile(state, userId, name);
                    if (file == null) return Results.NotFound();
                    return Results.Bytes(File.ReadAllBytes(file), "application/octet-stream");
                }
            });
        }

        /// <summary>Upload to a slot (1..5), its download path, and the list of the filled slots with their names.</summary>
        static void MapSlots(WebApplication app, ServerState state, string user, string upload, string download, string list, string kind, string extension, string listField, string nameField)
        {
            app.MapPost(user + upload, delegate(HttpRequest request)
            {
                string userId = GameServerHost.Param(request, "userId");
                int index = Index(request);
                string name = Accounts.Decode(GameServerHost.Param(request, "name"));
                byte[] body = Body(request);
                lock (state.sync)
                {
                    if (index == 0 || string.IsNullOrEmpty(name) || !Accepts(state, request, body)) return Results.Json(new { result = Refused });
                    string folder = Folder(state, userId);
                    File.WriteAllBytes(Path.Combine(folder, kind + index + extension), body);
                    File.WriteAllText(Path.Combine(folder, kind + index + ".name"), name);
                    return Results.Json(new { result = Done });
                }
            });
            app.MapGet(user + download, delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    int index = Index(request);
                    if (index == 0) return Results.Json(new { result = Refused });
                    return Offer(state, request, "profile", kind + index + extension);
                }
            });
            app.MapGet(user + list, delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId");
                    if (state.Find(userId) == null) return Results.Json(new { result = Refused });
                    List<Dictionary<string, object>> slots = new List<Dictionary<string, object>>();
                    for (int i = 1; i <= 5; i++)
                    {
                        string file = SavedFile(state, userId, kind + i + ".name");
                        if (file == null) continue;
                        Dictionary<string, object> slot = new Dictionary<string, object>();
                        slot["index"] = i;
                        slot[nameField] = File.ReadAllText(file);
                        slots.Add(slot);
                    }
                    Dictionary<string, object> answer = new Dictionary<string, object>();
                    answer["result"] = Done;
                    answer[listField] = slots;
                    return Results.Json(answer);
                }
            });
        }

        /// <summary>An upload is taken from a known account whose body matches the md5 sent with it.</summary>
        static bool Accepts(ServerState state, HttpRequest request, byte[] body)
        {
            return state.Find(GameServerHost.Param(request, "userId")) != null && body.Length > 0
                && Md5(body) == GameServerHost.Param(request, "md5");
        }

        /// <summary>The md5 and the address of a kept file, under the field the game reads; result 0 when there is none.</summary>
        static IResult Offer(ServerState state, HttpRequest request, string field, string name)
        {
            string userId = GameServerHost.Param(request, "userId");
            string file = SavedFile(state, userId, name);
            if (file == null) return Results.Json(new { result = Refused });
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["result"] = Done;
            answer[field] = new { md5 = Md5(File.ReadAllBytes(file)), downloadURl = "http://" + request.Host + GameServerHost.Root + "/files/" + userId + "/" + name };
            return Results.Json(answer);
        }

        /// <summary>A file kept for a known account; names are only those the handlers write, never a path.</summary>
        static string SavedFile(ServerState state, string userId, string name)
        {
            if (state.Find(userId) == null || name.IndexOfAny(new char[] { '/', '\\' }) >= 0 || name.Contains("..")) return null;
            string file = Path.Combine(state.folder, "uploads", userId, name);
            return File.Exists(file) ? file : null;
        }

        static string Folder(ServerState state, string userId)
        {
            string folder = Path.Combine(state.folder, "uploads", userId);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The slot 1..5 the game sends; 0 for anything else.</summary>
        static int Index(HttpRequest request)
        {
            int index;
            if (!int.TryParse(GameServerHost.Param(request, "index"), out index) || index < 1 || index > 5) return 0;
            return index;
        }

        static byte[] Body(HttpRequest request)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                request.Body.CopyToAsync(memory).GetAwaiter().GetResult();
                return memory.ToArray();
            }
        }

        static string Md5(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.HashData(bytes)) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
