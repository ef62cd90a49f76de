using System;
using System.IO;
using GameServer;

namespace Game.Tests
{
    /// <summary>A test with the game server stand-in running in-process on a free port; the game reaches it through http_proxy.</summary>
    public abstract class ServerTest : GameTest
    {
        protected readonly GameServerHost server;

        protected ServerTest()
        {
            server = GameServerHost.Start(0, Path.Combine(dataDir, "server"));
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
            server.Dispose();
            base.Dispose();
        }
    }
}
