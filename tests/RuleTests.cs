/*
 * Checks single rules of the game, putting related cases in one test and often reloading with
 * ReTry to try a second mode or stage. These cover coin patterns and special rails by score and
 * mode, streaks, bonus slots and misses, analytics bands, ads, stage looks, jump ramps, enemies,
 * the magnet and saved stars. Tests drive the game through Play's text commands and a few direct
 * calls such as scoreCountUp. NextPatterns and PinScore read the results back from the coin pools
 * and from the camera's pin label.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, related cases together.</summary>
public class RuleTests : Play
{
    [Fact]
    public void CoinPatternsFollowTheScoreBandAndTheMode()
    {
        StartRun(0);
        // At score 0 the next rail brings only pattern 0, after 400 points it brings pattern 1 or
        // 2, and after scoreCountUp(40000) one of patterns 15 to 17.
        Assert.Equal(new[] { 0 }, NextPatterns());
        gm.scoreCountUp(400);
        Assert.InRange(Assert.Single(NextPatterns()), 1, 2);
        gm.scoreCountUp(40000);
        Assert.InRange(Assert.Single(NextPatterns()), 15, 17);

        // Stage 4 of the episodes counts 4 × 3500 points ahead.
        ObscuredPrefs.SetInt("CHOICED_STAGE", 4);
        Do("call SceneControl.ReTry", "wait 0.1");
        // In mode 2, stage 4 puts the first pattern in a higher band, somewhere from 7 to 14.
        StartRun(2);
        Assert.InRange(Assert.Single(NextPatterns()), 7, 14);

        Do("call SceneControl.ReTry", "wait 0.1");
        StartRun(1);
        // Mode 1 places no coin patterns at all.
        Assert.Empty(NextPatterns());
    }

    [Fact]
    public void BlackHoleRailsComePastAThousandPointsAndBulletModeMakesBulletRails()
    {
        StartRun(0);
        for (int i = 0; i < 12; i++) Do("touch RailBox", "wait 0.2");
        // Twelve rail boxes at a low score bring no black-hole rail; after 1000 points one comes
        // within twelve more.
        Assert.DoesNotContain(GameManager.blackHoleRailBoxPool, r => r.activeSelf);
        gm.scoreCountUp(1000);
        for (int i = 0; i < 12 && !GameManager.blackHoleRailBoxPool.Any(r => r.activeSelf); i++) Do("touch RailBox", "wait 0.2");
        Assert.Contains(GameManager.blackHoleRailBoxPool, r => r.activeSelf);

        Do("call SceneControl.ReTry", "wait 0.1");
        StartRun(1);
        Do("touch RailBox", "wait 0.2");
        // In mode 1 the rail made is a bullet rail, and no ordinary rail is live.
        Assert.Single(GameManager.bulletRailBoxPool, r => r.activeSelf);
        Assert.DoesNotContain(GameManager.railBoxPool, r => r.activeSelf);
    }

    [Fact]
    public void BulletModeLaunchesFasterOnItsOwnRailsWithAWiderView()
    {
        StartRun(1);
        // Mode 1 launches at 40, twice mode 0's 20, and uses the start boxes from index 3 on,
        // while mode 0 uses the first three.
        Assert.Equal(40, ball.modeSpeed);
        Assert.All(cam.startRailBox.Skip(3), box => Assert.True(box.activeSelf));
        Assert.All(cam.startRailBox.Take(3), box => Assert.False(box.activeSelf));
        Do("wait 6");
        // Once the intro ends, the view settles at 90 degrees rather than 60, with the far clip
        // plane at 250.
        Assert.Equal(90, view.fieldOfView);
        Assert.Equal(250, view.farClipPlane);
    }

    [Fact]
    public void TheStreakNamesCountUpAndABreakKeepsTheBest()
    {
        StartRun(0);
        // Three strikes in a row are named STRIKE!!, DOUBLE!! and TURKEY!!; each 2.5 s wait lets
        // time return to normal before the next roll.
        foreach (var name in new[] { "STRIKE!!", "DOUBLE!!", "TURKEY!!" })
        {
            Roll(10);
            Assert.Equal(name, gm.strikeLabel.text);
            Do("wait 2.5");
        }
        Roll(5);
        Assert.Equal("STRIKE!!", gm.strikeLabel.text);
        // A five-pin roll breaks the streak, and the best is kept as its count and name with two
        // spaces between them.
        Assert.Equal("3  (TURKEY!!)", gm.bestBeggarInt.text);
        Do("wait 1.5");
        Roll(10);
        // A new strike after the break leaves the best at 3, and one strike is far from the five
        // in a row that a fever needs.
        Assert.Equal(3, gm.bestBeggar);
        Assert.False(ball.fever);
    }

    [Fact]
    public void BonusSlotsMoveUpWhenTheOldestIsFilled()
    {
        StartRun(0);
        Roll(10);
        Do("wait 2.5");
        Roll(10);
        Do("wait 2.5");
        Roll(5);
        // Two strikes then 5 pins: the first strike's slots hold +100 and +50, the second strike's
        // first slot holds +50, and the roll's 50 counts three times for +150.
        Assert.Equal(new[] { "+100", "+50", "+50" },
            new[] { gm.strikePlusScoreLabel1[0].text, gm.strikePlusScoreLabel2[0].text, gm.strikePlusScoreLabel1[1].text });
        Assert.Equal("+150", gm.plusScoreLabel.text);

        Do("wait 1.5");
        Roll(3);
        // With both of the first strike's slots used, the second strike's slots move to index 0: 3
        // pins put +30 in its second slot for +60 in all, and slot pair 1 is hidden.
        Assert.Equal(new[] { "+50", "+30" }, new[] { gm.strikePlusScoreLabel1[0].text, gm.strikePlusScoreLabel2[0].text });
        Assert.False(gm.strikePlusOn[1].activeSelf);
        Assert.Equal("+60", gm.plusScoreLabel.text);
    }

    [Fact]
    public void PinsScoreTenEachAndOnlyBulletModeEndsTheRunOnAMiss()
    {
        StartRun(0);
        Roll(4);
        // Four pins show "4" and score +40; no pins show MISS, which does not end a mode 0 run.
        Assert.Equal("4", PinScore());
        Assert.Equal("+40", gm.plusScoreLabel.text);
        Do("wait 1.5");
        Roll(0);
        Assert.Equal("MISS", PinScore());
        Do("wait 1");
        Assert.False(ball.die);

        Do("call SceneControl.ReTry", "wait 0.1");
        StartRun(1);
        Roll(10);
        // A strike in mode 1 does not raise the strike count.
        Assert.Equal(0, gm.strikeCount);
        Do("wait 2.5");
        Roll(0);
        Assert.False(ball.die);
        // In mode 1 a miss ends the run, though not at once but within the next 0.6 s.
        Do("wait 0.6");
        Assert.True(ball.die);
    }

    [Fact]
    public void TheDeathScoreIsLoggedInItsBand()
    {
        // Each score sits on a band edge, and the upper bound is included: 1000 logs 1000>X, 1001
        // logs the next band, and 30000 still logs 30000>X>25000.
        var bands = new[] { (1000, "1000>X"), (1001, "3000>X>1000"), (5001, "10000>X>5000"), (30000, "30000>X>25000"), (30001, "X>30000") };
        foreach (var (score, band) in bands)
        {
            Do("call GameManager.DieCheck " + score);
            Assert.Equal(1, Said("analytics: DiePoint / " + band + " / " + band + " / 1"));
        }
    }

    [Fact]
    public void EverySecondRetryShowsAnAd()
    {
        var ads = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            int before = Said("ad: full-screen ad shown");
            Do("call SceneControl.ReTry", "wait 0.1");
            // The test does not fix whether the first retry shows an ad; it asserts only that ads
            // come on every other retry.
            ads.Add(Said("ad: full-screen ad shown") > before);
        }
        Assert.Equal(new[] { ads[0], !ads[0], ads[0], !ads[0] }, ads);
        Assert.False(cam.enabled);
    }

    [Fact]
    public void ASecondMusicIsDroppedAndItsParentIsNotKeptAcrossAReload()
    {
        var sounds = new GameObject("Sounds");
        // Before the reload, a second object named Music holding DontDestroy is placed under a
        // parent named Sounds.
        var copy = new GameObject("Music");
        copy.transform.SetParent(sounds.transform);
        copy.AddComponent<DontDestroy>();
        Do("call SceneControl.ReTry", "wait 0.1");
        // After the reload the parent is gone, and exactly one Music remains.
        Assert.DoesNotContain(sounds, Host.All());
        Assert.Single(Host.All(), g => g.name == "Music");
    }

    [Fact]
    public void EachStageHasItsSkyTrailsAndLength()
    {
        // The loop writes open keys for stages 1 to Stages - 1, so that stage 4 can be chosen.
        for (int i = 1; i < GameScene.Stages; i++) ObscuredPrefs.SetInt("OPEN_STAGE_" + i, 1);
        Do("call GameManager.StageOpenCheck", "call GameManager.ModeNumSet 2", "call GameManager.ChoiceStage 4");
        // Stage 4 uses Skybox6, rail colour 4, the second sky colour, a length of 2000, only the
        // fifth trail and start rail material 8.
        Assert.Equal("Skybox6", RenderSettings.skybox.name);
        Assert.Equal(4, GameManager.railColorInt);
        Assert.Equal(gm.skyColor[1], cam.skyboxColor);
        Assert.Equal(2000, ball.stageEndPos);
        Assert.Equal(new[] { false, false, false, false, true }, gm.gameTrail.Select(t => t.activeSelf));
        Assert.Same(gm.startRailMaterial[8], gm._meshRenderer[0].material);

        Do("call GameManager.ChoiceStage 0");
        Assert.Equal(gm.skyColor[0], cam.skyboxColor);
        // Stage 0 takes sky colour 0 and a length of 1500, and stage 2 leaves the camera's sky
        // colour white.
        Assert.Equal(1500, ball.stageEndPos);
        Do("call GameManager.ChoiceStage 2");
        Assert.Equal(Color.white, cam.skyboxColor);

        Do("call GameManager.ModeNumSet 1");
        Assert.Equal(1, GameManager.railColorInt);
        // Mode 1 switches the rail colour to 1 and the start rail to the first bullet material.
        Assert.Same(gm.bulletStartRailMaterial[0], gm._meshRenderer[0].material);
    }

    [Fact]
    public void JumpRampsStopAfterTheFiftyFirstJumpBox()
    {
        StartRun(0);
        Roll(4);
        // With the jump counter set to 50, the pin box meeting PinDestroyer brings a jump box with
        // its ramp shown.
        Do("set GameManager.jumpCount 50", "meet PinDestroyer PinBox");
        var box = GameManager.jumpCoinBoxPool[0];
        var jump = box.GetComponent<JumpBox>().jump;
        Assert.True(box.activeSelf);
        Assert.True(jump.activeSelf);

        // The destroyer turns the jump box off, so the next jump box reuses this pooled object.
        Do("meet Destroyer RailBoxDestroyer");
        Assert.False(box.activeSelf);
        Do("wait 1.5");
        Roll(4);
        Do("meet PinDestroyer PinBox");
        Assert.True(box.activeSelf);
        // The same pooled box comes back, this time without its ramp.
        Assert.False(jump.activeSelf);
    }

    [Fact]
    public void APusherKnocksTheBallBackAndTheGameOverZoneStopsIt()
    {
        ObscuredPrefs.SetInt("CHOICED_STAGE", 4);
        StartRun(2);
        Do("touch RailBox", "wait 0.2");
        float speed = body.velocity.z;
        // Touching a pusher cuts the forward speed by more than 0.5 within 0.02 s and shows the
        // push effect.
        Do("touch PushEnemy", "wait 0.02");
        Assert.True(body.velocity.z < speed - 0.5f);
        Assert.True(ball.pushEffect.activeSelf);

        Do("touch GameOverZone", "wait 0.02");
        // The game-over zone freezes every axis of the body and leaves it at rest.
        Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
        Assert.Equal(0, body.velocity.magnitude);
    }

    [Fact]
    public void FireballsKeepComingAndTheDestroyerRecyclesThem()
    {
        // Even without a run, 40 s is enough for fireballs to be flying.
        Do("wait 40");
        int flying = GameObject.FindGameObjectsWithTag("FireBall").Length;
        Assert.True(flying > 0);
        Do("meet Destroyer FireBall");
        // A destroyer meeting a fireball leaves one fewer object tagged FireBall.
        Assert.Equal(flying - 1, GameObject.FindGameObjectsWithTag("FireBall").Length);
    }

    [Fact]
    public void TheMagnetPullsNearbyCoins()
    {
        StartRun(0);
        var coin = GameObject.FindGameObjectsWithTag("Coin").First();
        foreach (var magnet in new[] { false, true })
        {
            Do("set PlayerControl.magnet " + magnet);
            // The coin is placed 3 ahead of the ball, and its z has dropped after 0.1 s only when
            // the magnet is on.
            coin.transform.position = ball.transform.position + new Vector3(0, 0, 3);
            var at = coin.transform.position;
            Do("wait 0.1");
            Assert.Equal(magnet, coin.transform.position.z < at.z);
        }
    }

    [Fact]
    public void AStageKeepsItsBestStars()
    {
        // In mode 2 a goal at the starting score saves one star for stage 0; after 2000 points, a
        // second goal saves three.
        Do("call GameManager.ModeNumSet 2", "wait 0.1", "call UIManager.Goal");
        Assert.Equal(1, ObscuredPrefs.GetInt("STAR_NUM_0", 0));
        gm.scoreCountUp(2000);
        Do("wait 0.1", "call UIManager.Goal");
        Assert.Equal(3, ObscuredPrefs.GetInt("STAR_NUM_0", 0));

        Do("call SceneControl.ReTry", "wait 0.1", "call UIManager.Goal");
        // A goal after the reload keeps the three saved stars, and stage 1 is open.
        Assert.Equal(3, ObscuredPrefs.GetInt("STAR_NUM_0", 0));
        Assert.Equal(1, ObscuredPrefs.GetInt("OPEN_STAGE_1", 0));
    }

    /// <summary>The coin patterns made as the ball reaches the next rail box.</summary>
    int[] NextPatterns()
    {
        // The coins already live are noted first, so only coins turned on by this rail box are
        // counted.
        var before = GameManager.coinBoxPool.SelectMany(p => p).Where(c => c.activeSelf).ToList();
        Do("wait 0.1", "touch RailBox", "wait 0.2");
        // Gives the indices of the coin pool groups that gained a live coin, in rising order, and
        // an empty array when none did.
        return Enumerable.Range(0, GameManager.coinBoxPool.Length)
            .Where(j => GameManager.coinBoxPool[j].Any(c => c.activeSelf && !before.Contains(c))).ToArray();
    }

    /// <summary>
    /// The pin result is the text of the Text component on the camera's pin score label.
    /// </summary>
    string PinScore() => cam.pinScoreLabel.GetComponent<Text>().text;
}
