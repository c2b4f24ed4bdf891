/*
 * Checks the rules of each mode, reached through the page that Match picks: page 0 plays the stay
 * zone, 2 the tagger, 3 hiding and 4 awakening, as the assertions show. Row reads one field of a
 * player's row from a screen. The solo tests start through SettingsTests.SoloMatch on the editor
 * platform, and the last two call the spawn tool and animation-event helpers directly.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static MatchTests;

public class ModeTests
{
    static string Row(string screen, string name, string field)
    {
        // Finds the row by its Name text, then takes the first such field after it. A name not on
        // screen gives -1 and Substring throws; a missing field gives an empty string.
        int at = screen.IndexOf("/Name: text \"" + name + "\"");
        return Regex.Match(screen.Substring(at), "/" + field + ": text \"([^\"]*)\"").Groups[1].Value;
    }

    [Fact]
    public void StayZoneFillsInTheZoneAndWinsAtFull()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 0);
        using (ann) using (bob)
        {
            WalkTo(ann, new Vector(0, 0));
            // A Percent text such as "37%" is read as 37.
            int first = int.Parse(Row(ann.Show("wait 3"), "Ann", "Percent").TrimEnd('%'));
            WalkTo(ann, new Vector(0, -6));
            int drained = int.Parse(Row(ann.Show("wait 2"), "Ann", "Percent").TrimEnd('%'));
            Assert.True(drained < first, drained + " after " + first);
            // Bob's 16 s wait keeps his game going while Ann returns to the zone and fills it over
            // 11 s.
            bob.Type("wait 16");
            WalkTo(ann, new Vector(0, 0));
            string screen = ann.Show("wait 11");
            Assert.Equal("100%", Row(screen, "Ann", "Percent"));
            Assert.Contains("Result/ResultText: image result_win", screen);
            // Ann's log must hold exactly one line that reads only Play Sound.
            Assert.Single(Regex.Matches(ann.Output, "^Play Sound$", RegexOptions.Multiline));
            screen = bob.Show();
            Assert.Equal("100%", Row(screen, "Ann", "Percent"));
            Assert.Contains("Result/ResultText: image result_lose", screen);
            // At least ten percent updates must have reached Bob.
            Assert.True(Regex.Matches(bob.Output, "StayZonePercent received").Count >= 10);
        }
    }

    [Fact]
    public void TaggerPaysHpForPunchesAndRunnersWinWhenItDies()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 2);
        using (ann) using (bob)
        {
            bob.Type("wait 1");
            // Only the tagger's HUD has PunchHP, so its presence on Ann's screen tells which
            // player the server made tagger.
            bool annTags = ann.Show("wait 1").Contains("HUD/PunchHP/Text");
            Game tagger = annTags ? ann : bob, runner = annTags ? bob : ann;
            string taggerName = annTags ? "Ann" : "Bob";
            string screen = tagger.Show();
            Assert.Contains("HUD/PunchHP/Text: text \"100%\"", screen);
            Assert.Contains("HUD/Punch/Toggle", screen);
            // The time limit must read between 03:00 and 03:39.
            Assert.Matches("TimeLimit: text \"03:[0-3]\\d\"", screen);
            Assert.Contains("Player(Clone)/Animation: sprite wait_", screen);
            // The tagger's unit is tinted pure red, both on its own screen and on the runner's.
            Assert.Matches("Player\\(Clone\\)/Animation: [^\\n]*tinted RGBA\\(1.00, 0.00, 0.00", screen);
            Assert.Equal("Tagger", Row(screen, taggerName, "State"));
            screen = runner.Show();
            Assert.Contains("HUD/Guard/Toggle", screen);
            Assert.DoesNotContain("HUD/PunchHP", screen);
            Assert.Matches(taggerName + "/Animation: [^\\n]*tinted RGBA\\(1.00, 0.00, 0.00", screen);

            runner.Type("wait 10");
            // Two punches take PunchHP from 100% to 28%, 72 points in all. The third punch ends
            // the tagger, so the runner wins and the tagger's row reads Dead.
            tagger.Show("key Z\nwait 2.2\nkey Z\nwait 2.2");
            Assert.Contains("HUD/PunchHP/Text: text \"28%\"", tagger.Show());
            screen = tagger.Show("key Z\nwait 3");
            Assert.Contains("The tagger committed suicide.", screen);
            Assert.Contains("Result/ResultText: image result_lose", screen);
            screen = runner.Show();
            Assert.Contains("The tagger committed suicide.", screen);
            Assert.Contains("Result/ResultText: image result_win", screen);
            Assert.Equal("Dead", Row(screen, taggerName, "State"));
        }
    }

    [Fact]
    public void HiddenAssassinIsFaintToItselfAndUnseenByOthers()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 3);
        using (ann) using (bob)
        {
            bob.Type("wait 4");
            string screen = ann.Show("click Hide/Button\nwait 0.5");
            // The hidden player sees itself at alpha 0.30 under a darkness overlay, while Bob sees
            // Ann at alpha 0.00. Punching ends the hiding, and both the alpha suffix and the
            // overlay go.
            Assert.Matches("Player\\(Clone\\)/Animation: [^\\n]* alpha 0.30", screen);
            Assert.Contains("HUD/Darkness: image darkness", screen);
            Assert.Contains("effect_hide at", screen);
            Assert.Matches("Ann/Animation: [^\\n]* alpha 0.00", bob.Show());
            screen = ann.Show("key Z\nwait 0.5");
            Assert.DoesNotMatch("Player\\(Clone\\)/Animation: [^\\n]* alpha", screen);
            Assert.DoesNotContain("HUD/Darkness", screen);
        }
    }

    [Fact]
    public void FullAwakenGaugeAwakensThePlayerOnBothClients()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        (Game ann, Game bob) = Match(server, 4);
        using (ann) using (bob)
        {
            bob.Type("wait 8");
            // One click fills the gauge to 0.30. Four clicks in all awaken Ann, tinted (1, 0.72,
            // 0) on both clients.
            Assert.Contains("HUD/Awaken/Gauge: image awaken_gauge fill 0.30", ann.Show("click Awaken/Button\nwait 1.2"));
            string screen = ann.Show("click Awaken/Button\nwait 1.2\nclick Awaken/Button\nwait 1.2\nclick Awaken/Button\nwait 1.5");
            Assert.Matches("Player\\(Clone\\)/Animation: [^\\n]*tinted RGBA\\(1.00, 0.72, 0.00", screen);
            Assert.Contains("[Animator] awakening(Clone) plays awaken_off", ann.Output);
            screen = bob.Show();
            Assert.Matches("Ann/Animation: [^\\n]*tinted RGBA\\(1.00, 0.72, 0.00", screen);
            Assert.Contains("[SocketIO] Awakening received", bob.Output);
        }
    }

    [Fact]
    public void HousesFadeWhileThePlayerIsInside()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        using Game game = Game.Start(server, null, "UNITY_PLATFORM=WindowsEditor");
        SettingsTests.SoloMatch(game, "Ann");
        WalkTo(game, new Vector(-4, 4));
        // Inside the house at (-4, 4) its image fades to alpha 0.30. Away from it, the line ends
        // right after the position, with no alpha.
        Assert.Contains("house1/img: sprite house at (-4.00, 4.00, 0.00) alpha 0.30", game.Show());
        WalkTo(game, new Vector(0, -8));
        Assert.Contains("house1/img: sprite house at (-4.00, 4.00, 0.00)\n", game.Show());
    }

    [Fact]
    public void SpawnToolPrintsTheFreeAndStayZoneCells()
    {
        using Server server = Server.Start();
        using Game tool = Game.Start(server, null, "spawn-tool", "map_stayzone");
        string output = tool.WaitFor("stayybatch", 30, tool.Show("wait 0.5\nkey A\nwait 0.2").Length - 1);
        // Floats parses a printed declaration such as float []xbatch = {1.5f,-2f}; with the
        // invariant culture, dropping each f suffix.
        float[] Floats(string name) => Regex.Match(output, "float \\[\\]" + name + " = \\{([^}]*)\\};").Groups[1].Value
            .Split(',').Select(f => float.Parse(f.TrimEnd('f'), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // The map gives 100 free cells and 9 stay-zone cells, and every stay-zone coordinate lies
        // within 2.3 of the centre.
        Assert.Equal(100, Floats("xbatch").Length);
        Assert.Equal(100, Floats("ybatch").Length);
        Assert.Equal(9, Floats("stayxbatch").Length);
        Assert.All(Floats("stayxbatch").Concat(Floats("stayybatch")), v => Assert.InRange(v, -2.3f, 2.3f));
    }

    [Fact]
    public void EffectHelpersAnswerTheirAnimationEvents()
    {
        using Server server = Server.Start("BOT_COUNT=0");
        using Game game = Game.Start(server, null, "UNITY_PLATFORM=WindowsEditor");
        SettingsTests.SoloMatch(game, "Ann", 4);
        Assert.Contains("effect_awaken at", game.Show("click Awaken/Button\nwait 0.5"));
        // send calls the named method on the named object, as an animation event would.
        // thisDestroy removes the effect, so the next show no longer lists it.
        game.Show("send awaken(Clone) SoundPlay\nsend awaken(Clone) thisDestroy\nsend TextMeasure CalculateLengthOfMessage abc\nwait 0.1");
        Assert.Contains("[Sound] awaken(Clone) plays awaken", game.Output);
        Assert.Contains("CalculateLengthOfMessage returned 21", game.Output);
        Assert.DoesNotContain("effect_awaken at", game.Show());
    }
}
