using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public class MatchTests
{
    internal static Game Named(Server server, string name, string data = null)
    {
        Game game = Game.Start(server, data);
        // Waits 3 seconds for the title screen before typing the name into the NickName field. The
        // data argument lets a caller reuse a saved data folder.
        game.Show("wait 3\ntype NickName " + name + "\nwait 0.1");
        return game;
    }

    // Ann hosts a quick room, Bob joins, Ann picks the mode page and starts; both end in the match.
    internal static (Game, Game) Match(Server server, int modePage, string bobData = null)
    {
        Game ann = Named(server, "Ann");
        ann.Show("click QuickMatch\nwait 2");
        // Ann's wait 5 is only queued, so her game keeps running while Bob starts and joins her
        // room.
        ann.Type("wait 5");
        Game bob = Named(server, "Bob", bobData);
        bob.Show("click QuickMatch\nwait 1.5");
        if (modePage > 0)
        {
            // The drag's x is 640 - 200 × modePage, so page 2 drags to 240. Page 0 leaves the
            // pager where it starts.
            ann.Show("drag ModePager " + (640 - 200 * modePage) + " 150\nup ModePager\nwait 0.5");
            bob.Show("wait 1");
        }
        // Bob's queued 8.5 s cover Ann's start and the countdown; the final Show waits until Bob
        // has run through them too.
        bob.Type("wait 8.5");
        ann.Show("click LobbyCanvas/Start\nwait 8.5");
        bob.Show();
        return (ann, bob);
    }

    internal static Vector Pos(string screen, string unit)
    {
        // The unit name is escaped, so Player(Clone) matches literally. The invariant culture
        // reads '.' as the decimal point in any locale.
        Match m = Regex.Match(screen, Regex.Escape(unit) + "/Animation: sprite \\S+ at \\((-?[\\d.]+), (-?[\\d.]+)");
        Assert.True(m.Success, unit + " not on screen:\n" + screen);
        return new Vector(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
    }

    internal record Vector(float X, float Y);

    // Walks the local player to a point with the keypad at walking speed (2 units a second).
    internal static void WalkTo(Game game, Vector to)
    {
        Vector at = Pos(game.Show(), "Player(Clone)");
        // At 2 units a second a distance d takes |d|/2 seconds, plus 0.3 s to settle. From y -5 to
        // -2 this types key Keypad8 1.50 then wait 1.80. Y is walked before X, and an axis already
        // within 0.05 is skipped.
        string Key(float d, string plus, string minus) =>
            string.Format(CultureInfo.InvariantCulture, "key {0} {1:F2}\nwait {2:F2}", d > 0 ? plus : minus, Math.Abs(d) / 2, Math.Abs(d) / 2 + 0.3);
        if (Math.Abs(to.Y - at.Y) > 0.05) game.Show(Key(to.Y - at.Y, "Keypad8", "Keypad2"));
        if (Math.Abs(to.X - at.X) > 0.05) game.Show(Key(to.X - at.X, "Keypad6", "Keypad4"));
    }

    [Fact]
    public void HostPicksTheModeAndBothEnterItsMap()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        // A second server with default settings checks that one player alone cannot start.
        using (Server alone = Server.Start())
        using (Game solo = Named(alone, "Solo"))
            Assert.Contains("You can't start by yourself.", solo.Show("click QuickMatch\nwait 2\nclick LobbyCanvas/Start\nwait 0.5"));

        (Game ann, Game bob) = Match(server, 2);
        using (ann) using (bob)
        {
            Assert.Contains("[SocketIO] StageChoice received: StageChoice {\"name\":\"2\"}", bob.Output);
            Assert.Contains("LobbyCanvas/ModeBanner: image taggercatch", bob.Output);
            // Only count_down plays after ReadyForGame received are counted; five are expected in
            // Bob's log.
            Assert.Equal(5, Regex.Matches(bob.Output.Substring(bob.Output.IndexOf("ReadyForGame received")), "plays count_down").Count);
            foreach (Game g in new[] { ann, bob })
            {
                Assert.Contains("[Analytics] TaggerCatch", g.Output);
                Assert.Contains("tip : If you survive for a limited time, the fugitive will win the tagger!", g.Output);
                Assert.Contains("GameScene/map_taggercatch(Clone)/house1/img: sprite house", g.Show());
            }
        }
    }

    static string Chat(string screen)
    {
        // Returns the first chat text on the screen, or an empty string when there is none, since
        // a failed match's group value is empty.
        return Regex.Match(screen, "ChatCanvas/Panel/Content/Text: text \"(.*)\"").Groups[1].Value;
    }

    [Fact]
    public void MovementRunsOnStaminaAndIsSeenByTheOtherPlayer()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 1);
        using (ann) using (bob)
        {
            Vector spawn = Pos(ann.Show(), "Player(Clone)");
            // (x + 9.8) × 5 rounds to a multiple of 10 only when x is -9.8 plus a multiple of 2;
            // -7.8 gives 10, for example. So spawns sit on that 2-unit grid.
            Assert.Equal(0, Math.Round((spawn.X + 9.8f) * 5) % 10);
            WalkTo(ann, new Vector(0, -2));
            Vector at = Pos(ann.Show(), "Player(Clone)");
            Assert.InRange(at.X, -0.2f, 0.2f);
            Assert.InRange(at.Y, -2.2f, -1.8f);
            // The camera line must begin with the player's X to two decimals, so the camera
            // follows the player.
            Assert.Contains("GameCamera: camera size 5 at (" + at.X.ToString("F2", CultureInfo.InvariantCulture), ann.Show());
            // Bob sees Ann's unit under her name, within 0.02 of where Ann's own client puts it.
            Vector seen = Pos(bob.Show("wait 0.5"), "Ann");
            Assert.InRange(seen.X - at.X, -0.02f, 0.02f);
            Assert.InRange(seen.Y - at.Y, -0.02f, 0.02f);

            // Held at the rim the stick runs (6 a second) and drains stamina until it walks.
            string screen = ann.Show("drag Stick 220 400\nwait 1");
            // One second at 6 a second gives about 6 units; the range allows for starting and
            // stopping.
            Assert.InRange(Pos(screen, "Player(Clone)").Y - at.Y, 5.0f, 6.5f);
            Assert.Matches("Player\\(Clone\\)/Stamina: image stamina fill 0\\.[3-6]", screen);
            screen = ann.Show("up Stick\nwait 2");
            Assert.Matches("Player\\(Clone\\)/Stamina: image stamina fill 0\\.[6-9]", screen);
        }
    }

    [Fact]
    public void PunchKillsTheOtherPlayerUnlessGuarded()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 1);
        using (ann) using (bob)
        {
            // Bob walks onto Ann's position as his own screen shows it.
            WalkTo(bob, Pos(bob.Show(), "Ann"));
            // Ann guards with X while Bob punches with Z. Bob's own unit then plays reflect, and
            // Ann's log shows GUARD.
            ann.Type("key X\nwait 3");
            Assert.Contains("Player(Clone)/Animation: sprite reflect", bob.Show("key Z\nwait 0.9"));
            bob.Show("wait 1");
            Assert.Contains("GUARD", ann.WaitFor("> wait 3"));
            Assert.Contains("[SocketIO] GuardToAttack received", bob.Output);

            // Bob punches again after Ann's guard is over. Both chats then report the kill, and
            // the kill list marks Ann dead.
            ann.Type("wait 5");
            string screen = bob.Show("wait 2\nkey Z\nwait 1.5");
            Assert.Contains("<color=#ff0000>Bob killed Ann</color>", Chat(screen));
            Assert.Contains("AllKillRow(Clone)/State: text \"Dead\"", screen);
            screen = ann.Show();
            Assert.Contains("<color=#ff0000>Bob killed Ann</color>", Chat(screen));
            Assert.Contains("AllKillRow(Clone)/State: text \"Dead\"", screen);
        }
    }

    [Fact]
    public void BotsFollowTheServerAndDieOnBothClients()
    {
        // BOT_START_DELAY=60 keeps the bots from moving in this part. The loops expect eight bots,
        // bot_0 to bot_7.
        using (Server server = Server.Start("BOT_START_DELAY=60"))
        {
            (Game ann, Game bob) = Match(server, 0);
            using (ann) using (bob)
            {
                string screen = ann.Show();
                int inZone = 0;
                for (int i = 0; i < 8; i++)
                {
                    Vector bot = Pos(screen, "bot_" + i);
                    // Ann's client puts at least half the bots within 2.3 of the centre, while
                    // Bob's still shows bot_0 at x -5000.
                    if (Math.Abs(bot.X) <= 2.3 && Math.Abs(bot.Y) <= 2.3) inZone++;
                }
                Assert.InRange(inZone, 4, 8);
                Assert.Equal(-5000, Pos(bob.Show(), "bot_0").X);
            }
        }
        // BOT_BOUND=0.5 with no start delay sets the bots moving at once.
        using (Server server = Server.Start("BOT_BOUND=0.5", "BOT_START_DELAY=0"))
        {
            (Game ann, Game bob) = Match(server, 1);
            using (ann) using (bob)
            {
                // Every live bot ends a server move within 4 s; its end position replaces the parked one.
                string moved = bob.Show("wait 4.5");
                // A bot x above -100 means Bob's client has replaced the parked position with a
                // server move's end point.
                for (int i = 0; i < 8; i++) Assert.True(Pos(moved, "bot_" + i).X > -100);
                WalkTo(bob, new Vector(0, 0));
                // The bots wander between server moves, so Bob punches until one stands in front of him.
                string hurt = "";
                for (int punch = 0; punch < 6 && hurt == ""; punch++)
                {
                    ann.Type("wait 2");
                    bob.Show("key Z\nwait 2");
                    // The first BotHit in Bob's log gives the hurt bot's ID, bot_ and one digit.
                    // An empty value means no hit yet, so the loop punches again, up to six times.
                    hurt = Regex.Match(bob.Output, "BotHit received: BotHit \\{\"hitID\":\"[^\"]+\",\"hurtID\":\"(bot_\\d)\"").Groups[1].Value;
                }
                Assert.NotEqual("", hurt);
                Assert.Matches(hurt + "/Animation: sprite die_", bob.Show());
                Assert.Matches(hurt + "/Animation: sprite die_", ann.Show());
            }
        }
    }

    // Bob walks onto Ann and punches; Ann dies and Bob is the last one standing.
    static void BobKillsAnn(Game ann, Game bob)
    {
        WalkTo(bob, Pos(bob.Show(), "Ann"));
        // Ann's queued wait 4 keeps her game running through Bob's punch; WaitFor then holds until
        // Ann's output shows that wait.
        ann.Type("wait 4");
        bob.Show("key Z\nwait 1");
        ann.WaitFor("> wait 4");
    }

    [Fact]
    public void AllKillEndsInWinLoseOrDraw()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        // Bob's data folder is kept so a later game started on it reads the recorded totals: one
        // game, one win.
        string bobData = Repo.TempDir();
        (Game ann, Game bob) = Match(server, 1, bobData);
        using (ann) using (bob)
        {
            BobKillsAnn(ann, bob);
            string screen = bob.Show("wait 2.5");
            Assert.Contains("Result/ResultText: image result_win", screen);
            Assert.Contains("SoundManager plays win", bob.Output);
            screen = ann.Show("wait 1");
            Assert.Contains("Result/ResultText: image result_lose", screen);
            Assert.Contains("SoundManager plays lose", ann.Output);
            bob.Show("click Result/Exit\nwait 0.5");
        }
        using (Game again = Game.Start(server, bobData))
        {
            string title = again.Show("wait 3");
            Assert.Contains("text \"Total Game Count : 1\"", title);
            Assert.Contains("text \"Win Game Count : 1\"", title);
        }

        (ann, bob) = Match(server, 1);
        using (ann) using (bob)
        {
            WalkTo(bob, Pos(bob.Show(), "Ann"));
            // Both punch each other at once, so both die and each client shows a draw.
            ann.Type("key Z\nwait 4");
            bob.Show("key Z\nwait 4");
            ann.WaitFor("> wait 4");
            foreach (Game g in new[] { ann, bob })
            {
                Assert.Contains("Result/ResultText: image result_draw", g.Show());
                Assert.Contains("SoundManager plays draw", g.Output);
            }
        }
    }

    [Fact]
    public void ResultLeadsToRematchObserveOrExit()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        string bobData = Repo.TempDir();
        // Bob starts with AdCount 3 in his saved prefs. His log is expected to show an
        // interstitial before the first rematch.
        System.IO.File.WriteAllText(System.IO.Path.Combine(bobData, "playerprefs.json"), "{\"AdCount\":\"3\"}");
        (Game ann, Game bob) = Match(server, 1, bobData);
        using (ann) using (bob)
        {
            WalkTo(bob, Pos(bob.Show(), "Ann"));
            ann.Type("wait 1.5");
            bob.Type("key Z\nwait 6");
            // Observing hides the result panel and widens the camera to size 8.
            string screen = ann.Show("click Result/Observer\nwait 0.1");
            Assert.Contains("GameCamera: camera size 8", screen);
            Assert.DoesNotContain("Result/", screen);
            ann.Show("wait 3\nclick Result/Rematch\nwait 0.5");
            bob.WaitFor("> wait 6");
            Assert.Contains("[Ad] interstitial shown", bob.Output);
            // Exactly one row shows its ready toggle on: Ann's, from her rematch click.
            Assert.Single(Regex.Matches(bob.Show(), "AllKillRow\\(Clone\\)/Ready: image toggle, toggle on"));
            ann.Type("wait 9");
            bob.Show("click Result/Rematch\nwait 0.5");
            // Counting from Ann's rematch click, ReadyForGame must arrive within 20 seconds once
            // Bob also clicks rematch.
            Assert.Contains("ChangeScene", ann.WaitFor("[SocketIO] ReadyForGame received", 20, ann.Output.IndexOf("click Result/Rematch")));
            Assert.Contains("[screen] GameScene", bob.Show("wait 8"));
            Assert.Contains("[screen] GameScene", ann.Show());

            BobKillsAnn(ann, bob);
            // After the second match Ann exits to the title. Bob, left alone, is expected back at
            // the title within a further 24 seconds.
            ann.Show("wait 2\nclick Result/Exit\nwait 0.5");
            Assert.Contains("[Ad] interstitial shown", ann.Output);
            Assert.Contains("[screen] TitleScene", ann.Show());
            Assert.Contains("[screen] TitleScene", bob.Show("wait 24"));
        }
    }

    [Fact]
    public void InGameChatShowsOnBothAndFades()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 1);
        using (ann) using (bob)
        {
            bob.Type("wait 2");
            // Bob's queued wait keeps his game running while Ann sends hello. The fully shown chat
            // prints no alpha line, and 3.5 s later it has faded to alpha 0.00.
            string screen = ann.Show("type ChatCanvas/Input hello\nwait 1");
            Assert.Equal("[Ann] hello", Chat(screen));
            Assert.DoesNotContain("ChatCanvas: group alpha", screen);
            screen = bob.Show();
            Assert.Equal("[Ann] hello", Chat(screen));
            Assert.Contains("ChatCanvas: group alpha 0.00", ann.Show("wait 3.5"));
        }
    }

    [Fact]
    public void LeavingMidMatchHandsTheOthersTheResult()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 1);
        using (ann)
        {
            // Bob quits for real and his process is disposed here. Ann's client must then drop his
            // row and hand her the win.
            bob.Type("quit");
            bob.WaitFor("[Application] Quit");
            bob.Dispose();
            string screen = ann.Show("wait 3");
            Assert.Contains("<color=#ff0000>Bob is out.</color>", Chat(screen));
            Assert.DoesNotContain("AllKillRow(Clone)/Name: text \"Bob\"", screen);
            Assert.Contains("Result/ResultText: image result_win", screen);
        }
    }
}
