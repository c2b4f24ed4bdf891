/*
 * Covers the title and lobby before any match: quick match, rooms made and joined by code or
 * invite message, host handover and the idle-host kick. It also covers lobby chat, disconnect and
 * server-error notices, and notifications typed into the server. Each test starts its own server,
 * sometimes with settings such as GAME_VERSION, IDLE_SECONDS or ROOM_LIMIT, and drives named games
 * with the helpers from MatchTests. Queued waits keep one game running while another game's
 * commands go through Show.
 */
using System.Text.RegularExpressions;
using Xunit;
using static MatchTests;

public class RoomTests
{
    // Creates a room and returns its code, read from the share panel.
    static string CreateRoom(Game host)
    {
        string screen = host.Show("click CreateRoom\nwait 2\nclick Invite\nwait 0.1");
        // A room code is CYVINOR- followed by two hex groups. If the share panel shows none, the
        // group's value is an empty string.
        return Regex.Match(screen, "RoomCode/Text: text \"(CYVINOR-[0-9A-F]+-[0-9A-F]+)\"").Groups[1].Value;
    }

    [Fact]
    public void QuickMatchPutsTwoPlayersInOneRoom()
    {
        using Server server = Server.Start();
        using Game nameless = Game.Start(server);
        // With no nickname, quick match selects the NickName field and never gets as far as the
        // server's version check.
        nameless.Show("wait 3\nclick QuickMatch\nwait 1");
        Assert.Contains("[EventSystem] selected NickName", nameless.Output);
        Assert.DoesNotContain("VersionCheck received", nameless.Output);

        using Game alice = Named(server, "Alice");
        string lobby = alice.Show("click QuickMatch\nwait 2");
        Assert.Contains("[screen] LobbyScene", lobby);
        Assert.Contains("slot1/Crown: image crown", lobby);
        Assert.Contains("slot1/Name: text \"Alice\"", lobby);
        alice.Type("wait 6");
        using Game bob = Named(server, "Bob");
        // Dragging the icon scroll picks icon_2 for Bob before he joins. Alice's lobby then shows
        // his icon and plays the join sound.
        lobby = bob.Show("drag IconScroll 240 500\nup IconScroll\nclick QuickMatch\nwait 3");
        Assert.Contains("slot1/Name: text \"Alice\"", lobby);
        Assert.Contains("slot2/Name: text \"Bob\"", lobby);
        Assert.Contains("slot2/Icon: image icon_2", lobby);
        lobby = alice.Show();
        Assert.Contains("slot2/Name: text \"Bob\"", lobby);
        Assert.Contains("slot2/Icon: image icon_2", lobby);
        Assert.Contains("SoundManager plays join_exit", alice.Output);

        using Server newer = Server.Start("GAME_VERSION=1.10");
        using Game old = Named(newer, "Carol");
        string screen = old.Show("click QuickMatch\nwait 2");
        Assert.Contains("[screen] TitleScene", screen);
        Assert.Contains("UpdateCanvas/Version: text \"<color=#ff0000>[Now Version]1.1.9</color>\t\t<color=#0000ff>[Latest Version]1.10</color>\"", screen);
    }

    [Fact]
    public void CreatedRoomSharesItsCode()
    {
        using Server server = Server.Start();
        using Game ann = Named(server, "Ann");
        string code = CreateRoom(ann);
        Assert.StartsWith("CYVINOR-", code);
        ann.Show("click RoomCode\nclick KakaoTalk\nclick Line\nclick Telegram\nclick Etc\nclick WhatsApp\nclick WeChat\nclick Kik");
        // Each of the eight share calls must appear in Ann's log with the room code as its
        // argument.
        foreach (string call in new[] { "SetTextClipBoard", "KakaoTalkStringIntent", "LineStringIntent", "TelegramStringIntent", "EtcStringIntent", "WhatsAppStringIntent", "WeChatStringIntent", "KikStringIntent" })
            Assert.Contains("[Android] currentActivity." + call + "(" + code + ")", ann.Output);
        Assert.DoesNotContain("SharePanel", ann.Show("click SharePanel/Exit\nwait 0.1"));
    }

    [Fact]
    public void JoinByPastedCodeOrInviteLink()
    {
        using Server server = Server.Start();
        using Game ann = Named(server, "Ann");
        string code = CreateRoom(ann);
        ann.Type("wait 12");
        using Game bob = Named(server, "Bob");
        // Enter with an empty room ID selects the RoomID field instead of joining.
        bob.Show("click JoinRoom\nwait 0.1\nclick Enter");
        Assert.Contains("[EventSystem] selected RoomID", bob.Output);
        // clipboard puts the code on the clipboard and Paste copies it into the field. Bob's lobby
        // must then list both players and show no HostWait element.
        string lobby = bob.Show("clipboard " + code + "\nclick Paste\nclick Enter\nwait 3");
        Assert.Contains("slot1/Name: text \"Ann\"", lobby);
        Assert.Contains("slot2/Name: text \"Bob\"", lobby);
        Assert.DoesNotContain("HostWait", lobby);

        using Game cid = Named(server, "Cid");
        // JoinToRoomAutoLaunch with room=code joins as an invite does, here into the third slot on
        // both screens.
        lobby = cid.Show("send SocketListener JoinToRoomAutoLaunch room=" + code + "\nwait 3");
        Assert.Contains("slot3/Name: text \"Cid\"", lobby);
        Assert.Contains("slot3/Name: text \"Cid\"", ann.Show());

        using Game dee = Named(server, "Dee");
        // A code that no room carries brings up the notice instead of a lobby.
        string title = dee.Show("click JoinRoom\nwait 0.1\ntype RoomID CYVINOR-0-0\nclick Enter\nwait 2");
        Assert.Contains("SystemNotice/Text: text \"It's a room full of people or not.\"", title);
    }

    [Fact]
    public void LobbyPassesTheHostOnAndBansAFullRoomsIdleHost()
    {
        using Server server = Server.Start();
        using Game ann = Named(server, "Ann");
        string code = CreateRoom(ann);
        // Ann's 30 s keep her game running while Bob and Cid join. Cid then leaves, so Ann's lobby
        // keeps Bob in slot 2 and has no slot 3.
        ann.Type("wait 30");
        using Game bob = Named(server, "Bob");
        using Game cid = Named(server, "Cid");
        bob.Show("send SocketListener JoinToRoomAutoLaunch room=" + code + "\nwait 3");
        cid.Show("send SocketListener JoinToRoomAutoLaunch room=" + code + "\nwait 3\nclick LobbyCanvas/Exit\nwait 1");
        Assert.Contains("[screen] TitleScene", cid.Show());
        bob.Type("wait 30");
        string lobby = ann.Show();
        Assert.Contains("slot2/Name: text \"Bob\"", lobby);
        Assert.DoesNotContain("slot3/Name", lobby);

        // When the host leaves, Bob moves to slot 1 with the crown and the invite button, and his
        // log shows RemakeRoomEmit.
        ann.Show("click LobbyCanvas/Exit\nwait 1");
        lobby = bob.Show();
        Assert.Contains("slot1/Name: text \"Bob\"", lobby);
        Assert.Contains("slot1/Crown: image crown", lobby);
        Assert.Contains("LobbyCanvas/Invite", lobby);
        Assert.Contains("RemakeRoomEmit", bob.Output);

        using Game dee = Named(server, "Dee");
        using Game eve = Named(server, "Eve");
        bob.Type("wait 8");
        // Cid, Dee and Eve fill the room with Bob, four in all, and Bob gets the 15-second
        // warning. Not starting within 16 s sends him back to the title.
        foreach (Game guest in new[] { cid, dee, eve }) guest.Show("send SocketListener JoinToRoomAutoLaunch room=" + code + "\nwait 2");
        Assert.Contains("text \"<color=#ff0000>We're full. If you do not start, the exit will be sent out after 15 seconds.</color>\"", bob.Show());
        bob.Show("wait 16");
        Assert.Contains("[screen] TitleScene", bob.Show());
    }

    [Fact]
    public void LobbyChatReachesBothPlayers()
    {
        using Server server = Server.Start();
        using Game ann = Named(server, "Ann");
        ann.Show("click QuickMatch\nwait 2");
        ann.Type("wait 8");
        using Game bob = Named(server, "Bob");
        // The first, empty chat entry sends nothing: Ann receives only one message, Bob : hi.
        string lobby = bob.Show("click QuickMatch\nwait 2\ntype Chat/Input\ntype Chat/Input hi\nwait 1");
        Assert.Contains("Chat/Content/Text: text \"Bob : hi\"", lobby);
        Assert.Contains("Chat/Content/Text: text \"Bob : hi\"", ann.Show());
        Assert.Single(Regex.Matches(ann.Output, "ReceiveMsg \\{"));
    }

    [Fact]
    public void DisconnectsAndServerErrorsAreShown()
    {
        // IDLE_SECONDS=3 disconnects a lobby with no input, and closing the notice returns to the
        // title.
        using (Server server = Server.Start("IDLE_SECONDS=3"))
        using (Game ann = Named(server, "Ann"))
        {
            string lobby = ann.Show("click QuickMatch\nwait 6");
            Assert.Contains("LobbyScene/DisconnectCanvas/Text: text \"Disconnected because there was no input for a long time.\"", lobby);
            Assert.Contains("[screen] TitleScene", ann.Show("click DisconnectCanvas/Close\nwait 1"));
        }
        // With ROOM_LIMIT=0 the log holds two connect events, and the title shows the failure
        // notice.
        using (Server server = Server.Start("ROOM_LIMIT=0"))
        using (Game ann = Named(server, "Ann"))
        {
            string title = ann.Show("click QuickMatch\nwait 2");
            Assert.Contains("SystemNotice/Text: text \"Connection failed.\\nPlease try again.\"", title);
            Assert.Equal(2, Regex.Matches(ann.Output, "Connect received: connect").Count);
        }
        using (Server server = Server.Start())
        using (Game ann = Named(server, "Ann"))
        {
            ann.Show("click QuickMatch\nwait 2");
            ann.Type("wait 4");
            using Game bob = Named(server, "Bob");
            bob.Show("click QuickMatch\nwait 2");
            bob.Type("wait 3");
            ann.Show("click LobbyCanvas/Start\nwait 0.5\npause\nwait 1\nresume");
            Assert.Contains("I am HOST", bob.WaitFor("[SocketIO] HostChange received"));
        }
    }

    [Fact]
    public void ServerNotificationShowsForTenSeconds()
    {
        using Server server = Server.Start();
        using Game ann = Game.Start(server);
        ann.Show("wait 3");
        // A line typed into the server's input becomes a notification on Ann's screen. It is gone
        // 10 s later.
        server.Type("Maintenance at noon");
        Assert.Contains("NotificationCanvas/Text: text \"Maintenance at noon\"", ann.Show("wait 1"));
        Assert.DoesNotContain("NotificationCanvas", ann.Show("wait 10"));
    }
}
