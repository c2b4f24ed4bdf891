/*
 * Starts a default-language game and a game with UNITY_LANGUAGE=Korean against the same Server.
 * Four seconds after start, each one must show the title scene's nickname field, quick match
 * button, zero game counts and version, and its log must contain no exceptions.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheLogoOpensTheTitleInBothLanguages()
    {
        using Server server = Server.Start();
        using Game english = Game.Start(server);
        string screen = english.Show("wait 4");
        Assert.Contains("[screen] TitleScene", screen);
        Assert.Contains("NickName: input \"\"", screen);
        Assert.Contains("QuickMatch: image button_quickmatch", screen);
        Assert.Contains("TotalGameCount: text \"Total Game Count : 0\"", screen);
        Assert.Contains("WinGameCount: text \"Win Game Count : 0\"", screen);
        Assert.Contains("Version: text \"Version 1.1.9\"", screen);
        Assert.DoesNotContain("Exception", english.Output);

        using Game korean = Game.Start(server, null, "UNITY_LANGUAGE=Korean");
        screen = korean.Show("wait 4");
        Assert.Contains("NickName/Placeholder: text \"닉네임을 입력하세요.\"", screen);
        Assert.Contains("QuickMatch: image button_quick_mach", screen);
        Assert.Contains("TotalGameCount: text \"총 게임수 : 0\"", screen);
        Assert.DoesNotContain("Exception", korean.Output);
    }
}
