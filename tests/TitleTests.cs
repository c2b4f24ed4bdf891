/*
 * Checks launch behaviour against servers set up with a newer store version, a closed state with a
 * description, an unreachable state, and a stopped server. It then checks nickname rules, icon
 * choice and saved counts. Persistence is tested by giving successive games the same Repo.TempDir
 * folder, or by writing playerprefs.json into it before the game starts.
 */
using System.IO;
using Xunit;

public class TitleTests
{
    [Fact]
    public void LaunchChecksShowTheirPromptOrNoticeOrHoldTheLogo()
    {
        // A store version above 1.1.9 brings up the update prompt; Yes must start the Android
        // update, after which the app quits, so the log is awaited instead of read from a screen.
        using (Server server = Server.Start("STORE_VERSION=1.2.0"))
        using (Game game = Game.Start(server))
        {
            string screen = game.Show("wait 3");
            Assert.Contains("[Now Version]1.1.9", screen);
            Assert.Contains("[Latest Version]1.2.0", screen);
            game.Type("click UpdateUI/Yes\nclick UpdateUI/No");
            Assert.Contains("[Android] currentActivity.StartUpdate()", game.WaitFor("[Application] Quit"));
        }
        // The escaped line break in SERVER_DESCRIPTION must reach the notice text unchanged.
        using (Server server = Server.Start("SERVER_STATE=2", "SERVER_DESCRIPTION=Closed for repairs.\\nBack soon."))
        using (Game game = Game.Start(server))
            Assert.Contains("Notice/Description: text \"Closed for repairs.\\nBack soon.\"", game.Show("wait 3"));
        using (Server server = Server.Start("STATE_UNREACHABLE=1"))
        using (Game game = Game.Start(server))
            Assert.Contains("Notice/Description: text \"Unable to connect to the server.\\nPlease check the Internet connection.\"", game.Show("wait 3"));
        using (Server server = Server.Start())
        {
            // Disposing the server before the game starts must leave the game at the logo with
            // only a quit notice.
            server.Dispose();
            using Game game = Game.Start(server);
            string screen = game.Show("wait 3");
            Assert.Contains("[screen] LogoScene", screen);
            Assert.Contains("Notice/Quit", screen);
        }
    }

    [Fact]
    public void NicknameIsCutCheckedAndSavedAcrossARestart()
    {
        using Server server = Server.Start();
        string data = Repo.TempDir();
        using (Game game = Game.Start(server, data))
        {
            Assert.Contains("SystemNotice/Text: text \"Input Nickname\"", game.Show("wait 3\ntype NickName\nwait 0.1"));
            // Each name holding a reserved tag, in any case or bracket form, must be refused with
            // its message and the field cleared; the Korean name gets the [Operators] message.
            foreach (string name in new[] { "gmBob", "a[GM]b", "x(gm)", "운영자1" })
            {
                string screen = game.Show("click SystemNotice/Close\ntype NickName " + name + "\nwait 0.1");
                Assert.Contains(name == "운영자1" ? "text \"[Operators] is not available.\"" : "text \"[GM] is not available.\"", screen);
                Assert.Contains("NickName: input \"\"", screen);
            }
            game.Show("type NickName Bob\nwait 0.1");
        }
        using (Game game = Game.Start(server, data))
        {
            Assert.Contains("NickName: input \"Bob\"", game.Show("wait 3"));
            // The eleven-character name must be stored cut to nine characters, "Bobby1234", as the
            // third start shows.
            game.Show("type NickName Bobby123456\nwait 0.1");
        }
        using (Game game = Game.Start(server, data))
            Assert.Contains("NickName: input \"Bobby1234\"", game.Show("wait 3"));
    }

    [Fact]
    public void DraggedProfileIconIsKeptAndShownInTheLobby()
    {
        using Server server = Server.Start();
        string data = Repo.TempDir();
        using (Game game = Game.Start(server, data))
            game.Show("wait 3\ndrag IconScroll 440 500\nup IconScroll\nwait 0.1");
        using Game again = Game.Start(server, data);
        string lobby = again.Show("wait 3\ntype NickName Ann\nclick CreateRoom\nwait 2");
        Assert.Contains("slot1/Icon: image icon_1", lobby);
    }

    [Fact]
    public void TitleShowsTheSavedCounts()
    {
        using Server server = Server.Start();
        string data = Repo.TempDir();
        // The counts are stored as strings in the prefs file written before the game starts.
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"TotalGameCount\":\"7\",\"WinGameCount\":\"3\"}");
        using Game game = Game.Start(server, data);
        string screen = game.Show("wait 3");
        Assert.Contains("text \"Total Game Count : 7\"", screen);
        Assert.Contains("text \"Win Game Count : 3\"", screen);
        Assert.Contains("text \"Version 1.1.9\"", screen);
    }
}
