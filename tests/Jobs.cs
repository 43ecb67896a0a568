/*
 * Plays the game end to end through the helpers of Play. Each test may first set static game
 * state, such as GameData values, a saved game through Saved, AdController.NoFill or
 * NewPlayControl.NewPlayer. It then drives the scene with text commands passed to Do (wait, tap,
 * press, move, release, key, pause, resume, show) or with StartGame, ShootUp and Settle. Finally
 * it checks the text these return, the view on MyCanvas.Main and the static fields of the game
 * classes. Program.SetupScene is called between steps where a test expects what a later launch
 * shows, such as a resumed game or the rating prompt on the third launch.
 */
using System;
using System.IO;
using System.Linq;
using com.batmobi;
using UnityEngine;

/// <summary>One test a job of the game, played from the start as a player would.</summary>
public class Jobs : Play
{
    /// <summary>
    /// Values set before the first frame are what the title reads, so BestRound shows the 7 set
    /// here.
    /// </summary>
    [Fact]
    public void LaunchOpensTheTitleBehindTheProtectImage()
    {
        GameData.BBTMaxRound = 7;
        GameData.BBTMaxScore = 99;
        // The protect image is up after the first frame and gone after the second.
        PlayerLoop.Frame();
        Assert.True(ProtectImage.Instance != null);
        PlayerLoop.Frame();
        Assert.True(ProtectImage.Instance == null);
        string screen = Do("show");
        Assert.Contains("view: MainMenuView(Clone)", screen);
        Assert.Contains("MainMenuView(Clone)/BestRound: 7", screen);
        Assert.Contains("MainMenuView(Clone)/ADReward [button]", screen);
        Assert.True(MainMenuView.Instance.soundImage.gameObject.activeSelf);
        Assert.False(MainMenuView.Instance.ballGO.activeSelf);
        // This first launch is counted once by ScoreGuideUtils.
        Assert.Equal(1, ScoreGuideUtils.OpenGametimes);
    }

    [Fact]
    public void StartGameOpensTheGameScreen()
    {
        // This is cleared here; the guide test does not touch it and gets the guided start.
        NewPlayControl.NewPlayer = false;
        GameData.BBTMaxScore = 42;
        string said = StartGame();
        string screen = Do("show");
        Assert.Contains("view: GameView2(Clone)", screen);
        Assert.Contains("GameView2(Clone)/Round: Round 1", screen);
        Assert.Contains("GameView2(Clone)/Best: 42", screen);
        Assert.Contains("GameView2(Clone)/Score: 0", screen);
        Assert.Contains("GameView2(Clone)/Coin: 0", screen);
        Assert.Equal(1, GameData.GameCount);
        // Starting a game already asks AdController to load the death video, as the returned text
        // shows.
        Assert.Contains("AdController: loadVideo " + AppUtils.death_video_id, said);
        Assert.NotEmpty(GameControl2.Instance.boxes);
    }

    [Fact]
    public void TheGuideEndsAfterTheBrickTheGreenBallAndALastShot()
    {
        // Each step waits for the next tip: the first shot goes straight up, and the second is
        // aimed rather than straight up.
        StartGame();
        Assert.Contains("Guide/Tips: Slide down to shoot", Do("wait 1", "show"));
        ShootUp(1);
        Settle();
        Assert.Contains("Guide/Tips: Try to shoot the combo tool", Do("wait 2", "show"));
        ShootAt(0, 400, 1);
        Settle();
        Assert.Contains("Now start your journey", Do("show"));
        // The second guided volley must leave two balls.
        Assert.Equal(2, GameControl2.Instance.balls.Count);
        ShootUp(1.5f);
        // The third shot freezes time (timeScale 0) until FlashSpeed is tapped; after that the
        // guide is over.
        Assert.Equal(0, Time.timeScale);
        Do("tap FlashSpeed", "wait 3");
        Assert.False(NewPlayControl.NewPlayer);
        // passRow starts at 1 (see the replay test) and rises once per volley, so three volleys
        // give 4.
        Assert.Equal(4, GameControl2.Instance.passRow);
        Assert.DoesNotContain("Guide/", Do("show"));
    }

    [Fact]
    public void AShotDamagesBricksScoresAndBringsTheNextRow()
    {
        Saved(1, 1, "1|3|3|3|Box2\n");
        StartGame();
        // A drag straight down from (360, 300) to (360, 100), in the middle of the 720-pixel-wide
        // screen, shows the aiming pointer and one ball to shoot.
        string aiming = Do("press 360 300", "move 360 100", "show");
        Assert.True(GameControl2.Instance.shotPointer.gameObject.activeSelf);
        Assert.Contains("Board/BallNum: x1", aiming);
        Do("release", "wait 4");
        // After one volley of one ball, the first brick has hp 2 and the score is 1. The next row
        // has also come (passRow 2), and every ball is back among readyBalls.
        Assert.Equal(2, GameControl2.Instance.boxes[0].hp);
        Assert.Equal(1, GameControl2.Instance.score);
        Assert.Equal(2, GameControl2.Instance.passRow);
        Assert.Equal(GameControl2.Instance.balls, GameControl2.Instance.readyBalls);
        Assert.Contains("GameView2(Clone)/Score: 1", Do("show"));
        // The first line of the progress file must read 2, the same as passRow.
        Assert.Equal("2", File.ReadLines(Application.persistentDataPath + "/GameProgress").First());
    }

    [Fact]
    public void ATriangleThatBurstsCountsAKill()
    {
        Saved(1, 1, "1|3|1|1|Box3-1\n");
        StartGame();
        // The "sound: bomb" line comes from the AudioSource stub, which prints the clip name
        // instead of playing it.
        string said = ShootUp(2);
        Assert.Contains("sound: bomb", said);
        Assert.Equal(1, GameData.KillTriangles);
        Assert.DoesNotContain(GameControl2.Instance.boxes, b => b.Y == 1);
    }

    [Fact]
    public void PickupsGiveABallAndACoin()
    {
        Saved(1, 1, "", "1|3|2\n0|3|1\n");
        StartGame();
        // One volley collects both pickups: one coin, and a second ball that is already ready for
        // the next shot.
        ShootUp(6);
        Assert.Equal(1, GameData.Coin);
        Assert.Equal(2, GameControl2.Instance.balls.Count);
        Assert.Equal(2, GameControl2.Instance.readyBalls.Count);
    }

    [Fact]
    public void TheFlashMarkSpeedsUpALongVolley()
    {
        Saved(1, 60, "");
        StartGame();
        ShootUp(4);
        // The flash mark is still hidden 4 s into the volley and turns white 1.5 s later.
        Assert.False(GameControl2.Instance.flashImage.gameObject.activeSelf);
        Do("wait 1.5");
        Assert.Equal(Color.white, GameControl2.Instance.flashImage.color);
        Do("tap FlashSpeed");
        // Tapping it runs time five times faster. The following "wait 5" steps 300 frames of 1/60
        // s, up to 25 s of game time at scale 5, enough to end the volley and set the scale back
        // to 1.
        Assert.Equal(5, Time.timeScale);
        Do("wait 5");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, GameControl2.Instance.passRow);
    }

    /// <summary>
    /// A text snapshot of the board: each brick, each enabled pickup, then passRow, score and ball
    /// count. Two snapshots are compared across a new scene setup.
    /// </summary>
    static string Board() => string.Join(";", GameControl2.Instance.boxes.Select(b => $"{b.X},{b.Y},{b.hp},{b.name}"))
        + "|" + string.Join(";", GameControl2.Instance.props.Where(p => p.enabled).Select(p => $"{p.X},{p.Y},{p.propType}"))
        + $"|{GameControl2.Instance.passRow},{GameControl2.Instance.score},{GameControl2.Instance.balls.Count}";

    [Fact]
    public void AnInterruptedGameIsResumed()
    {
        NewPlayControl.NewPlayer = false;
        StartGame();
        ShootUp(1);
        Settle();
        string before = Board();
        // The board after setting the scene up again and starting must equal the one before, down
        // to hp, score and ball count.
        Program.SetupScene();
        StartGame();
        Assert.Equal(before, Board());
    }

    [Fact]
    public void PauseStopsTimeUntilResume()
    {
        NewPlayControl.NewPlayer = false;
        StartGame();
        ShootUp(0.3f);
        Do("tap Pause");
        Assert.IsType<GamePauseView2>(MyCanvas.Main.CurrentView);
        // The ball's local position is taken while paused. It must not change over 1 s of waiting,
        // and it must change within 0.1 s of Resume.
        Vector3 at = GameControl2.Instance.balls[0].transform.localPosition;
        Do("wait 1");
        Assert.Equal(at, GameControl2.Instance.balls[0].transform.localPosition);
        Do("tap Resume", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(at, GameControl2.Instance.balls[0].transform.localPosition);
        Do("tap Pause", "tap BackToTitle", "wait 1");
        Assert.IsType<MainMenuView>(MyCanvas.Main.CurrentView);
    }

    /// <summary>A saved game whose lowest row is six rows down: the next volley ends it.</summary>
    void NearTheFloor(bool revived = false)
    {
        Saved(10, 1, "4|3|50|50|Box2\n", revived: revived);
        StartGame();
        ShootUp(3);
    }

    [Fact]
    public void GameOverShowsTheResultsAndClearsTheProgress()
    {
        NearTheFloor();
        // The results view is already open right after the final volley.
        Assert.IsType<GameSettlementView2>(MyCanvas.Main.CurrentView);
        Do("wait 1.5");
        string screen = Do("show");
        Assert.Contains("GameSettlementView2(Clone)/Score: 1", screen);
        Assert.Contains("GameSettlementView2(Clone)/Round: 10", screen);
        Assert.Contains("GameSettlementView2(Clone)/BestScore: 1", screen);
        // At first only Revive is offered; after four more seconds Replay and Home replace it.
        Assert.Contains("GameSettlementView2(Clone)/Revive [button]", screen);
        Assert.DoesNotContain("/Replay", screen);
        // The score of 1 becomes the new best, and the saved progress file is deleted.
        Assert.Equal(1, GameData.BBTMaxScore);
        Assert.False(File.Exists(Application.persistentDataPath + "/GameProgress"));
        screen = Do("wait 4", "show");
        Assert.DoesNotContain("/Revive", screen);
        Assert.Contains("GameSettlementView2(Clone)/Replay [button]", screen);
        Assert.Contains("GameSettlementView2(Clone)/Home [button]", screen);
    }

    [Fact]
    public void EachGameShowsItsOwnCombo()
    {
        Saved(10, 20, "4|3|500|500|Box2\n");
        StartGame();
        ShootUp(5.5f);
        // The trailing newline makes the match exact, so 20 cannot match 200, and below, 1 cannot
        // match 10 or 12.
        Assert.Contains("GameSettlementView2(Clone)/Combo: 20\n", Do("wait 1.5", "show"));
        // The second game, reached through Home, must show its own combo of 1 and not the 20 left
        // from the first.
        Do("wait 4", "tap Home", "wait 2");
        NearTheFloor();
        Assert.Contains("GameSettlementView2(Clone)/Combo: 1\n", Do("wait 1.5", "show"));
    }

    [Fact]
    public void AVideoRevivesOnceThenTheRunEnds()
    {
        NearTheFloor();
        // A watched video puts the player back in the game and counts one revive; the next end
        // offers no Revive.
        Do("tap Revive", "wait 0.5");
        Assert.IsType<GameView2>(MyCanvas.Main.CurrentView);
        Assert.Equal(1, GameData.ReviveCount);
        ShootUp(4);
        string screen = Do("show");
        Assert.Contains("view: GameSettlementView2(Clone)", screen);
        Assert.DoesNotContain("/Revive", screen);
        Assert.Empty(GameControl2.Instance.boxes);
        Do("tap Home", "wait 1");
        Assert.IsType<MainMenuView>(MyCanvas.Main.CurrentView);
    }

    [Fact]
    public void AFailedVideoEndsTheRun()
    {
        // With NoFill set the video fails. Revive then gives the ad-failed statistic and a DoOver
        // line, no revive, and the Replay button.
        AdController.NoFill = true;
        NearTheFloor();
        string said = Do("tap Revive", "wait 1.5");
        Assert.Contains("Statistic: 获取广告失败 2", said);
        Assert.Contains("DoOver", said);
        Assert.Equal(0, GameData.ReviveCount);
        Assert.Contains("GameSettlementView2(Clone)/Replay [button]", Do("show"));
    }

    [Fact]
    public void TheResultsScreenTogglesSoundAndReplays()
    {
        // The game starts as already revived. After Replay, the new game starts at passRow 1 with
        // revived cleared.
        NearTheFloor(revived: true);
        Do("wait 1.5", "tap Sound");
        Assert.False(SoundManager.SoundState);
        // Tapping Share and GameCenter first must not keep Replay from starting a new game.
        Do("tap Share", "tap GameCenter", "tap Replay", "wait 1.5");
        Assert.IsType<GameView2>(MyCanvas.Main.CurrentView);
        Assert.Equal(1, GameControl2.Instance.passRow);
        Assert.False(GameControl2.Instance.revived);
    }

    [Fact]
    public void TheShopSellsSkinsAndGivesCoinsForAVideo()
    {
        // With no coins, buying ball3 leaves Coin at 0 and the coin text scaled away from 1.
        Do("wait 0.5", "tap Shop", "wait 1", "tap ball3/Buy");
        Assert.Equal(0, GameData.Coin);
        Assert.NotEqual(Vector3.one, ShopView.Instance.coinText.transform.localScale);
        Do("tap AdReward", "tap Pay200", "wait 1");
        // The video pays 20 coins, then locks the reward, showing 3h 59m left and the button off.
        Assert.Equal(20, GameData.Coin);
        Assert.Contains("AdReward/Remain: Remain 3h 59m to unlock", Do("show"));
        Assert.Contains("AdReward [button] [off]", Do("show"));
        GameData.ChangeCoin(230);
        Do("tap ball3/Buy");
        // There are 20 + 230 = 250 coins before the purchase and 50 after, so ball3 costs 200.
        // SelectTheme becomes 1 << 2, that is 4.
        Assert.Equal(50, GameData.Coin);
        Assert.Equal(1 << 2, GameData.SelectTheme);
        Assert.Contains("Items/ball3/Selected: Selected", Do("show"));
        Do("tap ReturnLastView", "wait 1", "tap StartGame", "wait 1.5");
        // A new game draws its balls with the ball3 sprite.
        Assert.Equal("ball3", GameControl2.Instance.balls[0].ballImage.sprite.name);
    }

    [Fact]
    public void AchievementsShowProgressAndUnlockInTurn()
    {
        GameData.BBTMaxRound = 60;
        GameData.BBTMaxScore = 125;
        Do("wait 0.5", "tap Rank", "wait 1");
        string screen = Do("show");
        Assert.Contains("RankView(Clone)/Round/Num: 50", screen);
        Assert.Contains("RankView(Clone)/Round2/Num: 100", screen);
        // Image.fillAmount clamps to 0..1, so the best round 60 against the first target of 50
        // shows 1 rather than 1.2, and 60 against 100 shows 0.6.
        Assert.Equal(0.25f, Item("MaxScore").progressImage.fillAmount);
        Assert.Equal(1f, Item("Round").progressImage.fillAmount);
        Assert.Equal(0.6f, Item("Round2").progressImage.fillAmount);
        Do("tap ReturnLastView", "wait 1");
        GameData.BBTMaxRound = 10;
        Do("tap Rank", "wait 1");
        // With the best round back at 10, below the first target, the second round achievement is
        // not listed.
        Assert.DoesNotContain("Round2", Do("show"));
    }

    [Fact]
    public void SoundTurnsOffAndOnFromTheTitle()
    {
        Do("wait 0.5", "tap Sound");
        Assert.False(SoundManager.SoundState);
        Assert.False(MainMenuView.Instance.soundImage.gameObject.activeSelf);
        // No "sound:" line may appear while starting a game and shooting once with sound off.
        Assert.DoesNotContain("sound:", Do("tap StartGame", "wait 1.5") + ShootUp());
        Do("tap Pause", "tap BackToTitle", "wait 1", "tap Sound");
        Assert.True(SoundManager.SoundState);
        Assert.True(MainMenuView.Instance.soundImage.gameObject.activeSelf);
    }

    [Fact]
    public void TheDailyVideoGivesCoinsOnceADay()
    {
        Do("wait 0.5", "tap ADReward");
        // The daily video pays 20 coins and swaps the reward button for the ball. After the scene
        // is set up again, the button is gone.
        Assert.Equal(20, GameData.Coin);
        Assert.False(MainMenuView.Instance.rewardGO.activeSelf);
        Assert.True(MainMenuView.Instance.ballGO.activeSelf);
        Program.SetupScene();
        Assert.DoesNotContain("ADReward", Do("wait 0.5", "show"));
    }

    [Fact]
    public void ShareFromTheTitleSaysComingSoon()
    {
        Assert.Contains("Toast: Coming soon!", Do("wait 0.5", "tap Share"));
    }

    [Fact]
    public void TheRatingPromptOpensOnTheThirdLaunch()
    {
        // This is the first launch, then two more come through Program.SetupScene. The prompt is
        // missing on the second and present on the third, with Confirm off.
        Do("wait 0.5");
        Program.SetupScene();
        Assert.DoesNotContain("ScoreDialog", Do("wait 0.5", "show"));
        Program.SetupScene();
        Assert.Contains("ScoreDialog(Clone)/OnClickConfirm [button] [off]", Do("wait 0.5", "show"));
        // Tapping the third image and then Confirm closes the prompt, opens the feedback dialog
        // and sets the next prompt to game 8.
        string screen = Do("tap OnClickImage_3", "tap OnClickConfirm", "show");
        Assert.Contains("FeedbackDialog(Clone)/Title: Help us to improve", screen);
        Assert.DoesNotContain("ScoreDialog", screen);
        Assert.Equal(8, ScoreGuideUtils.NextOpenGameNum);
        Assert.Contains("Activity: startActivity", Do("tap OnClickRateBtn"));
    }

    [Fact]
    public void TheBackKeyOnTheTitleQuits()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        // Application.Quit in the stub only raises quitting, so the test listens to that event.
        // The handler is removed again because the event is static and would outlive this test.
        Application.quitting += onQuit;
        Do("wait 0.5", "key Escape");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void LeavingTheAppIsHeard()
    {
        NewPlayControl.NewPlayer = false;
        StartGame();
        // Going to the background sends a statistic and tells IronSource; coming back sends no
        // second statistic.
        string said = Do("pause");
        Assert.Contains("Statistic: 切出游戏 2", said);
        Assert.Contains("IronSource: onApplicationPause True", said);
        Assert.DoesNotContain("切出游戏", Do("resume"));
    }

    [Fact]
    public void StatisticsReachTheService()
    {
        // The launch, the Rank visit and the Shop tap each reach the statistics service, as the
        // returned text shows.
        string said = Do("wait 0.5", "tap Rank", "wait 1", "tap ReturnLastView", "wait 1", "tap Shop");
        Assert.Contains("Statistic: 程序启动 2", said);
        Assert.Contains("Statistic: 任务点击 2", said);
        Assert.Contains("Statistic: 商城点击 2", said);
    }
}
