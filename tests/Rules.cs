/*
 * Exercises single rules of the game on top of the Play base, which resets static fields and
 * rebuilds the scene before each test. Some tests call game methods directly and check the fields
 * they change. Others seed the progress files with Saved, call StartGame so those files are
 * loaded, then drive play with typed commands such as ShootUp and wait, and read the results from
 * GameControl2 or from the text that "show" prints. Shooting needs StartGame first, because
 * ShootAt aims from the first ready ball.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class Rules : Play
{
    [Fact]
    public void ChangeCoinCreditsAlwaysAndChargesOnlyWhatIsCovered()
    {
        GameData.Coin = 50;
        // A charge of 80 against 50 coins is refused as a whole, so neither Coin nor SpendCoins
        // moves.
        GameData.ChangeCoin(-80);
        Assert.Equal(50, GameData.Coin);
        Assert.Equal(0, GameData.SpendCoins);
        // A charge equal to the balance is allowed and empties it, moving all 50 into SpendCoins.
        GameData.ChangeCoin(-50);
        Assert.Equal(0, GameData.Coin);
        Assert.Equal(50, GameData.SpendCoins);
        GameData.ChangeCoin(30);
        Assert.Equal(30, GameData.Coin);
        Assert.Equal(30, GameData.GainCoins);
    }

    [Fact]
    public void ColoursConvertBetweenHexAndTheHueWheel()
    {
        Color orange = GameData.H2C("#FF8000");
        Assert.Equal(new Color(1, 128 / 255f, 0), orange);
        Assert.Equal("#FF8000", GameData.C2H(orange));
        // A quarter turn of the wheel gives full green with half red, printed as #80FF00.
        Assert.Equal("#80FF00", GameData.C2H(GameData.GradientColor(0.25f)));
        // The wheel repeats every 1, so 1.25 equals 0.25 and -0.25 equals 0.75.
        Assert.Equal(GameData.GradientColor(0.25f), GameData.GradientColor(1.25f));
        Assert.Equal(GameData.GradientColor(0.75f), GameData.GradientColor(-0.25f));
        Assert.Equal(new Color(0.3f, 1, 1), GameData.GradientColor(0.5f, 0.3f, 1));
    }

    [Fact]
    public void OwnedThemeCountCountsTheFirstEighteenBits()
    {
        // Bits 0, 2 and 17 fall within the first eighteen, while bit 18 does not, so the count is
        // 3.
        GameData.ThemeList = 0b101 | 1 << 17 | 1 << 18;
        Assert.Equal(3, GameData.OwnedThemeCount);
    }

    [Fact]
    public void ProgressFilesWithWindowsLineEndsAndASplitPropLoad()
    {
        // The box row gives Y=2, X=1, maxHP=4 and hp=3, and ends in a carriage return that loading
        // has to drop.
        Saved(2, 3, "2|1|4|3|Box3-2\r\n");
        // This overwrites the empty prop file from Saved with one row whose third field, 5,
        // matches the split-prop row in SplitBallsAreFakesThatLeaveAtTheFloor.
        File.WriteAllText(Application.persistentDataPath + "/GameProgressProp", "1|5|5\r\n");
        StartGame();
        Box2 box = GameControl2.Instance.boxes.Single();
        Assert.Equal("Box3-2(Clone)", box.name);
        Assert.Equal((1, 2, 4, 3), (box.X, box.Y, box.maxHP, box.hp));
        Assert.True(GameControl2.Instance.hasSplitTool);
        Assert.Equal((2, 3), (GameControl2.Instance.passRow, GameControl2.Instance.balls.Count));
        GameData.SaveGameProgress();
        // Saving writes the row back without the carriage return.
        Assert.Equal("2|1|4|3|Box3-2", File.ReadAllText(Application.persistentDataPath + "/GameProgressBox").Trim());
    }

    [Fact]
    public void TheCanvasHistoryGoesBackOverClosedViews()
    {
        Do("wait 0.5");
        MyCanvas canvas = MyCanvas.Main;
        canvas.IntoView(ShopView.Info);
        // Opening the shop closes the main menu rather than keeping it open underneath, yet the
        // menu stays in the history.
        PlayerLoop.Frame();
        Assert.True(MainMenuView.Current == null);
        canvas.IntoView(RankView.Info);
        PlayerLoop.Frame();
        // The history now holds menu, shop and rank.
        Assert.Equal(3, canvas.Histroy.Count);
        canvas.ReturnLastView();
        PlayerLoop.Frame();
        Assert.IsType<ShopView>(canvas.CurrentView);
        Assert.Equal(2, canvas.Histroy.Count);
        canvas.IntoView(RankView.Info);
        PlayerLoop.Frame();
        // ReturnTo drops every entry above the named view, and ReturnRoot below also clears the
        // open views back to the menu.
        canvas.ReturnTo(View<MainMenuView>.Info);
        PlayerLoop.Frame();
        Assert.IsType<MainMenuView>(canvas.CurrentView);
        Assert.Single(canvas.Histroy);
        canvas.IntoView(ShopView.Info);
        PlayerLoop.Frame();
        canvas.IntoView(RankView.Info);
        PlayerLoop.Frame();
        canvas.ReturnRoot();
        PlayerLoop.Frame();
        Assert.IsType<MainMenuView>(canvas.CurrentView);
        Assert.Single(canvas.Views);
        Assert.Single(canvas.Histroy);
        // The three taps run with no wait between them, and they are expected to leave only one
        // view above the menu.
        Do("wait 1", "tap Shop", "tap Shop", "tap Rank", "wait 1");
        Assert.Equal(2, canvas.Histroy.Count);
    }

    [Fact]
    public void CallBacksAreFetchedOnceAndRunInOrder()
    {
        var info = new CallBackInfo();
        string ran = "";
        info.Add("a", () => ran += "1");
        // Two callbacks under one key both run, in the order they were added, and running an
        // unknown key does nothing.
        info.Add("a", () => ran += "2");
        info.Run("a");
        info.Run("missing");
        Assert.Equal("12", ran);
        string key = CallBackManager.Set(info);
        // Passing false reads the entry and leaves it stored. The plain call removes it, so the
        // next call no longer returns the same object.
        Assert.Same(info, CallBackManager.Get(key, false));
        Assert.Same(info, CallBackManager.Get(key));
        Assert.NotSame(info, CallBackManager.Get(key));
    }

    [Fact]
    public void PraiseComesOnceAsTheComboCrossesEachLevel()
    {
        Saved(1, 1, "");
        StartGame();
        GameControl2 game = GameControl2.Instance;
        // One step from the starting combo shows no combo tag.
        game.AddCombo();
        Assert.DoesNotContain("ComboTag", Do("show"));
        game.combo = 7;
        // Going from 7 to 8 crosses a level, so both the praise and the count appear.
        game.AddCombo();
        string screen = Do("show");
        Assert.Contains("EvaluateTag(Clone)/Text: GREAT!", screen);
        Assert.Contains("ComboTag(Clone)/Text: 8", screen);
        Do("wait 2");
        // After the tags fade, going from 8 to 9 crosses no level and brings no new praise.
        game.AddCombo();
        Assert.DoesNotContain("EvaluateTag", Do("show"));
    }

    [Fact]
    public void PositionsMapToRowsAndColumnsRoundingAwayFromZero()
    {
        Assert.Equal(3, GameControl2.Pos2Row(new Vector2(0, 650)));
        Assert.Equal(-7, GameControl2.Pos2Row(new Vector2(0, -250)));
        // Columns grow as x falls: -300 maps to column 6 and 260 to column 0.
        Assert.Equal(6, GameControl2.Pos2Col(new Vector2(-300, 0)));
        Assert.Equal(0, GameControl2.Pos2Col(new Vector2(260, 0)));
    }

    [Fact]
    public void TheShopVideoLockCountsDownOpenAndAway()
    {
        GameData.VideoAvailable = 0;
        GameData.RemainHour = 3;
        GameData.RemainMinute = 59;
        // LastDate is stored as a tick count. 3h59m minus the 90 minutes since then leaves 2h29m.
        GameData.LastDate = DateTime.Now.AddMinutes(-90).Ticks.ToString();
        Do("wait 0.5", "tap Shop", "wait 1");
        Assert.Contains("Remain 2h 29m to unlock", Do("show"));
        Do("pause");
        GameData.LastDate = DateTime.Now.AddMinutes(-28).Ticks.ToString();
        // On resume, the 28 minutes since the new LastDate are taken off again: 2h29m minus 28m
        // leaves 2h1m.
        Do("resume");
        Assert.Contains("Remain 2h 1m to unlock", Do("show"));
        // Each 61-second wait takes one minute off the lock.
        Do("wait 61");
        Assert.Contains("Remain 2h 0m to unlock", Do("show"));
        Do("wait 61");
        Assert.Contains("Remain 1h 59m to unlock", Do("show"));
        GameData.RemainHour = 0;
        GameData.RemainMinute = 1;
        // Once the last minute runs out, the video unlocks and the shop shows its reward button.
        Do("wait 61");
        Assert.Equal(1, GameData.VideoAvailable);
        Assert.Contains("ShopView(Clone)/AdReward [button]\n", Do("show"));
    }

    [Fact]
    public void SkinsAreBitsAndOnlyOwnedOnesOrRandomCanBeChosen()
    {
        GameData.ThemeList = 0b1011;
        Do("wait 0.5", "tap Shop", "wait 1");
        ShopThemeItem[] items = ShopView.Instance.themeItems;
        // Clearing hasBuy on item 1 clears bit 1, turning 0b1011 into 0b1001.
        items[1].hasBuy = false;
        Assert.Equal(0b1001, GameData.ThemeList);
        // Item 4 is not owned, so the selection stays at bit 0. Item 12 is taken below even though
        // bit 12 is not set.
        items[4].Select();
        Assert.Equal(1, GameData.SelectTheme);
        items[12].Select();
        Assert.Equal(1 << 12, GameData.SelectTheme);
        GameData.ThemeList = 0b110;
        Do("tap ReturnLastView", "wait 1", "tap StartGame", "wait 1.5");
        // With only bits 1 and 2 owned, the game is expected to start with ball theme 2.
        Assert.Equal(2, GameControl2.Instance.ballThemeIndex);
    }

    [Fact]
    public void AchievementProgressReadsItsOwnStatistic()
    {
        GameData.ThemeList = 0b111;
        GameData.PurchaseAmount = 2.99f;
        GameData.KillTriangles = 25;
        Do("wait 0.5", "tap Rank", "wait 1");
        float Progress(string name) => Item(name).Progress;
        Assert.Equal(1f, Progress("Skins"));
        // The purchase progress is compared to three decimal places because 2.99 is a float.
        Assert.Equal(1f, Progress("Purchase"), 3);
        Assert.Equal(0.25f, Progress("Triangles"));
        Assert.Equal(0f, Progress("MaxCombo"));
    }

    [Fact]
    public void TheRatingPromptIsPutOffOrStoppedAsRated()
    {
        ScoreGuideUtils.OpenGametimes = 2;
        Program.SetupScene();
        // Closing the prompt at open 2 puts it off until open 8, and "Later" at open 7 puts it off
        // until 13. Both are six opens ahead.
        Do("wait 0.5", "tap OnClickClose");
        Assert.Equal(8, ScoreGuideUtils.NextOpenGameNum);
        ScoreGuideUtils.OpenGametimes = 7;
        Program.SetupScene();
        Do("wait 0.5", "tap OnClickImage_5", "tap OnClickConfirm");
        // A five-star rating keeps the prompt enabled and leads to the feedback dialog. Ratings of
        // 4 and 2 switch it off.
        Assert.True(ScoreGuideUtils.CanShowScoreGuide);
        Assert.Contains("FeedbackDialog(Clone)/Title: Enjoying the game?", Do("show"));
        Do("tap OnClickLaterBtn");
        Assert.Equal(13, ScoreGuideUtils.NextOpenGameNum);
        ScoreGuideUtils.OpenGametimes = 12;
        Program.SetupScene();
        Do("wait 0.5", "tap OnClickImage_4", "tap OnClickConfirm");
        Assert.False(ScoreGuideUtils.CanShowScoreGuide);
        ScoreGuideUtils.OpenGametimes = 2;
        ScoreGuideUtils.NextOpenGameNum = 3;
        ScoreGuideUtils.CanShowScoreGuide = true;
        Program.SetupScene();
        Do("wait 0.5", "tap OnClickImage_2", "tap OnClickConfirm");
        Assert.False(ScoreGuideUtils.CanShowScoreGuide);
    }

    [Fact]
    public void AMissedGuideShotRepeatsTheHint()
    {
        StartGame();
        // A guide ball reaching the floor shows the miss hint and leaves the guide at step 1.
        NewPlayControl.OnGuideBallBottomTrigger();
        Assert.Contains("Guide/Tips: You missed it. Try hit the brick.", Do("show"));
        Assert.Equal(1, NewPlayControl.step);
    }

    [Fact]
    public void ClearRowAndClearColumnDamageTheirLines()
    {
        Saved(3, 1, "3|3|10|10|Box2\n0|0|10|10|Box2\n", "1|3|4\n0|3|3\n");
        StartGame();
        ShootUp(4);
        // Both boxes start at 10 hp. They lose 3 and 2, and the score of 5 equals the total
        // damage.
        Assert.Equal(new[] { 7, 8 }, GameControl2.Instance.boxes.Take(2).Select(b => b.hp));
        Assert.Equal(5, GameControl2.Instance.score);
        Assert.All(GameControl2.Instance.props.Where(p => p.hitCount > 0), p => Assert.False(p.enabled));
    }

    [Fact]
    public void APopUpBallBouncesOffTheFloorUntilThePropFades()
    {
        Saved(1, 1, "", "0|3|6\n");
        StartGame();
        Prop popUp = GameControl2.Instance.props.Single();
        ShootUp(12);
        // The pop-up prop lasts for five floor bounces, and then the turn ends with the ball back
        // to white.
        Assert.Equal(5, popUp.hitCount);
        Assert.Equal(2, GameControl2.Instance.passRow);
        Assert.Equal(Color.white, GameControl2.Instance.balls[0].ballImage.color);
    }

    [Fact]
    public void SplitBallsAreFakesThatLeaveAtTheFloor()
    {
        Saved(1, 1, "", "0|3|5\n");
        StartGame();
        ShootUp(1);
        Assert.Contains(GameControl2.Instance.balls, b => b.isFaker);
        // After six more seconds only the real ball is left, and the next turn has begun.
        Do("wait 6");
        Assert.Single(GameControl2.Instance.balls);
        Assert.Equal(2, GameControl2.Instance.passRow);
    }

    [Fact]
    public void ReduceBallTakesABallButNeverTheLast()
    {
        Saved(1, 2, "", "0|3|8\n");
        StartGame();
        ShootUp();
        // Of the two balls, one is taken, and the one left is ready for the next shot.
        Assert.Single(GameControl2.Instance.balls);
        Assert.Single(GameControl2.Instance.readyBalls);
        Assert.Equal(2, GameControl2.Instance.passRow);
    }

    [Fact]
    public void ABallStuckGoingSidewaysGetsAScatter()
    {
        Saved(1, 1, "");
        StartGame();
        Ball2 ball = GameControl2.Instance.balls[0];
        ball.transform.localPosition = Vector3.zero;
        // A purely horizontal velocity from the centre is expected to get a scatter prop placed at
        // column 0 or 6, which the ball then hits.
        ball.rb2D.velocity = new Vector2(5, 0);
        Do("wait 6");
        Prop scatter = GameControl2.Instance.props.Single(p => p.propType == Prop.PropType.Scatter);
        Assert.Contains(scatter.X, new[] { 0, 6 });
        Assert.True(scatter.hitCount > 0);
    }
}
