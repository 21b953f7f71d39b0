using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    public ScreenTests()
    {
        Program.Boot();
    }

    static GameManager Game => Find<GameManager>();

    [Fact]
    public void TheTableOfTheSystemLanguageOrEnglishGivesTheTexts()
    {
        Application.systemLanguage = SystemLanguage.Korean;
        Restart();

        Assert.Contains("SystemLanguage.Korean", Log);
        Assert.Equal("Purchases restored.", LocalTable.text("MSG_4"));
        Assert.Null(LocalTable.text(""));
        Assert.Null(LocalTable.text(null));
    }

    [Fact]
    public void ContinueOkWithAKeySpendsItAndPlaysOn()
    {
        Program.Click("ContinuePopup.OkBtn");

        Assert.Equal("Use a key to continue?\nYou have one more chance.", Label("ContinuePopup"));
        Assert.Equal((4, GameManager.GameState.Play), (Save.keyCount, Game.m_gameState));
        Assert.False(Named("ContinuePopup").activeSelf);
        Assert.Contains("PlayOneShot button", Log);
    }

    [Fact]
    public void ContinueOkWithNoKeyOpensTheStoreOnceAndCancelEndsTheRun()
    {
        Save.keyCount = 0;
        Program.Click("ContinuePopup.OkBtn");
        Program.Click("ContinuePopup.OkBtn");

        Assert.True(Find<StoreRoot>().gameObject.activeSelf);
        Assert.Equal(1, Count("Adbrix.firstTimeExperience(Enter_Shop)"));
        Assert.True(Named("ContinuePopup").activeSelf);

        Game.m_gameState = GameManager.GameState.Play;
        Program.Click("ContinuePopup.CancelBtn");
        Assert.Equal(GameManager.GameState.Title, Game.m_gameState);
        Assert.False(Named("ContinuePopup").activeSelf);
        Assert.Equal(3, Count("PlayOneShot button"));
    }

    [Fact]
    public void ExitInPlayReturnsToTheTitle()
    {
        Game.CreateGame(3, true);
        Game.m_levelLabel.transform.localScale = new Vector3(2, 2, 2);
        Program.Click("ExitPopup.Open");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Leave this run?\nProgress in this level is lost.", Label("ExitPopup"));

        Program.Click("ExitPopup.OkBtn");
        Assert.Equal((GameManager.GameState.Title, "3", 1f), (Game.m_gameState, Label("LevelLabel"), Time.timeScale));
        Assert.Equal(1f, Game.m_levelLabel.transform.localScale.x);
        Assert.False(Named("ExitPopup").activeSelf);
        Assert.False(Host.quit);
    }

    [Fact]
    public void ExitOutOfPlayEndsTheSessionSavesAndQuitsAndCloseRestartsTime()
    {
        Program.Click("ExitPopup.Open");
        Assert.Equal("Quit the game?\nYour progress is saved.", Label("ExitPopup"));
        Program.Click("ExitPopup.CloseBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Named("ExitPopup").activeSelf);

        Save.keyCount = 8;
        Program.Click("ExitPopup.Open");
        Program.Click("ExitPopup.OkBtn");
        Assert.Contains("IGAWorksManager EndSession", Log);
        Assert.True(Host.quit);
        Restart();
        Assert.Equal(8, Save.keyCount);
    }

    [Fact]
    public void BottomMenuButtonsTurnOffAndOn()
    {
        BottonMenu menu = Find<BottonMenu>();
        void AssertButtons(bool enabled, UIButtonColor.State state) =>
            Assert.All(new[] { "m_invite", "m_achieve", "m_rank", "m_save", "m_load" }, name =>
                Assert.Equal((enabled, state), (Named(name).GetComponent<UIButton>().enabled, Named(name).GetComponent<UIButton>().state)));

        Program.Click("BottonMenu.ButtonOff");
        Assert.False(menu.m_gamecenter);
        AssertButtons(false, UIButtonColor.State.Disabled);

        Program.Click("BottonMenu.ButtonOn");
        Assert.True(menu.m_gamecenter);
        AssertButtons(true, UIButtonColor.State.Normal);
    }

    [Theory]
    [InlineData(11, 499, 1)]
    [InlineData(10, 0, 0)]
    [InlineData(11, 500, 0)]
    public void KeyEffectShowsAnInterstitialOnlyUnder500SpentPastLevel10(int level, int spent, int shown)
    {
        Save.gameLevel = level;
        Save.purchasedMoney = spent;
        Program.Click("KeyEffect.EndEffect");

        Assert.Equal(shown, Count("HZInterstitialAd.Show()"));
        Assert.False(Named("KeyEffect").activeSelf);
    }

    [Fact]
    public void EffectsHideTheirObjectsStartTheTitleAndRotate()
    {
        Program.Click("KeyEffect2.KeyNumber 3");
        Assert.Equal("+3", Label("KeyEffect2"));
        Program.Click("KeyEffect2.EndEffect");
        Program.Click("BoomEffect.EndEffect");
        Program.Click("LupinShield.EndShield");
        Assert.False(Named("KeyEffect2").activeSelf || Named("BoomEffect").activeSelf || Named("LupinShield").activeSelf);

        Game.m_gameState = GameManager.GameState.Play;
        Save.gameLevel = 4;
        Program.Click("TitleEffect.EndEffect");
        Assert.Equal((GameManager.GameState.Title, "4"), (Game.m_gameState, Label("LevelLabel")));

        Transform rotate = Named("Rotate").transform;
        float before = rotate.eulerAngles.y;
        Host.Run(1);
        Assert.Equal(before + 100, rotate.eulerAngles.y, 0.1);
    }

    [Fact]
    public void ReporterGUIDrawsTheReporterEachFrame()
    {
        Reporter reporter = Find<Reporter>();
        int drawn = reporter.drawnFrames;
        Host.Run(1);
        Assert.Equal(drawn + 50, reporter.drawnFrames);
    }
}
