// What the game server stand-in keeps: the accounts and the devices they were used on (in accounts.json in its
// folder, so a restarted server still knows the ids the game has stored), the logs sent to it. Other areas add their
// own part of the state in their own file (the class is partial). Every access holds `sync`.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public class Account
    {
        public string userId;
        public string pwd = "";
        public string nickName;
    }

    public partial class ServerState
    {
        public readonly object sync = new object();

        /// <summary>The folder for what must outlive the server (uploads).</summary>
        public readonly string folder;

        public readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();

        /// <summary>The ids registered or signed in on each device (uid), in that order.</summary>
        public readonly Dictionary<string, List<string>> deviceAccounts = new Dictionary<string, List<string>>();

        /// <summary>The time of each account's last cloud upload, as getUploadRecord hands it out.</summary>
        public readonly Dictionary<string, string> uploadTimes = new Dictionary<string, string>();

        public readonly List<Dictionary<string, string>> exceptionLogs = new List<Dictionary<string, string>>();
        public readonly List<Dictionary<string, string>> actionLogs = new List<Dictionary<string, string>>();

        int nextId = 100001;

        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        public ServerState(string folder)
        {
            this.folder = folder;
            string file = Path.Combine(folder, "accounts.json");
            if (!File.Exists(file)) return;
            Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(file), fields);
            foreach (Account account in saved.accounts) accounts[account.userId] = account;
            foreach (KeyValuePair<string, List<string>> device in saved.devices) deviceAccounts[device.Key] = device.Value;
            nextId = saved.nextId;
        }

        class Saved
        {
            public List<Account> accounts = new List<Account>();
            public Dictionary<string, List<string>> devices = new Dictionary<string, List<string>>();
            public int nextId;
        }

        /// <summary>Writes the accounts and the devices' lists to the folder.</summary>
        public void SaveAccounts()
        {
            Saved saved = new Saved();
            saved.accounts.AddRange(accounts.Values);
            foreach (KeyValuePair<string, List<string>> device in deviceAccounts) saved.devices[device.Key] = device.Value;
            saved.nextId = nextId;
            File.WriteAllText(Path.Combine(folder, "accounts.json"), JsonSerializer.Serialize(saved, fields));
        }

        public Account NewAccount()
        {
            Account account = new Account();
            account.userId = (nextId++).ToString();
            accounts[account.userId] = account;
            return account;
        }

        public Account Find(string userId)
        {
            Account account;
            return userId != null && accounts.TryGetValue(userId, out account) ? account : null;
        }

        /// <summary>Binds the account to the device, so the device's account list names it.</summary>
        public void Bind(string uid, string userId)
        {
            List<string> ids;
            if (!deviceAccounts.TryGetValue(uid ?? "", out ids))
            {
                ids = new List<string>();
                deviceAccounts[uid ?? ""] = ids;
            }
            if (!ids.Contains(userId)) ids.Add(userId);
        }
    }
}
