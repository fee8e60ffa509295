/*
 * These tests check the game's rules end to end. Each test starts with Game.Launch, which takes a
 * save (or reads one from a directory) and sets the network state. It then drives the game with
 * Game.Do commands and Game.Run time steps, or calls stage and ball methods directly. Results are
 * read back from Game.Save, the shared data returned by Helper.GD(), Game.Stage and the active
 * scene objects. Game and Helper hold static state, so each test relaunches first and never relies
 * on an earlier test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Purchasing;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void TheSaveRoundTripsAndADamagedSaveStartsFresh()
    {
        // Launching with an explicit save has to mark the run as not the first one and keep the
        // save's coins.
        Game.Launch(new GameSaveData { coinNum = 321, currentLv = 9 });
        Assert.False(Helper.GD().isFirstRun);
        Assert.Equal(321, Game.Save.coinNum);
        // Replacing the last eight characters of the stored file has to make Crypt.Decrypt throw
        // CryptographicException rather than return altered data.
        string saved = File.ReadAllText(Path.Combine(Game.Dir, "sav"));
        Assert.Throws<System.Security.Cryptography.CryptographicException>(() => Crypt.Decrypt(saved.Substring(0, saved.Length - 8) + "AAAAAAA="));

        // A null save with Game.Dir makes Launch read the file written here, which cannot be read
        // as a save.
        File.WriteAllText(Path.Combine(Game.Dir, "sav"), "not a save");
        Game.Launch(null, Game.Dir);
        // The unreadable file has to give defaults: a first run, level 1, and zero coins from a
        // later ReadSave as well.
        Assert.True(Helper.GD().isFirstRun);
        Assert.Equal(1, Game.Save.currentLv);
        Assert.Equal(0, Game.ReadSave().coinNum);
    }

    [Fact]
    public void TheAdUpgradeOffersResetOnceANewDayBegins()
    {
        var save = new GameSaveData();
        save.rewardUpgradeItemUnlockDic[1] = true;
        Game.Launch(save);
        // A fresh launch has to clear offers carried in the save, so the entry added next is the
        // only one.
        Assert.Empty(Game.Save.rewardUpgradeItemUnlockDic);
        int today = Game.Save.localTime;
        Game.Save.rewardUpgradeItemUnlockDic[2] = true;
        double now = Helper.GetLocalTime();
        Helper.GD().GameServiceTimeWork(now);
        // Stepping the clock three days back has to keep the offer, so only a forward day change
        // resets.
        Helper.GD().GameServiceTimeWork(now - 86400 * 3);
        Assert.Single(Game.Save.rewardUpgradeItemUnlockDic);
        // One day (86400 seconds) ahead has to clear the offers and advance localTime by exactly
        // one.
        Helper.GD().GameServiceTimeWork(now + 86400);
        Assert.Empty(Game.Save.rewardUpgradeItemUnlockDic);
        Assert.Equal(today + 1, Game.Save.localTime);
    }

    [Fact]
    public void TheOfflineRewardNeedsTenMinutesAndIsFullAfterTwoHundred()
    {
        // 590 seconds away is just under ten minutes, so no reward panel appears, though the flag
        // is still cleared.
        var save = new GameSaveData { timeRecord = Helper.GetLocalTime() - 590, isOntimeRecord = true };
        save.upgradeItemLvDic[4] = 2;
        Game.Launch(save);
        Assert.False(Game.Active("RewardCoinPanel"));
        Assert.False(Game.Save.isOntimeRecord);

        // About 333 minutes away is past the 200-minute cap. With item 4 at level 2, the test
        // expects a reward of 180.
        save.timeRecord = Helper.GetLocalTime() - 20000;
        save.isOntimeRecord = true;
        Game.Launch(save);
        Assert.Equal(180, Game.Stage.rewardCoinPanel.RewardCoinNum);

        save.timeRecord = Helper.GetLocalTime() - 20000;
        // Without a network the offline panel has to be shown instead, and it has no double-reward
        // button.
        Game.Launch(save, network: NetworkReachability.NotReachable);
        Assert.True(Game.Active("RewardCoinPanelOffline"));
        Assert.False(Game.Active("RewardCoinPanel"));
        Assert.Null(Game.Find("RewardCoinPanelOffline/DoubleBtn"));
    }

    [Fact]
    public void NumbersAbbreviateAndCoinValuesRoundDownAtTheirBorders()
    {
        // 999.9 shows as "999", not "1K", so values below a thousand are cut down rather than
        // rounded up.
        Assert.Equal("999", Helper.AbbreviateNumber(999.9f));
        Assert.Equal("1K", Helper.AbbreviateNumber(1000));
        Assert.Equal("1.5K", Helper.AbbreviateNumber(1500));
        // 1234567 becomes "1.23M", so at most two decimals are kept and trailing zeros are
        // dropped, as in "1K" and "2B".
        Assert.Equal("1.23M", Helper.AbbreviateNumber(1234567));
        Assert.Equal("2B", Helper.AbbreviateNumber(2000000000));
        Assert.Equal(1, Helper.FindRightCoinNum(1));
        // 49 has to pick 20 and 50 has to pick 50, so the border value belongs to the higher coin.
        Assert.Equal(20, Helper.FindRightCoinNum(49));
        Assert.Equal(50, Helper.FindRightCoinNum(50));
        // Very large values and 0 both give the top coin of 500.
        Assert.Equal(500, Helper.FindRightCoinNum(100000));
        Assert.Equal(500, Helper.FindRightCoinNum(0));
    }

    [Fact]
    public void UpgradePricesGrowWithLevelAndLivesWithTheStage()
    {
        var save = new GameSaveData { currentLv = 4 };
        save.upgradeItemLvDic[1] = 3;
        save.upgradeItemLvDic[3] = 8;
        save.upgradeItemLvDic[5] = 2;
        Game.Launch(save);
        // At stage 4 an item at level 0 costs 1. Level 3 costs 8, level 8 costs 27 and level 2 on
        // item 5 costs 32, so the price depends on the item as well as its level.
        Assert.Equal(1, Game.Stage.GetRequireCoinByIndex(2));
        Assert.Equal(8, Game.Stage.GetRequireCoinByIndex(1));
        Assert.Equal(27, Game.Stage.GetRequireCoinByIndex(3));
        Assert.Equal(32, Game.Stage.GetRequireCoinByIndex(5));
    }

    [Fact]
    public void ThrownBallsAreCappedByLevelAndByTheWeightLeft()
    {
        Game.Launch(new GameSaveData { currentLv = 2 });
        // A request for size 4 is capped by stage: 2 at stage 2, 3 at stage 6 and 4 at stage 7.
        Game.Stage.ThrowBall(4);
        Assert.Equal(2, Game.Stage.ballList.Last().size);
        Game.Launch(new GameSaveData { currentLv = 6 });
        Game.Stage.ThrowBall(4);
        Assert.Equal(3, Game.Stage.ballList.Last().size);
        Game.Launch(new GameSaveData { currentLv = 7 });
        // The on-screen limit is raised so that only the stage cap applies to this throw.
        Helper.GD().ballMaxNumInScreen = 100;
        Game.Stage.ThrowBall(4);
        Assert.Equal(4, Game.Stage.ballList.Last().size);
        // A size-4 ball counts as 8 on screen. The sizes below match a weight of 2^(size-1).
        Assert.Equal(8, Helper.GD().ballNumInScreen);

        Helper.GD().currentLevelRemainBallNum = 5;
        // With 5 weight left, the largest ball that fits is size 3 (weight 4), which leaves 1. The
        // next throw is size 1, which leaves 0, and a third throw adds nothing.
        Game.Stage.ThrowBall(4);
        Assert.Equal(3, Game.Stage.ballList.Last().size);
        Assert.Equal(1, Helper.GD().currentLevelRemainBallNum);
        Game.Stage.ThrowBall(4);
        Assert.Equal(1, Game.Stage.ballList.Last().size);
        Assert.Equal(0, Helper.GD().currentLevelRemainBallNum);
        Game.Stage.ThrowBall(4);
        Assert.Equal(3, Game.Stage.ballList.Count);
        Game.Run(1);
        // After a second on stage, the size-1 ball has to reach a scale of 0.3.
        Assert.Equal(0.3f, Game.Stage.ballList[2].transform.localScale.x, 3);
    }

    [Fact]
    public void SplitsKeepTheWeightAndTheWinWaitsForTheLastBall()
    {
        Game.Launch(new GameSaveData { currentLv = 3 });
        Game.Do("tap 540 960");
        // Two weight left allows exactly one size-2 ball.
        Helper.GD().currentLevelRemainBallNum = 2;
        Game.Stage.ThrowBall(2);
        // Breaking the size-2 ball has to make two balls with the same total weight of 2.
        Game.Stage.ballList[0].Hit(1000);
        Assert.Equal(2, Helper.GD().ballNumInScreen);
        Assert.Equal(2, Game.Stage.ballList.Count);
        Game.Stage.ballList[0].Hit(1000);
        Assert.Equal(1, Helper.GD().ballNumInScreen);
        Assert.False(Game.Stage.isGameWin);
        Ball last = Game.Stage.ballList[0];
        // The last ball needs two hits. The win has to wait for it and then raise the level from 3
        // to 4.
        last.Hit(1000);
        last.Hit(1000);
        Assert.True(Game.Stage.isGameWin);
        Assert.Equal(4, Game.Save.currentLv);
    }

    [Fact]
    public void AnExplodingBallDropsACoinRaisedByTheCoinUpgrade()
    {
        var save = new GameSaveData();
        save.upgradeItemLvDic[3] = 5;
        Game.Launch(save);
        // A rate of 1 makes the drop certain.
        Helper.GD().dropCoinExplodeRate = 1;
        Game.Stage.ThrowBall(1);
        Ball ball = Game.Stage.ballList[0];
        // With originLife 20 and the coin upgrade at level 5, the coin has to be worth 20 and
        // appear where the ball broke.
        ball.originLife = 20;
        ball.Hit(1000);
        DropCoin coin = UnityEngine.Object.FindObjectOfType<DropCoin>();
        Assert.Equal(20, coin.CoinNum);
        Assert.Equal(ball.transform.position, coin.transform.position);
    }

    [Fact]
    public void FanWeaponsFireThirtyPercentMoreAndTheTrackerSteers()
    {
        var save = new GameSaveData { chooseShooter = 2 };
        save.upgradeItemLvDic[1] = 75;
        Game.Launch(save);
        Game.Do("tap 540 960");
        Game.Run(0.5f);
        int before = Game.Bullets().Length;
        // ShootWork is private, so reflection fires exactly one volley. Shooter 2 at upgrade level
        // 75 has to add five bullets, each with its own x velocity.
        typeof(GameStage).GetMethod("ShootWork", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game.Stage, null);
        var volley = Game.Bullets().Skip(before).ToList();
        Assert.Equal(5, volley.Count);
        Assert.Equal(volley.Count, volley.Select(b => b.GetComponent<Rigidbody2D>().velocity.x).Distinct().Count());

        save.chooseShooter = 3;
        save.upgradeItemLvDic[1] = 0;
        Game.Launch(save);
        Game.Do("tap 540 960");
        Game.Stage.ThrowBall(1);
        Ball target = Game.Stage.ballList[0];
        target.Life = 1000;
        Game.Run(0.5f);
        // The target is held still at (300, 400) with gravity off, so any sideways bullet speed
        // comes from the tracker steering.
        target.transform.position = new Vector3(300, 400);
        target.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        target.GetComponent<Rigidbody2D>().gravityScale = 0;
        Game.Do("down 540 900");
        Game.Run(0.4f);
        // Holding a touch has to lock the tracker onto the target, and at least one bullet has to
        // head right faster than 100.
        Assert.Same(target, Game.Stage.trackingBall);
        Assert.Contains(Game.Bullets(), b => b.GetComponent<Rigidbody2D>().velocity.x > 100);
    }

    [Fact]
    public void ExtraLifeDeclinedEndsTheGameAndAnInvisibleCannonIsNotHit()
    {
        var save = new GameSaveData();
        save.upgradeItemLvDic[5] = 2;
        Game.Launch(save);
        // After UseExtraLife, a hit on the cannon within the next 0.2 s must not open the
        // extra-life panel.
        Game.Stage.UseExtraLife();
        Game.BallOnCannon();
        Game.Run(0.2f);
        Assert.False(Game.Active("ExtraLifePanel"));
        // About 7.8 s later the cannon can be hit again and the panel opens.
        Game.Run(7.6f);
        Game.BallOnCannon();
        Game.Run(0.2f);
        Assert.True(Game.Active("ExtraLifePanel"));
        // Declining has to end the game, keep LifeNum at 2, restore the time scale to 1, ignore
        // further hits and count one failure.
        Game.Do("click NoThanksBtn");
        Assert.True(Game.Stage.isGameOver);
        Assert.Equal(2, Game.Stage.LifeNum);
        Assert.Equal(1f, Time.timeScale);
        Game.BallOnCannon();
        Game.Run(0.2f);
        Assert.False(Game.Active("ExtraLifePanel"));
        Assert.Equal(1, Helper.GD().currentLevelFailedNum);
    }

    [Fact]
    public void ThreeFailuresInARowWithCoinsShowTheTutorialUntilAnUpgrade()
    {
        Game.Launch(new GameSaveData { coinNum = 5 });
        // Each loop is one death, then a tap and half a second to restart. The hand has to stay
        // hidden before the third death.
        for (int i = 0; i < 3; i++)
        {
            Assert.False(Game.Active("TutorialHand"));
            Game.BallOnCannon();
            Game.Run(2.5f);
            Assert.True(Game.Stage.isGameOver);
            Game.Do("tap 540 960;wait 0.5");
        }
        // After three deaths with coins in hand, the hand appears and the start area is hidden
        // until an upgrade is bought.
        Assert.True(Game.Active("TutorialHand"));
        Assert.False(Game.Active("StartGameTouchArea"));
        Game.Do("click UpgradeBtn");
        Assert.False(Game.Active("TutorialHand"));
        Assert.True(Game.Active("StartGameTouchArea"));
    }

    [Fact]
    public void AStoreReportedPurchaseIsRefusedByReceiptValidation()
    {
        Game.Launch(new GameSaveData { coinNum = 7 });
        Game.Do("click CoinShopBtn;wait 0.5;click Pack5/BuyBtn");
        // A reported purchase of this receipt must add no coins, leave the label at "7" and hide
        // the loading view.
        UnityPurchasing.ReportPurchase(InAppPurchaseID.Coin5, "{\"Store\":\"GooglePlay\",\"Payload\":\"paid\"}");
        Game.Run(2);
        Assert.Equal(7, Game.Save.coinNum);
        Assert.Equal("7", Game.Text("CoinTx"));
        Assert.False(Game.Active("CoinShopPanel/Loading"));
    }

    [Fact]
    public void ASkippedAdGivesNoUpgrade()
    {
        Game.Launch(new GameSaveData());
        // A skipped ad must leave the item level, the button and the offer list unchanged.
        ShowAdPlacementContent.result = ShowResult.Skipped;
        Game.Do("click UpgradeWatchAdBtn;wait 2");
        Assert.Equal(0, Game.Save.upgradeItemLvDic[1]);
        Assert.True(Game.Active("UpgradeWatchAdBtn"));
        Assert.Empty(Game.Save.rewardUpgradeItemUnlockDic);
    }

    [Fact]
    public void TheCoinShopClosesItselfWhenTheStoreNeverGetsReady()
    {
        Game.Launch(new GameSaveData());
        // With no store controller, the shop stays open and loading at 9.5 s and has to close both
        // views by 10.5 s.
        Purchaser.m_StoreController = null;
        Game.Do("click CoinShopBtn;wait 9.5");
        Assert.True(Game.Active("CoinShopPanel"));
        Assert.True(Game.Active("LoadingScreen"));
        Game.Run(1);
        Assert.False(Game.Active("CoinShopPanel"));
        Assert.False(Game.Active("LoadingScreen"));
        // With zero coins, clicking the upgrade button must not reopen the shop afterwards.
        Game.Stage.CoinNum = 0;
        Game.Do("click UpgradeBtn");
        Assert.False(Game.Active("CoinShopPanel"));
    }

    [Fact]
    public void BallsTurnBackAtTheSidesOnlyOutwardAndBounceOnTheGround()
    {
        Game.Launch(new GameSaveData());
        Game.Stage.ThrowBall(2);
        Ball ball = Game.Stage.ballList[0];
        Game.Run(1);
        var body = ball.GetComponent<Rigidbody2D>();
        ball.transform.position = new Vector3(Helper.GetRightPoint(), 0);
        // At the right edge an inward speed of -200 is kept and an outward speed of 200 is turned
        // back.
        body.velocity = new Vector2(-200, 0);
        Game.Run(0.05f);
        Assert.True(body.velocity.x < 0);
        body.velocity = new Vector2(200, 0);
        Game.Run(0.05f);
        Assert.True(body.velocity.x < 0);
        ball.transform.position = new Vector3(-300, -600);
        // Falling onto the ground has to reverse the vertical speed and spawn a bounce particle.
        body.velocity = new Vector2(0, -500);
        Game.Run(0.3f);
        Assert.True(body.velocity.y > 0);
        Assert.Contains(EngineLoop.AllGameObjects(), g => g.name == "BallBounceParticle(Clone)");
    }

    [Fact]
    public void AMistypedCommandPrintsTheHelpAndTheGameGoesOn()
    {
        Game.Launch(new GameSaveData());
        // A missing or non-numeric wait, a tap with one coordinate and a click with an extra word
        // each return Program.Help. A later show still reports time scale 1.
        Assert.Equal(Program.Help, Game.Do("wait"));
        Assert.Equal(Program.Help, Game.Do("wait abc"));
        Assert.Equal(Program.Help, Game.Do("tap 5"));
        Assert.Equal(Program.Help, Game.Do("click SoundBtn x"));
        Assert.Contains("time scale 1", Game.Do("show"));
    }
}
