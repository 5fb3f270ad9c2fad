/*
 * Plays whole jobs of the game through Play: each test issues text commands with Do, which fails
 * the test when a command answers with anything but null. It then asserts on the live components,
 * the saved ObscuredPrefs values and the lines the game logged. Prefs are written before the
 * command that reads them, such as a reload with ReTry. StartRun, Roll and FallInAHole chain the
 * commands that bring a run to its launch, a pin box and a death. The waits between commands give
 * the game's timers room to finish.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played from the example's scene.</summary>
public class JobTests : Play
{
    [Fact]
    public void LoadingBuildsThePoolsAndShowsTheSavedState()
    {
        // The saved total is 168, yet the label below must read 45: in these tests the coin labels
        // show the saved count less 123, as the coin test also bears (124 shows 1, 123 shows 0).
        ObscuredPrefs.SetInt("COIN_COUNT", 123 + 45);
        ObscuredPrefs.SetInt("CHOICED_STAGE", 1);
        ObscuredPrefs.SetInt("OPEN_STAGE_1", 1);
        ObscuredPrefs.SetInt("STAR_NUM_0", 3);
        // The reload reads the prefs set above, and the short wait lets the scene's start-up run
        // before the pools are counted.
        Do("call SceneControl.ReTry", "wait 0.1");

        Assert.Equal(40, GameManager.railBoxPool.Count);
        Assert.All(GameManager.coinBoxPool, pool => Assert.Equal(24, pool.Count));
        Assert.Equal("45", gm.modeWindowCoinLabel.text);
        Assert.True(gm.stageChoiceBox[1].activeSelf);
        // Stage 1 is open, so the locks on stages 0 and 1 are hidden and the three after them stay
        // shown.
        Assert.Equal(new[] { false, false, true, true, true }, gm.stageLock.Select(l => l.activeSelf));
        // Three saved stars for stage 0 pick the sprite named ThreeStars.
        Assert.Equal("ThreeStars", gm.stageStar[0].sprite.name);
        Assert.True(gm.gameModeToggle[0].isOn);
    }

    [Fact]
    public void ChoosingAModeSetsTheTogglesAndTheVisuals()
    {
        // Each mode has its own skybox here: mode 1 gives Skybox1 and mode 2 gives Skybox2.
        Do("call GameManager.ModeNumSet 1");
        Assert.True(gm.gameModeToggle[1].isOn);
        Assert.False(gm.gameModeToggle[0].isOn);
        Assert.Equal("Skybox1", RenderSettings.skybox.name);

        Do("call GameManager.ModeNumSet 2");
        // Mode 2 shows window 10 in place of window 0.
        Assert.True(ui.window[10].activeSelf);
        Assert.False(ui.window[0].activeSelf);
        Assert.Equal("Skybox2", RenderSettings.skybox.name);

        // After mode 2, the reset leaves the static mode at 1, not at 0.
        Do("call GameManager.ModeReset");
        Assert.Equal(1, GameManager.gameMode);
    }

    [Fact]
    public void TheFirstTapChoosesAStageTheSecondStartsIt()
    {
        ObscuredPrefs.SetInt("OPEN_STAGE_1", 1);
        // The stage is first opened in the prefs, and StageOpenCheck must read it before stage 1
        // can be chosen.
        Do("call GameManager.StageOpenCheck", "call GameManager.ModeNumSet 2", "call GameManager.ChoiceStage 1");
        Assert.True(gm.stageChoiceBox[1].activeSelf);
        Assert.False(gm.stageChoiceBox[0].activeSelf);
        Assert.Equal(1, ObscuredPrefs.GetInt("CHOICED_STAGE", 0));
        // A first tap only marks and saves the choice; the camera stays off until the same stage
        // is tapped again.
        Assert.False(cam.enabled);

        Do("call GameManager.ChoiceStage 1");
        Assert.True(cam.enabled);
        // Only stage 1 is open, so stage 2 keeps its lock and has no button.
        Assert.True(gm.stageLock[2].activeSelf);
        Assert.False(gm.stageButton[2].activeSelf);
    }

    [Fact]
    public void TheIntroLaunchesTheBallAfterSixSeconds()
    {
        // At 5.9 s the ball has not moved; by 7 s it runs near mode 0's speed of 20 along z.
        Do("call GameManager.ModeNumCheck 0", "wait 5.9");
        Assert.Equal(0, body.velocity.z);

        Do("wait 1.1");
        Assert.InRange(body.velocity.z, 19, 21);
        Assert.Equal(20, ball.modeSpeed);
        Assert.All(cam.startRailBox.Take(3), box => Assert.True(box.activeSelf));
        Assert.True(ui.tutorialWindow.activeSelf);
        // During the intro the view is wider than 100 degrees, and six seconds later it is back at
        // 60.
        Assert.True(view.fieldOfView > 100);

        Do("wait 6");
        Assert.Equal(60, view.fieldOfView);
    }

    [Fact]
    public void TheBallSteersHoldsItsSpeedAndTheCameraFollows()
    {
        StartRun(0);
        // Steering right for a second moves the ball to x > 0 while its forward speed stays near
        // 20.
        Do("wait 4", "call PlayerControl.DirectionSet 1", "wait 1");
        Assert.True(ball.transform.position.x > 0);
        Assert.InRange(body.velocity.z, 19, 21.5);
        // The gauge is the distance run over stage 0's length of 1500, and the label shows its
        // whole percent: z 300 gives 0.2 and "20%".
        Assert.Equal(ball.transform.position.z / 1500, ball.stageGauge.value, 2);
        Assert.Equal((int)(ball.stageGauge.value * 100) + "%", ball.progressLabel.text);
        // The camera stays 2 units behind the ball on z.
        Assert.Equal(ball.transform.position.z - 2, cam.transform.position.z, 2);

        Do("set PlayerControl.tilt true", "tilt -0.5", "wait 0.1");
        // With tilt on, a tilt of -0.5 gives a sideways speed of -7.5, which is 15 per unit of
        // tilt.
        Assert.Equal(-7.5, body.velocity.x, 3);

        Do("touch RailBox", "wait 0.2", "touch CrushJone");
        // Touching CrushJone after a rail box starts a camera shake.
        Assert.True(cam._shake > 0);
        Do("tap 100 200");
        Assert.True(gm.touchCircle[0].gameObject.activeSelf);
        // A tap shows the first touch circle at the tapped screen point, with z at 0.
        Assert.Equal(new Vector3(100, 200, 0), gm.touchCircle[0].position);
    }

    [Fact]
    public void ReachingARailBoxBuildsTheTrackAhead()
    {
        StartRun(2);
        Do("touch RailBox", "wait 0.2");

        // After one rail box in mode 2, exactly one pooled rail is live, 160 along z, with a
        // single pin box, some coins from pattern 0 and at least one star.
        var rail = Assert.Single(GameManager.railBoxPool, r => r.activeSelf);
        Assert.Equal(160, rail.transform.position.z, 3);
        Assert.Single(GameManager.pinBoxPool, p => p.activeSelf);
        Assert.Contains(GameManager.coinBoxPool[0], c => c.activeSelf);
        Assert.Contains(GameManager.starPool.SelectMany(p => p), s => s.activeSelf);
        // Reaching the box also moves continuePos to (0, 1, 42).
        Assert.Equal(new Vector3(0, 1, 42), ball.continuePos);

        // When the destroyer meets a rail box, the first start rail box is turned off.
        Do("meet Destroyer RailBox");
        Assert.False(cam.startRailBox[0].activeSelf);
    }

    [Fact]
    public void AStrikeNamesTheStreakLightsTheCountAndSlowsTheCamera()
    {
        StartRun(0);
        Roll(10);
        Assert.Equal("STRIKE!!", gm.strikeLabel.text);
        Assert.True(gm.strikeLabel.gameObject.activeInHierarchy);
        Assert.Equal(1, gm.bestBeggar);
        Assert.Equal(1, gm.strikeCount);
        Assert.True(gm.strikeCountObject[0].activeInHierarchy);
        // The strike slows time to a tenth; two seconds later time is back at 1 and the camera's
        // strike flag is cleared.
        Assert.Equal(0.1f, Time.timeScale);

        Do("wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(cam.strike);
    }

    [Fact]
    public void AfterAStrikeTheNextTwoRollsCountTwice()
    {
        StartRun(0);
        Roll(10);
        Do("wait 2");
        Roll(6);
        // Pins score 10 each, and the two rolls after a strike count twice: 6 pins give 60,
        // doubled to +120, and the strike's first slot shows the +60 bonus.
        Assert.Equal("+120", gm.plusScoreLabel.text);
        Assert.Equal("+60", gm.strikePlusScoreLabel1[0].text);
        Do("wait 1");
        Roll(3);
        // 3 pins give 30, doubled to +60, and the +30 bonus goes to the strike's second slot.
        Assert.Equal("+60", gm.plusScoreLabel.text);
        Assert.Equal("+30", gm.strikePlusScoreLabel2[0].text);
        Do("wait 1");
        Roll(2);
        // The third roll after the strike gets no bonus, so 2 pins give only +20.
        Assert.Equal("+20", gm.plusScoreLabel.text);
    }

    [Fact]
    public void TheScoreIsDistanceAndPinsAndSurvivesTheReturnToTheOrigin()
    {
        StartRun(0);
        Roll(4);
        Do("call GameManager.FeverCount", "wait 0.1");
        // The score is the distance plus 23, rounded down to tens, plus 50 here: at z 100 that is
        // 123, then 120, then 170. The range allows 10 less.
        int expected = ((int)ball.transform.position.z + 23) / 10 * 10 + 50;
        Assert.InRange(gm.tscore, expected - 10, expected);

        Do("wait 100");
        // After a long run the objects are moved back 2000 on z and the ball is near the origin
        // again. The expected score adds those 2000 back, so the total keeps counting across the
        // move.
        Assert.Equal(new Vector3(0, 500, -2000), gm.gameObjects.position);
        Assert.True(ball.transform.position.z < 100);
        expected = ((int)ball.transform.position.z + 23) / 10 * 10 + 2050;
        Assert.InRange(gm.tscore, expected - 10, expected);
        // The score label shows tscore as a plain number.
        Assert.Equal(gm.tscore.ToString(), gm.scoreLabel.text);
    }

    [Fact]
    public void ACoinCountsIsSavedAndCanBeSpent()
    {
        StartRun(0);
        Do("touch Coin", "wait 0.1");
        // From a fresh start one coin takes the saved count from 123 to 124, and all three labels
        // read 1.
        Assert.Equal(124, ObscuredPrefs.GetInt("COIN_COUNT", 0));
        Assert.Equal(new[] { "1", "1", "1" }, new[] { gm.coinLabel.text, gm.storeCoinLabel.text, gm.modeWindowCoinLabel.text });

        // Spending one coin saves 123 again, and the in-run label drops to 0.
        Do("call GameManager.CoinCountDown 1", "wait 0.1");
        Assert.Equal(123, ObscuredPrefs.GetInt("COIN_COUNT", 0));
        Assert.Equal("0", gm.coinLabel.text);
    }

    [Fact]
    public void TheFifthStrikeStartsAFeverThatASpringEnds()
    {
        StartRun(0);
        // Each of the first four strikes is followed by a two-second wait for time to return to
        // normal; the fifth strike in a row starts the fever.
        for (int i = 0; i < 4; i++)
        {
            Roll(10);
            Do("wait 2");
        }
        Roll(10);
        Do("wait 1.7");
        // In fever the top speed is 25, every ordinary rail and pin box is off, and the fever rail
        // is shown.
        Assert.True(ball.fever);
        Assert.Equal(25, ball.maxSpeed);
        Assert.True(cam.luckyStrikeImage.gameObject.activeInHierarchy);
        Assert.DoesNotContain(GameManager.railBoxPool.Concat(GameManager.pinBoxPool), g => g.activeSelf);
        Assert.True(ball.feverRail.activeSelf);

        Do("wait 1", "touch FeverPin");
        // A fever pin widens the view to 110, pushes the red of the skybox tint above 1 and scores
        // 10.
        Assert.Equal(110, view.fieldOfView);
        Assert.True(RenderSettings.skybox.GetColor("_Tint").r > 1);
        Assert.Equal("10", gm.feverScoreLabel.text);

        // A spring ends the fever, and the view returns to 60.
        Do("touch Spring", "wait 2");
        Assert.False(ball.fever);
        Assert.Equal(60, view.fieldOfView);
    }

    [Fact]
    public void AHoleEndsTheRun()
    {
        StartRun(0);
        FallInAHole();
        Assert.True(ball.die);
        Do("wait 3");
        // Three seconds after the death the camera has pitched until its rotation's x is at least
        // 0.5, and the game-over window is up.
        Assert.True(cam.transform.rotation.x >= 0.5f);
        Assert.True(ui.gameOverWindow.activeInHierarchy);
    }

    [Fact]
    public void AContinuePutsTheBallBackAndTheCameraFollowsAgain()
    {
        StartRun(0);
        FallInAHole();
        Do("wait 3");
        var revive = ball.continuePos;
        Do("call PlayerControl.PlayContinue");
        // The ball comes back 1 above and 1 behind its continue point, and the game-over window
        // closes.
        Assert.Equal(revive + new Vector3(0, 1, -1), ball.transform.position);
        Assert.False(ui.gameOverWindow.activeInHierarchy);

        Do("wait 6");
        // After six seconds the camera has started again and is back 2 behind the ball.
        Assert.True(cam.gameStart);
        Assert.Equal(ball.transform.position.z - 2, cam.transform.position.z, 2);
    }

    [Fact]
    public void TheGoalOpensTheNextStageAndKeepsTheStars()
    {
        StartRun(2);
        // After a 70 s run, two more rail boxes still leave the goal hidden; it comes with the
        // third.
        Do("wait 70", "touch RailBox", "wait 0.2", "touch RailBox", "wait 0.2");
        Assert.False(gm.goalObject.activeSelf);
        Do("touch RailBox", "wait 0.2", "touch GoalBox");
        Assert.True(ui.goalWindow.activeInHierarchy);
        // The goal opens stage 1 and saves two stars for stage 0.
        Assert.Equal(1, ObscuredPrefs.GetInt("OPEN_STAGE_1", 0));
        Assert.Equal(2, ObscuredPrefs.GetInt("STAR_NUM_0", 0));

        // A reload after nextStage picks stage 1, now unlocked, and shows stage 0's two saved
        // stars.
        Do("call GameManager.nextStage", "call SceneControl.ReTry", "wait 0.1");
        Assert.True(gm.stageChoiceBox[1].activeSelf);
        Assert.False(gm.stageLock[1].activeSelf);
        Assert.Equal("TwoStars", gm.stageStar[0].sprite.name);
    }

    [Fact]
    public void ARestartWithoutAnAdStartsTheRunByItself()
    {
        StartRun(0);
        Do("call SceneControl.ReTry", "wait 0.1");
        // A retry puts the ball back at (0, 0.5, 0) and leaves the camera off.
        Assert.Equal(new Vector3(0, 0.5f, 0), ball.transform.position);
        Assert.False(cam.enabled);

        var started = new bool[2];
        var ads = new int[2];
        for (int i = 0; i < 2; i++)
        {
            // The ad lines are counted before and after each restart, so only the ads that restart
            // showed are taken.
            int before = Said("ad: full-screen ad shown");
            Do("call SceneControl.ReStartGame", "wait 0.5");
            started[i] = cam.enabled;
            ads[i] = Said("ad: full-screen ad shown") - before;
        }
        Assert.Equal(1, ads.Sum());
        // Of two restarts exactly one shows an ad, and only the other one starts the run by
        // itself: ads of {0, 1} must give started {true, false}.
        Assert.Equal(new[] { ads[1] == 1, ads[0] == 1 }, started);
    }

    [Fact]
    public void JoiningTheModeAndTheScoreAtDeathAreLogged()
    {
        // Mode 0 logs one Join event and one GameMode event named EndlessMode.
        Do("call GameManager.AnalyticsOn", "call GameManager.ModeCheck 0");
        Assert.Equal(1, Said("analytics: Join / Join / Join / 1"));
        Assert.Equal(1, Said("analytics: GameMode / EndlessMode / EndlessMode / 1"));

        StartRun(0);
        FallInAHole();
        Do("wait 3");
        // A death at a score of 1000 or less falls in the band 1000>X, and quitting stops the
        // analytics session.
        Assert.Equal(1, Said("analytics: DiePoint / 1000>X / 1000>X / 1"));
        game.Quit();
        Assert.Equal(1, Said("analytics: session stops"));
    }

    [Fact]
    public void TheTotalsAreReportedAtDeath()
    {
        StartRun(0);
        FallInAHole();
        Do("wait 3");
        // At death the totals line reports one strike, a best streak of 1 and the final score.
        Assert.Equal(1, Said("achievements: total strikes 1, best streak 1, score " + gm.tscore));
    }

    /// <summary>A strike lifts the score past 100, so that the next coin patterns hold enemies;
    /// rails are reached until a hole is in play, and the ball meets it.</summary>
    void FallInAHole()
    {
        Roll(10);
        Do("wait 2");
        // Up to ten rail boxes are reached, stopping as soon as any object tagged Enumy exists,
        // which the ball then touches.
        for (int i = 0; i < 10 && GameObject.FindWithTag("Enumy") == null; i++) Do("touch RailBox", "wait 0.2");
        Do("touch Enumy");
    }
}
