// What the game server stand-in keeps: the accounts and the devices they were used on, the logs sent to it. Other
// areas add their own part of the state in their own file (the class is partial). Every access holds `sync`.
using System.Collections.Generic;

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

        public ServerState(string folder)
        {
            this.folder = folder;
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
