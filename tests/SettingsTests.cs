/*
 * Drives a running game through newline-separated command scripts (wait, click, type, drag, up,
 * key, send) and checks options, joystick layout, canvas blocking, exit popups, sign-in, ads, ping
 * and Korean text. Each test starts a Server, sometimes with settings such as BOT_COUNT=0, then
 * starts one or more Game instances against it. Passing the same Repo.TempDir folder to two games
 * lets the second game check what the first one stored. The return value of Show is asserted as
 * the current screen, while Output is searched as the log gathered so far. SoloMatch is the shared
 * path from the title to a started match.
 */
using System.Text.RegularExpressions;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Extra Game.Start argument used by the tests that call SoloMatch or that expect ad output.
    /// </summary>
    const string Editor = "UNITY_PLATFORM=WindowsEditor";

    // A lone host in the editor may start a match by itself.
    internal static string SoloMatch(Game game, string name, int modePage = 0)
    {
        // Waits for the title, enters the nickname and presses QuickMatch; the closing two-second
        // wait gives the lobby time to appear before any paging.
        game.Show("wait 3\ntype NickName " + name + "\nwait 0.1\nclick QuickMatch\nwait 2");
        // The pager is dragged left 200 units per page from x 640, so for modePage 2 the drag ends
        // at x 240.
        if (modePage > 0) game.Show("drag ModePager " + (640 - 200 * modePage) + " 150\nup ModePager\nwait 0.5");
        // The screen seven seconds after Start is returned so callers can search it for in-match
        // HUD elements.
        return game.Show("click LobbyCanvas/Start\nwait 7");
    }

    [Fact]
    public void OptionsSwitchSoundAndKeepIt()
    {
        using Server server = Server.Start();
        string data = Repo.TempDir();
        using (Game game = Game.Start(server, data))
        {
            // Three BGM clicks switch music off, on and off, so it ends up stopped; SFX is turned
            // off before JoystickSetting, so that click must not play the select sound.
            game.Show("wait 3\nclick Option\nwait 0.1\nclick BGM\nclick BGM\nclick BGM\nclick SFX\nclick JoystickSetting\nwait 0.1");
            string output = game.Output;
            // The search starts at the first BGM click so that music started at launch is not
            // counted.
            Assert.Matches("stops bgm[\\s\\S]*plays bgm \\(loop\\)[\\s\\S]*stops bgm", output.Substring(output.IndexOf("> click BGM")));
            Assert.DoesNotContain("plays ui_select", output.Substring(output.IndexOf("> click JoystickSetting")));
        }
        // The second game uses the same data folder, so no music at start and both toggles shown
        // as off prove the settings were persisted.
        using (Game game = Game.Start(server, data))
        {
            string screen = game.Show("wait 3\nclick Option\nwait 0.1");
            Assert.DoesNotContain("plays bgm", game.Output);
            Assert.Contains("OptionCanvas/BGM: image toggle, toggle off", screen);
            Assert.Contains("OptionCanvas/SFX: image toggle, toggle off", screen);
        }
    }

    [Fact]
    public void JoystickLayoutIsSavedAndUsedInTheMatch()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        string data = Repo.TempDir();
        using (Game game = Game.Start(server, data, Editor))
        {
            // The preview dragged far past the edge must end at (1020, 460), and the slider
            // dragged to 700 gives size 260.
            string screen = game.Show("wait 3\nclick Option\nwait 0.1\nclick JoystickSetting\nwait 0.1\ndrag Preview 2000 2000\nup Preview\ndrag SizeSlider 700 0\nwait 0.1");
            Assert.Contains("JoystickCanvas/Preview: image joystick at (1020.00, 460.00) size (260.00, 260.00)", screen);
            // Default must restore position (100, 80) and size 240 before the layout that gets
            // saved is set up.
            screen = game.Show("click Default\nwait 0.1");
            Assert.Contains("JoystickCanvas/Preview: image joystick at (100.00, 80.00) size (240.00, 240.00)", screen);
            // After Save, Close must remove the whole joystick canvas from the screen.
            screen = game.Show("drag Preview 700 600\nup Preview\ndrag SizeSlider 700 0\nclick Save\nclick JoystickCanvas/Close\nwait 0.1");
            Assert.DoesNotContain("JoystickCanvas", screen);
        }
        // The restarted game's HUD joystick base must use the saved layout, appearing at (580,
        // 460) with size 260.
        using (Game game = Game.Start(server, data, Editor))
            Assert.Contains("HUD/Joystick/Base: image joystick_base at (580.00, 460.00) size (260.00, 260.00)", SoloMatch(game, "Ann"));
    }

    [Fact]
    public void OpenCanvasBlocksTapsBelowItUntilClosed()
    {
        using Server server = Server.Start();
        using Game game = Game.Start(server);
        // QuickMatch is tapped while the option canvas is open, and OptionCanvas/Close while the
        // joystick canvas is above it; the log names the canvas that refused each tap.
        game.Show("wait 3\nclick Option\nwait 0.1\nclick QuickMatch\nclick JoystickSetting\nwait 0.1\nclick OptionCanvas/Close");
        Assert.Contains("refused QuickMatch: blocked by TitleCanvas", game.Output);
        Assert.Contains("refused OptionCanvas/Close: blocked by OptionCanvas", game.Output);
        // Closing in reverse order, joystick first and then options, lets the QuickMatch tap go
        // through.
        string screen = game.Show("click JoystickCanvas/Close\nwait 0.1\nclick OptionCanvas/Close\nwait 0.1\nclick QuickMatch");
        Assert.DoesNotContain("OptionCanvas", screen);
        Assert.Contains("clicked QuickMatch", game.Output);
    }

    [Fact]
    public void ExitPopupShowsTheHouseAdAndQuits()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        using (Game game = Game.Start(server))
        {
            // Escape on the title opens the exit popup with an ad name and image, and clicking the
            // image must log an OpenURL call.
            string screen = game.Show("wait 3\nkey Escape\nwait 0.2");
            Assert.Contains("ExitPopup/Panel/AdName: text \"Brawler Friends\"", screen);
            Assert.Contains("ExitPopup/Panel/AdImage: image", screen);
            game.Show("click AdImage");
            Assert.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id=com.example.brawlerfriends", game.Output);
            // A second Escape dismisses the popup and a third reopens it; Quit is awaited in the
            // log with WaitFor rather than read from a screen.
            Assert.DoesNotContain("ExitPopup", game.Show("key Escape\nwait 0.2"));
            game.Type("key Escape\nwait 0.2\nclick ExitPopup/Panel/Quit");
            game.WaitFor("[Application] Quit");
        }
        // During a match, Escape opens the HUD exit canvas instead, and quitting from it must
        // return to the title and show an interstitial.
        using (Game game = Game.Start(server, null, Editor))
        {
            SoloMatch(game, "Ann");
            Assert.Contains("HUD/ExitCanvas/Panel/Question", game.Show("key Escape\nwait 0.2"));
            string screen = game.Show("click ExitCanvas/Panel/Quit\nwait 1");
            Assert.Contains("[screen] TitleScene", screen);
            Assert.Contains("[Ad] interstitial shown", game.Output);
        }
    }

    [Fact]
    public void SignInOpensTheCloudSlotOnlyWhenSignedIn()
    {
        using Server server = Server.Start();
        using (Game game = Game.Start(server))
        {
            // Save and load requests go straight to GoogleManager; when signed in, the login, save
            // readiness and a successful read must all be logged.
            game.Show("wait 3\nsend GoogleManager SaveToCloud\nsend GoogleManager LoadFromCloud");
            Assert.Contains("Google Login Success", game.Output);
            Assert.Contains("SaveReady", game.Output);
            Assert.Contains("OnSavedGameDataRead success", game.Output);
        }
        // With UNITY_SIGNED_OUT=1 the login fails and no saved game may be opened.
        using (Game game = Game.Start(server, null, "UNITY_SIGNED_OUT=1"))
        {
            game.Show("wait 3\nsend GoogleManager SaveToCloud\nsend GoogleManager LoadFromCloud");
            Assert.Contains("Google Login Fail", game.Output);
            Assert.DoesNotContain("OpenSavedGame", game.Output);
        }
    }

    [Fact]
    public void AdsAndAnalyticsFollowTheScreens()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        using Game game = Game.Start(server, null, Editor);
        // The requested interstitial must not appear within 0.5 s but must appear by 1.2 s, so it
        // is shown after a delay that falls between the two waits.
        game.Show("wait 3\nsend TestAdmob InvokeShow\nwait 0.5");
        Assert.DoesNotContain("[Ad] interstitial shown", game.Output);
        game.Show("wait 0.7");
        Assert.Contains("[Ad] interstitial shown", game.Output);
        SoloMatch(game, "Ann");
        // Screen analytics and banner events must come in this order: banner shown after the
        // title, hidden after the lobby, then the match zone event.
        Assert.Matches("\\[Analytics\\] TitleScene[\\s\\S]*\\[Ad\\] banner shown[\\s\\S]*\\[Analytics\\] LobbyScene[\\s\\S]*\\[Ad\\] banner hidden[\\s\\S]*\\[Analytics\\] StayZone", game.Output);
    }

    [Fact]
    public void PingShowsRealRoundTrips()
    {
        using Server server = Server.Start();
        using Game game = Game.Start(server);
        // Three seconds after start, both ping labels must show a measured millisecond value.
        string screen = game.Show("wait 3");
        Assert.Matches("Ping/USA: text \"USA Ping : \\d+ms\"", screen);
        Assert.Matches("Ping/KOR: text \"KOR Ping : \\d+ms\"", screen);
        // Two seconds later exactly two ping texts must still be on the screen.
        Assert.True(Regex.Matches(game.Show("wait 2"), "Ping : \\d+ms").Count == 2);
    }

    [Fact]
    public void KoreanTextsAndSpritesLoad()
    {
        using Server server = Server.Start();
        using Game game = Game.Start(server, null, "UNITY_LANGUAGE=Korean");
        // Submitting an empty nickname must bring up the localized notice.
        Assert.Contains("SystemNotice/Text: text \"이름을 입력해 주세요.\"", game.Show("wait 3\ntype NickName\nwait 0.1"));
        // A room is created directly under a Korean name so the lobby chat, mode pager, invite
        // panel and button sprites can be checked.
        string lobby = game.Show("click SystemNotice/Close\ntype NickName 민수\nclick CreateRoom\nwait 2\nclick Invite\nwait 0.1");
        Assert.Contains("LobbyCanvas/Chat/Send/Text: text \"전송\"", lobby);
        Assert.Contains("ModePager/Labels/ModeLabel(Clone): text \"점령전\"", lobby);
        Assert.Contains("SharePanel/Label: text \"방번호 : \"", lobby);
        Assert.Contains("LobbyCanvas/Invite: image button_invite", lobby);
        Assert.Contains("LobbyCanvas/Start: image button_start", lobby);
    }
}
