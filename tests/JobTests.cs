/*
 * Each test resets the game with Game.Launch, seeded with a save and a save folder when it needs
 * them. It then drives the game through play/ commands such as tap, down, up, click, key, wait,
 * show, pause and quit, or through direct calls on the stage, and advances simulated time with
 * Game.Run. Assertions read the stage, the decrypted save file, UI text and what the game printed.
 * Eleven of the tests end by asserting that Debug.exceptions is empty, so they fail if anything
 * was recorded there during the run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job of the game, run through play/ as a player would.
public class JobTests
{
    [Fact]
    public void LaunchWritesAnEncryptedSaveAndShowsTheStartScreen()
    {
        Game.Launch();
        // Launch was given no save, so this file was written by the game itself: its raw text must
        // not show the field name, while ReadSave, which decrypts it, must find level 1.
        string raw = File.ReadAllText(Path.Combine(Game.Dir, "sav"));
        Assert.DoesNotContain("currentLv", raw);
        Assert.Equal(1, Game.ReadSave().currentLv);
        Assert.Equal("LEVEL 1", Game.Text("LevelTx"));
        Assert.Equal("0", Game.Text("HighScoreTx"));
        Assert.True(Game.Stage.soundIcon.activeSelf && Game.Stage.vibrateIcon.activeSelf);
        Assert.DoesNotContain(Game.Stage.topBtnArr, b => b.transform.Find("alert").gameObject.activeSelf);
        Assert.True(Game.Stage.startBG.isPlaying);

        // Reusing Game.Dir writes this save over the first run's file before the game starts, so
        // the game must read level 4, high score 77 and sound off, and with sound off the start
        // music must not play.
        Game.Launch(new GameSaveData { currentLv = 4, highScore = 77, isSound = false }, Game.Dir);
        Assert.Equal("LEVEL 4", Game.Text("LevelTx"));
        Assert.Equal("77", Game.Text("HighScoreTx"));
        Assert.False(Game.Stage.soundIcon.activeSelf);
        Assert.False(Game.Stage.startBG.isPlaying);
        Assert.All(Game.Stage.topBtnArr, b => Assert.True(b.transform.Find("alert").gameObject.activeSelf));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ATapOnTheStartAreaStartsTheLevelAndBallsComeIn()
    {
        Game.Launch(new GameSaveData());
        // A tap at screen point (540, 960) is how every test here starts a level.
        Game.Do("tap 540 960");
        Assert.True(Game.Stage.isGameStart);
        Game.Run(1);
        // Find returns null only when no object's path ends with this name, so the start screen
        // must be destroyed, not just hidden.
        Assert.Null(Game.Find("StartScreen"));
        Assert.False(Game.Active("Bottom"));
        Game.Run(5);
        int balls = Game.Stage.ballList.Count;
        Assert.InRange(balls, 1, 3);
        // The space key must add exactly one ball, and that ball must start outside the band
        // between Helper's left and right points.
        Game.Do("key space");
        Assert.Equal(balls + 1, Game.Stage.ballList.Count);
        Assert.True(Game.Stage.ballList.Last().transform.position.x > Helper.GetRightPoint()
            || Game.Stage.ballList.Last().transform.position.x < Helper.GetLeftPoint());
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void TheCannonFollowsTheFingerAndFiresAndReleaseSlowsTime()
    {
        Game.Launch(new GameSaveData());
        Game.Do("tap 540 960;down 1070 900");
        Game.Run(1);
        // With the press held at x 1070, the cannon must stop at the right point less its body
        // width, to within 1.
        Assert.Equal(Helper.GetRightPoint() - Game.Stage.shooter.usingBody.bodyWidth, Game.Stage.shooter.transform.position.x, 1);
        Assert.True(Game.Bullets().Length >= 3);
        Game.Do("up");
        Game.Run(1.1f);
        // After release, the time scale must have eased to 0.4 within 1.1 s, and a new press must
        // bring it back to 1.
        Assert.Equal(0.4f, Time.timeScale, 2);
        Game.Do("down 540 900");
        Game.Run(1.1f);
        Assert.Equal(1f, Time.timeScale, 2);
        // A body chosen after the first shots takes the recoil.
        Game.Save.chooseShooter = 1;
        Game.Stage.shooter.RefreshShooterBody();
        var cannon = Game.Stage.shooter.bodyArr[1].cannon.transform;
        float restY = cannon.position.y, lowest = restY;
        // Sampling every 1/60 s for half a second catches the cannon's lowest point, which must
        // dip below its rest height in some frame.
        for (int i = 0; i < 30; i++) { Game.Run(1 / 60f); lowest = Mathf.Min(lowest, cannon.position.y); }
        Assert.True(lowest < restY);
    }

    [Fact]
    public void BulletsTakeLifeOffABallThatSplitsAndScores()
    {
        Game.Launch(new GameSaveData());
        Ball ball = Game.BallOnCannon(2);
        ball.transform.position = new Vector3(0, 300);
        ball.Life = 2;
        // The on-screen weight is read before the size 2 ball splits and must be the same after it
        // is replaced by two size 1 balls.
        int weight = Helper.GD().ballNumInScreen;
        Game.Do("down 540 900");
        // The loop stops at the first frame where the ball compares equal to null, or after 120
        // frames of 1/60 s, which is 2 s.
        for (int i = 0; i < 120 && ball != null; i++) Game.Run(1 / 60f);
        Assert.True(ball == null);
        Assert.Equal(new[] { 1, 1 }, Game.Stage.ballList.Select(b => b.size));
        Assert.Equal(weight, Helper.GD().ballNumInScreen);
        Assert.True(Game.Stage.Score >= 2);
        // The score label shows the score truncated to an integer, so a score of 2.7 would read
        // "2".
        Assert.Equal(((int)Game.Stage.Score).ToString(), Game.Text("ScoreTx"));
        Game.Stage.ballList[0].Hit(100);
        Game.Run(0.2f);
        // After the remaining ball takes a hit of 100, the progress bar's x scale must match the
        // level progress to 3 decimals.
        Assert.Equal(Helper.GD().GetCurrentLevelProgress(), Game.Stage.progressBar.transform.localScale.x, 3);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ADroppedCoinRestsIsCollectedByTheCannonOrDisappears()
    {
        Game.Launch(new GameSaveData { coinNum = 10 });
        DropCoin kept = Game.Stage.CreateDropCoin(new Vector3(0, 200));
        kept.CoinNum = 5;
        DropCoin left = Game.Stage.CreateDropCoin(new Vector3(-400, 200));
        left.CoinNum = 50;
        Game.Run(2);
        // Within 2 s the coin at x 0 must be collected, adding its 5 to the saved 10, while the
        // coin at x -400 must come to rest at y -730 with its diamond sprite showing.
        Assert.True(kept == null);
        Assert.Equal(15, Game.Save.coinNum);
        Assert.Equal("15", Game.Text("CoinTx"));
        Assert.Equal(-730, left.transform.position.y, 0);
        Assert.True(left.diamondSp.gameObject.activeSelf);
        Game.Run(4.5f);
        Assert.True(left.isDisappearing);
        Game.Run(4);
        Assert.True(left == null);
        // The uncollected coin is disappearing by 6.5 s and gone by 10.5 s, and its 50 coins are
        // never added.
        Assert.Equal(15, Game.Save.coinNum);
    }

    [Fact]
    public void ClearingTheLastBallWinsAndATapStartsTheNextLevel()
    {
        Game.Launch(new GameSaveData { currentLv = 5 });
        Game.Do("tap 540 960");
        // With one ball left in the level, a hit of 1000 on the single thrown ball must end in a
        // win within 2.5 s and move the saved level from 5 to 6.
        Helper.GD().currentLevelRemainBallNum = 1;
        Game.Stage.ThrowBall(1);
        Game.Stage.ballList[0].Hit(1000);
        Game.Run(2.5f);
        Assert.True(Game.Stage.isGameWin);
        Assert.Equal(6, Game.Save.currentLv);
        Assert.Equal("Level 5 cleared!", Game.Text("ProgressTx"));
        Assert.True(Game.Active("ReviewPanel"));
        Assert.Contains("OpenURL: market://details", Game.Printed("click RateBtn"));
        Assert.False(Game.Active("ReviewPanel"));
        // The won stage is kept so that NotSame shows the tap replaced the scene: a new GameStage
        // must be started half a second later with level 6 showing.
        GameStage won = Game.Stage;
        Game.Do("tap 540 960;wait 0.5");
        Assert.NotSame(won, Game.Stage);
        Assert.True(Game.Stage.isGameStart);
        Assert.Equal("6", Game.Text("CurrentLvTx"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ABallOnTheCannonOffersAnExtraLifeThenEndsTheGame()
    {
        var save = new GameSaveData();
        // With item 5 at level 1 in the save, a ball on the cannon must open the extra-life panel
        // and stop time instead of ending the game.
        save.upgradeItemLvDic[5] = 1;
        Game.Launch(save);
        Game.BallOnCannon();
        Game.Run(0.2f);
        Assert.True(Game.Active("ExtraLifePanel"));
        Assert.Equal(0f, Time.timeScale);
        Game.Do("click UseLifeBtn");
        Assert.Equal(0, Game.Stage.LifeNum);
        Assert.True(Game.Stage.isShooterInvisible);
        Assert.False(Game.Stage.isGameOver);
        // Using the life leaves the count at 0 and the cannon invisible for just over 3 s; the
        // next ball on the cannon then ends the game with no panel.
        Game.Run(3.1f);
        Assert.False(Game.Stage.isShooterInvisible);
        Game.BallOnCannon();
        Game.Run(0.2f);
        Assert.True(Game.Stage.isGameOver);
        Assert.False(Game.Active("ExtraLifePanel"));
        Game.Run(2.1f);
        // The progress text must be whole digits followed by a percent sign, such as "42%".
        Assert.Matches(@"^\d+%$", Game.Text("ProgressTx"));
        Assert.True(Game.Active("TapToContinueTx"));
        Game.Do("tap 540 960;wait 0.5");
        Assert.Equal("LEVEL 1", Game.Text("LevelTx"));
        Assert.False(Game.Stage.isGameStart);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void PauseStopsTimeAndATapResumesLeavingTheAppSavesAndPauses()
    {
        Game.Launch(new GameSaveData());
        Game.Do("tap 540 960;click PauseBtn");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Active("PauseBG"));
        Game.Do("down 540 900");
        Game.Run(0.5f);
        // Time does not jump back: half a second after the press the scale is between 0.4 and 0.6,
        // and by 1.1 s it is 1 again.
        Assert.InRange(Time.timeScale, 0.4f, 0.6f);
        Game.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.Active("PauseBG"));
        Game.Stage.CoinNum = 33;
        // Pausing the app must write the save at once, so the coin count set directly on the
        // stage, 33, is in the file; quitting writes it again with 44.
        Game.Do("pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.ReadSave().isOntimeRecord);
        Assert.Equal(33, Game.ReadSave().coinNum);
        Game.Stage.CoinNum = 44;
        Game.Do("quit");
        Assert.Equal(44, Game.ReadSave().coinNum);
    }

    [Fact]
    public void UpgradeTabsShowLevelAndPriceAndBuyWithCoins()
    {
        var save = new GameSaveData { coinNum = 10 };
        save.upgradeItemLvDic[4] = 1;
        Game.Launch(save);
        // The tab shows one more than the saved level: item 1 is not in the save and reads Level
        // 1, and after one upgrade the save holds 1 and the tab reads Level 2.
        Assert.Equal("Level 1", Game.Text("1/Num"));
        Assert.Equal("1", Game.Text("content/PriceTx"));
        Assert.False(Game.Active("FireBtn"));
        Game.Do("click UpgradeBtn");
        Assert.Equal(1, Game.Save.upgradeItemLvDic[1]);
        // The first upgrade costs 1 coin, taking the saved 10 to 9.
        Assert.Equal(9, Game.Save.coinNum);
        Assert.Equal("Level 2", Game.Text("1/Num"));
        Assert.True(Game.Active("FireBtn"));
        Game.Do("click LifeBtn;click UpgradeBtn");
        Assert.Equal(1, Game.Stage.LifeNum);
        Assert.Equal("1", Game.Text("LifeCell/Text"));
        Game.Stage.CoinNum = 0;
        // With no coins left, the upgrade button must open the coin shop instead of upgrading.
        Game.Do("click UpgradeBtn");
        Assert.True(Game.Active("CoinShopPanel"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AWatchedAdGivesAFreeUpgradeAndDoublesTheOfflineReward()
    {
        Game.Launch();
        // A fresh save has no time record, so the ad upgrade button stays hidden; the second
        // launch gives a record 20000 behind the current local time.
        Assert.False(Game.Active("UpgradeWatchAdBtn"));
        var save = new GameSaveData { timeRecord = Helper.GetLocalTime() - 20000, isOntimeRecord = true };
        Game.Launch(save);
        Assert.True(Game.Active("UpgradeWatchAdBtn/btnContainer"));
        // Launch set ShowAdPlacementContent.result to Finished, so each ad shown here counts as
        // watched to the end.
        Game.Do("click UpgradeWatchAdBtn;wait 2");
        Assert.Equal(1, Game.Save.upgradeItemLvDic[1]);
        Assert.False(Game.Active("UpgradeWatchAdBtn"));
        Game.Do("click DoubleBtn;wait 2");
        // Doubling the offline reward from a save that had no coins must leave exactly 120.
        Assert.Equal(120, Game.Save.coinNum);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void TheWeaponShopBuysSelectsAndShowsAWeaponsVideo()
    {
        Game.Launch(new GameSaveData { coinNum = 60000 });
        Game.Do("click WeaponBtn;wait 0.5");
        Assert.Equal("20K", Game.Text("Weapon1/BuyBtn/Text"));
        Game.Do("click Weapon1/BuyBtn");
        // Weapon 1 costs 20K, which is 20000 coins, so 60000 becomes 40000, and buying it also
        // selects it.
        Assert.Equal(40000, Game.Save.coinNum);
        Assert.Equal(1, Game.Save.chooseShooter);
        Assert.Equal("Selected", Game.Text("Weapon1/SelectBtn/Text (1)"));
        Assert.Equal("Select", Game.Text("Weapon0/SelectBtn/Text (1)"));
        Game.Do("click Weapon2/BuyBtn");
        // Clicking Weapon 2's buy button must spend no coins.
        Assert.Equal(40000, Game.Save.coinNum);
        Game.Do("click Weapon2/VideoBtn");
        var intro = Object.FindObjectOfType<VideoIntroPanel>();
        // Turned off and on while the clip prepares, the player keeps one loop: one start per 4 s clip.
        intro.videoPlayer.enabled = false;
        intro.videoPlayer.enabled = true;
        int starts = 0;
        intro.videoPlayer.prepareCompleted += () => starts++;
        Game.Run(0.5f);
        // Counting starts after the toggle, so exactly one start must fall in the first 0.5 s.
        Assert.Equal(1, starts);
        Assert.Equal(2, intro.weaponIndex);
        Assert.NotNull(intro.videoPlayer.image.texture);
        Game.Run(5);
        // At 5.5 s, past one 4 s clip, the player must still be playing.
        Assert.True(intro.videoPlayer.GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying);
        Game.Do("click VideoIntroPanel(Clone)/CloseBtn;wait 0.6;click WeaponPanel/CloseBtn;wait 0.5");
        Assert.True(intro == null);
        Assert.False(Game.Active("WeaponPanel"));
        Assert.Contains("cannon Body1 ", Game.Do("show"));
        // The bullet sprite in use must be the renderer of the bullet entry at index 1, matching
        // the selected weapon 1.
        Assert.Same(Game.Stage.bulletInstance.bulletSpArr[1].GetComponent<SpriteRenderer>(), Game.Stage.bulletInstance.usedSP);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void TheSkinShopBuysAndSelectsASkinAndTheBackgroundFollows()
    {
        Game.Launch(new GameSaveData { coinNum = 2000 });
        Game.Do("click SkinBtn;wait 0.5");
        Assert.Equal(10, Object.FindObjectOfType<SkinPanel>().cellContainer.transform.childCount);
        Assert.Equal("1.5K", Game.Text("buyBtn/PriceTx"));
        Game.Do("click buyBtn 2");
        // The skin at 1.5K costs 1500, so 2000 coins become 500, and the background image must
        // switch to bg2.
        Assert.Equal(500, Game.Save.coinNum);
        Assert.Equal(2, Game.Save.chooseSkin);
        Assert.Contains("image Canvas/BG: bg2", Game.Do("show"));
        Game.Run(1.1f);
        // The coin label is checked only after 1.1 s of run time.
        Assert.Equal("500", Game.Text("CoinTx"));
        Game.Do("click selectBtn");
        Assert.Equal(0, Game.Save.chooseSkin);
        Game.Do("click SkinPanel/CloseBtn;wait 0.5");
        Assert.False(Game.Active("SkinPanel"));
        Assert.True(Game.Active("StartGameTouchArea"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void TheCoinShopShowsStorePricesAndAnUnpaidBuyAddsNoCoins()
    {
        Game.Launch(new GameSaveData { coinNum = 7 });
        Game.Do("click CoinShopBtn;wait 0.5");
        for (int i = 1; i <= 5; i++)
        {
            // Store prices are shown as given by the store, here "$0.00" for every pack.
            Assert.Equal("$0.00", Game.Text("Pack" + i + "/BuyBtn/PriceTx"));
            Assert.Equal("Coin Pack " + i, Game.Text("Pack" + i + "/NameTx"));
        }
        Game.Do("click Pack3/BuyBtn;wait 0.5");
        Assert.False(Game.Active("CoinShopPanel/Loading"));
        // An unpaid purchase must hide the loading indicator again and leave the 7 coins
        // unchanged.
        Assert.Equal(7, Game.Save.coinNum);
        Assert.Contains("Not supported on this platform", Game.Printed(() => Helper.GD().inAppPurchaser.RestorePurchases()));
        Game.Do("click CoinShopPanel/CloseBtn;wait 0.5");
        Assert.False(Game.Active("CoinShopPanel"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void BackAfterTenMinutesTheOfflineRewardIsClaimedOnce()
    {
        var save = new GameSaveData { timeRecord = Helper.GetLocalTime() - 6000, isOntimeRecord = true };
        save.upgradeItemLvDic[4] = 2;
        Game.Launch(save);
        Assert.True(Game.Active("RewardCoinPanel"));
        // With item 4 at level 2 and a record 6000 behind the current local time, the offline
        // reward must be 90 coins.
        Assert.Equal("90", Game.Text("RewardCoinTx"));
        Game.Do("click ClaimBtn;wait 2");
        Assert.Equal(90, Game.Save.coinNum);
        Assert.Equal("90", Game.Text("CoinTx"));
        Assert.False(Game.Active("RewardCoinPanel"));
        // Claiming again by a direct call must add nothing, so 90 stays 90.
        Game.Stage.RewardCoinBtnClick();
        Assert.Equal(90, Game.Save.coinNum);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void SettingsOpenAndToggleVibrationSoundAndMoreGames()
    {
        Game.Launch(new GameSaveData());
        GameObject bar = Game.Find("SettingBar");
        float closedY = bar.transform.position.y;
        Game.Do("click SettingBtn;wait 0.4");
        // Within 0.4 s the settings bar must have moved down by more than 400.
        Assert.True(bar.transform.position.y < closedY - 400);
        Game.Do("click VibrateBtn");
        Assert.False(Game.Save.isVibrate);
        Assert.False(Game.Stage.vibrateIcon.activeSelf);
        // The first click turned vibration off; the second turns it back on and must print a
        // vibrate line.
        Assert.Contains("Vibrate", Game.Printed("click VibrateBtn"));
        string shown = Game.Do("show");
        Assert.Contains("SoundIcon: SoundIcon", shown);
        Assert.Contains("sound GameStage: menu", shown);
        shown = Game.Do("click SoundBtn;show");
        Assert.DoesNotContain("SoundIcon", shown);
        Assert.DoesNotContain("sound GameStage", shown);
        Helper.GD().audioSourcePlayer.PlayWithName("btn");
        // With sound off, playing a named sound must leave the source silent; once sound is back
        // on, both that sound and the start music must play.
        Assert.False(Helper.GD().audioSourcePlayer.audioSource.isPlaying);
        Game.Do("click SoundBtn");
        Helper.GD().audioSourcePlayer.PlayWithName("btn");
        Assert.True(Helper.GD().audioSourcePlayer.audioSource.isPlaying && Game.Stage.startBG.isPlaying);
        Assert.Contains("OpenURL: market://search", Game.Printed("click MoreGameBtn"));
        Game.Do("click SettingBtn;wait 0.4");
        // Closing the settings must return the bar to its first height, to within 1.
        Assert.Equal(closedY, bar.transform.position.y, 1);
    }

    [Fact]
    public void RemoteSettingsReplaceTheDefaultsWhenSet()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(dir, "remote-settings.json"),
            "{\"Coin_1\": 5000, \"Coin_2\": -5, \"BallLifeIncrease\": 2, \"dropCoinRate\": 0.1, \"CoinName_1\": \"Handful\"}");
        Game.Launch(new GameSaveData(), dir);
        // Launch resets Coin1 to 3000, so 5000 here must come from the file; Coin2's -5 must be
        // rejected and the default 20000 kept.
        Assert.Equal(5000, InAppPurchaseNumber.Coin1);
        Assert.Equal(20000, InAppPurchaseNumber.Coin2);
        Assert.Equal(2f, Helper.GD().ballLifeIncreaseValue);
        Assert.Equal(0.1f, Helper.GD().dropCoinExplodeRate);
        // Keys missing from the file must keep their defaults, 0.7 and 1.5.
        Assert.Equal(0.7f, Helper.GD().ballNumIncreaseValue);
        Assert.Equal(1.5f, Helper.GD().itemUpdateRequireCoinValue);
        Game.Do("click CoinShopBtn;wait 0.5");
        Assert.Equal("Handful", Game.Text("Pack1/NameTx"));
        // Only pack 1 is renamed; pack 2 keeps its default name.
        Assert.Equal("Coin Pack 2", Game.Text("Pack2/NameTx"));
    }

    [Fact]
    public void TheFpsOverlayShowsFrameTimeAndRate()
    {
        Game.Launch(new GameSaveData());
        Game.Run(1);
        // At a 1/60 s frame step the single label must read about "16.7 ms (60 fps)".
        Assert.Matches(new Regex(@"^16\.\d ms \(6\d fps\)$"), Assert.Single(GUI.labels));
    }

    [Fact]
    public void TheSpriteOutlineIsSetWhileEnabled()
    {
        Game.Launch(new GameSaveData());
        var outline = Object.FindObjectOfType<SpriteOutline>();
        var block = new MaterialPropertyBlock();
        outline.GetComponent<SpriteRenderer>().GetPropertyBlock(block);
        // Renderer.GetPropertyBlock clears the block it is given before copying, so the second
        // read shows only what the renderer holds after the outline is disabled.
        Assert.Equal(1f, block.GetFloat("_Outline"));
        Assert.Equal(outline.color, block.GetColor("_OutlineColor"));
        outline.enabled = false;
        outline.GetComponent<SpriteRenderer>().GetPropertyBlock(block);
        Assert.Equal(0f, block.GetFloat("_Outline"));
    }

    [Fact]
    public void TermsReadInEnglishAndFormatTermsKeepTheirPlaceholder()
    {
        // No Launch is needed, since these checks only look up terms.
        Assert.Equal("Selected", Helper.Loc("Selected"));
        Assert.Equal("Select", Helper.Loc("Select"));
        Assert.Equal("New Record!", Helper.Loc("New Record"));
        Assert.Equal("Level {0}", Helper.Loc("LevelDes"));
        // "Level cleared" keeps its {0} placeholder, so formatting it with 3 gives the win text
        // seen in the level-clear test.
        Assert.Equal("Level 3 cleared!", string.Format(Helper.Loc("Level cleared"), 3));
    }
}
