/*
 * Runs the game against a GameServer.Server on the local machine. LocalServer takes a free
 * loopback port, starts the server there and sets GAME_SERVER_URL to its url; Dispose stops it and
 * puts the old value back. Tests read the server's users back from its JSON file through data.
 * NameTests walks a new player's first start (name entry, registration, first help page) and a
 * second start from the same data path that must log in without asking.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port, named by GAME_SERVER_URL until disposed; it keeps
    /// its users and scores in a file the tests read.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        readonly Server server;
        /// <summary>
        /// Each instance gets its own new data path, so no two servers share one file.
        /// </summary>
        readonly string file = Path.Combine(Run.newDataPath(), "server.json");
        readonly string old = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        /// <summary>
        /// IncludeFields makes public fields serialize too; the same options are used for the seed
        /// and for reading back, so both sides agree.
        /// </summary>
        static readonly JsonSerializerOptions opt = new JsonSerializerOptions { IncludeFields = true };

        public LocalServer(Server.Data seed = null)
        {
            // A seed is written before the Server is created on this file.
            if (seed != null) File.WriteAllText(file, JsonSerializer.Serialize(seed, opt));
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once,
            // which frees that port for the server.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            server = new Server(port, file);
            server.start();
            // The variable is set only after start, so a game started afterwards finds the server
            // running at that url.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
        }

        /// <summary>
        /// The file is read again on each access, so the value shows what the server has written so
        /// far.
        /// </summary>
        public Server.Data data => JsonSerializer.Deserialize<Server.Data>(File.ReadAllText(file), opt);

        public void Dispose()
        {
            server.stop();
            // Restoring the old value (null removes the variable) keeps later tests from reaching
            // a stopped server.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", old);
        }
    }

    /// <summary>
    /// Job 1: a new player names himself for the ranking; the server keeps the user and the name.
    /// </summary>
    public class NameTests
    {
        const string NE = "CanvasHome/NameEntry(Clone)/";

        static GameData gd => GameObject.Find("GameData").GetComponent<GameData>();

        // Run.toHome under a name of one's own, for the server to keep
        public static GameData enter(string name)
        {
            // Run.start with no path is a fresh player, so name entry shows first; after OK, the
            // first help page follows and is closed here.
            Run.start();
            Driver.frames(3);
            Driver.type(NE + "InputField", name);
            Assert.True(Driver.click(NE + "OK"));
            Driver.frames(10);
            Assert.True(Driver.click("CanvasHome/Help1(Clone)/button_end"));
            Driver.frames(5);
            return gd;
        }

        [Fact]
        public void newPlayerIsRegisteredAndLogsInAgainWithoutAsking()
        {
            using var net = new LocalServer();
            string path = Run.start();
            Driver.frames(3);
            Assert.Contains("ランキングに使う名前を入力してください", Driver.screen());
            // Spaces around the name are trimmed: both the server and the save hold "Alice".
            Driver.type(NE + "InputField", " Alice ");
            Assert.True(Driver.click(NE + "OK"));
            Driver.frames(10);

            Assert.Null(Driver.find("CanvasHome/NameEntry(Clone)"));
            Assert.NotNull(Driver.find("CanvasHome/Help1(Clone)"));
            Server.User u = Assert.Single(net.data.users);
            Assert.Equal("Alice", u.name);
            Assert.Equal(u.userid, gd.sd.userID);
            Assert.Equal("Alice", gd.sd.rankData.userName);
            Assert.Empty(Driver.errors);
            string code = u.code;
            Driver.quit();

            // Restarting from the same path must skip name entry and go straight to LEVELUP.
            Run.start(path);
            Driver.frames(10);
            Assert.Null(Driver.find("CanvasHome/NameEntry(Clone)"));
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            u = Assert.Single(net.data.users);
            // The user's code changes on this second login, and the game holds the new code in
            // passCode.
            Assert.NotEqual(code, u.code);
            Assert.Equal(u.code, gd.passCode);
            Assert.True(CGIctr.loginOK);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void withoutServerTheStartGoesOnAndTheNameIsRegisteredLater()
        {
            // No LocalServer is running during this first start.
            string path = Run.start();
            Driver.frames(3);
            // A name of only spaces is refused, and the scene stays NAME.
            Driver.type(NE + "InputField", "   ");
            Driver.click(NE + "OK");
            Driver.frames(5);
            Assert.Equal(GameMain.Scene.NAME, GameMain.scene);

            Driver.type(NE + "InputField", "Bob");
            Driver.click(NE + "OK");
            Driver.frames(10);
            // Without a server the game still goes on to the first help page, but it is not logged
            // in and has no userID.
            Assert.NotNull(Driver.find("CanvasHome/Help1(Clone)"));
            Assert.False(CGIctr.loginOK);
            Assert.True(string.IsNullOrEmpty(gd.sd.userID));
            Assert.Empty(Driver.errors);
            Driver.quit();

            // The server starts only now. The next start from the same path registers the name
            // kept from before, with no second name entry.
            using var net = new LocalServer();
            Run.start(path);
            Driver.frames(10);
            Assert.Null(Driver.find("CanvasHome/NameEntry(Clone)"));
            Server.User u = Assert.Single(net.data.users);
            Assert.Equal("Bob", u.name);
            Assert.Equal(u.userid, gd.sd.userID);
            Assert.Empty(Driver.errors);
        }
    }
}
