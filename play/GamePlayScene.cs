// The GamePlay scene, built in code as the Unity player would load it from the scene file: every
// object the scripts read, their inspector values, the inactive templates they instantiate, and
// every button wired to its handler by persistent calls. Sprites, clips and videos are blank
// placeholders. World units are screen pixels with the camera at the centre.
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class GamePlayScene
{
    /// <summary>
    /// The key under which Register files Build with SceneManager and under which Load builds it.
    /// </summary>
    public const string Name = "GamePlay";
    /// <summary>
    /// Assigned to the ball, bullet and drop-coin templates below, so physics and scripts can tell
    /// these bodies apart by layer number.
    /// </summary>
    public const int BallLayer = 8, BulletLayer = 9, CoinLayer = 10;

    /// <summary>
    /// Only maps Name to Build; nothing is created until SceneManager.Build(Name) is called.
    /// </summary>
    public static void Register() => SceneManager.RegisterBuilder(Name, Build);

    // Loads the scene for the first time, as the player does at launch.
    public static void Load()
    {
        // Must come before the Build call, or SceneManager has no builder filed under Name.
        Register();
        SceneManager.Build(Name);
    }

    /// <summary>
    /// Set once near the top of Build, before BuildWorld and the UI builders run. Every builder and
    /// TopBtn reads it to fill the stage's fields and to target button listeners, so it must be
    /// assigned first. Each Build replaces it with the new scene's GameStage.
    /// </summary>
    static GameStage stage;

    static void Build()
    {
        // Units are pixels per second squared, because world units are screen pixels.
        Physics2D.gravity = new Vector2(0, -1200f);

        var gameDataGo = Go("GameData", null, 0, 0);
        var gameData = gameDataGo.AddComponent<GameData>();
        gameData.eachLevelBallNum = 50;
        gameData.ballSpeedRate = 0.2f;
        gameData.ballMaxNumInScreen = 12;
        var player = gameDataGo.AddComponent<AudioSourcePlayer>();
        player.audioSource = gameDataGo.AddComponent<AudioSource>();
        // The order here fixes each clip's index in clipArr; Clip with 0.5 seconds gives 22050
        // mono samples each.
        string[] clipNames = { "switch", "bottonBtn", "btn", "shoot1", "Coin", "upgrade", "win", "lose" };
        player.clipArr = new AudioClip[clipNames.Length];
        for (int i = 0; i < clipNames.Length; i++) player.clipArr[i] = Clip(clipNames[i], 0.5f);
        gameData.audioSourcePlayer = player;

        var cameraGo = Go("Main Camera", null, 0, 0);
        cameraGo.tag = "MainCamera";
        // Half the view height, so the view spans y from -960 to 960 around the camera at the
        // origin.
        cameraGo.AddComponent<Camera>().orthographicSize = 960;
        Go("FPSDisplay", null, 0, 0).AddComponent<FPSDisplay>();

        var stageGo = Go("GameStage", null, 0, 0);
        stage = stageGo.AddComponent<GameStage>();
        stage.startBG = stageGo.AddComponent<AudioSource>();
        // A 60-second looping clip for the start screen; Clip gives it 2646000 samples.
        stage.startBG.clip = Clip("menu", 60f);
        stage.startBG.loop = true;

        BuildWorld();

        var canvasGo = Go("Canvas", null, 0, 0);
        gameData.MainCanvas = canvasGo.AddComponent<Canvas>();
        Transform canvas = canvasGo.transform;
        stage.bg = Img("BG", canvas, 0, 0);
        // Ten sprites named bg0 to bg9, kept on the stage while only bg is drawn.
        stage.bgSpArr = Sprites("bg", 10);
        BuildGameUi(canvas);
        // BuildStartScreen must run before BuildBottom: it creates startSceneAnimArr with a null
        // second slot, which BuildBottom then fills with the bottom bar's animation.
        BuildStartScreen(canvas);
        BuildBottom(canvas);
        BuildResults(canvas);
        BuildPanels(canvas);
        stage.weaponPanel = BuildWeaponPanel(canvas);
        stage.skinPanel = BuildSkinPanel(canvas);
        stage.coinShopPanel = BuildCoinShop(canvas);

        stage.loadingScreen = Img("LoadingScreen", canvas, 0, 0);
        // Starts hidden; its fade tween runs to alpha 0.6 over 0.3 seconds once played.
        Anim(stage.loadingScreen.gameObject, DOTweenAnimationType.Fade, Vector3.zero, 0.3f).endValueFloat = 0.6f;
        stage.loadingScreen.gameObject.SetActive(false);
        // Added last, so it is the Canvas's last child and draws over every other UI element; it
        // stays active and opaque black.
        stage.transitionBlack = Img("TransitionBlack", canvas, 0, 0);
        stage.transitionBlack.color = Color.black;
    }

    static void BuildWorld()
    {
        // The 200-tall box centred at -860 has its top at -760 and its bottom at -960, the bottom
        // edge of the view.
        var ground = Go("Ground", null, 0, -860);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(3000, 200);
        // Full bounciness, shared by the ball template's collider.
        var bouncy = new PhysicsMaterial2D { bounciness = 1f };

        stage.ballContainer = Go("Balls", null, 0, 0);
        stage.dropCoinContainer = Go("Coins", null, 0, 0);
        // Two points on each side, at x 540 and -540, each at heights 150 and 450.
        stage.throwBallPoints = new[]
        {
            Go("ThrowPoint0", null, 540, 150), Go("ThrowPoint1", null, 540, 450),
            Go("ThrowPoint2", null, -540, 150), Go("ThrowPoint3", null, -540, 450)
        };
        // At the cannon's height, -690.
        stage.fingerPoint = Go("FingerPoint", null, 0, -690);

        // Ball template: size and life are set by GameStage.ThrowBall.
        var ballGo = Go("Ball", null, 0, 0);
        ballGo.tag = "Ball";
        ballGo.layer = BallLayer;
        ballGo.AddComponent<Rigidbody2D>().gravityScale = 1f;
        var ballCollider = ballGo.AddComponent<CircleCollider2D>();
        ballCollider.radius = GameData.BALL_REAL_RADIUS / 2f;
        ballCollider.sharedMaterial = bouncy;
        var ball = ballGo.AddComponent<Ball>();
        ball.stage = stage;
        // The template's starting size; the existing comment notes that ThrowBall sets each thrown
        // ball's size and life.
        ball.Size = 1;
        ball.ballSp = Go("Sprite", ballGo.transform, 0, 0).AddComponent<SpriteRenderer>();
        ball.ballSp.gameObject.AddComponent<BallSprite>();
        // Six sprites, ball0 to ball5.
        ball.ballSpArr = Sprites("ball", 6);
        ball.lifeTx = Txt("Text", ballGo.transform, 0, 0, "1");
        // Kept inactive so the template never takes part in play; Program.Show also skips it,
        // since it lists only objects active in the hierarchy.
        ballGo.SetActive(false);
        stage.ballInstance = ball;

        // Drop coin template: falls and rests on the ground until the cannon touches it.
        var coinGo = Go("DropCoin", null, 0, 0);
        coinGo.layer = CoinLayer;
        // A default dynamic body, so copies fall under the -1200 gravity onto Ground.
        coinGo.AddComponent<Rigidbody2D>();
        coinGo.AddComponent<CircleCollider2D>().radius = 30;
        var coin = coinGo.AddComponent<DropCoin>();
        coin.stage = stage;
        coin.container = Go("container", coinGo.transform, 0, 0);
        coin.coinSp = Go("coin", coin.container.transform, 0, 0).AddComponent<SpriteRenderer>();
        // Both faces start hidden under container.
        coin.coinSp.gameObject.SetActive(false);
        coin.diamondSp = Go("diamond", coin.container.transform, 0, 0).AddComponent<SpriteRenderer>();
        coin.diamondSp.gameObject.SetActive(false);
        // Nine sprites, coin0 to coin8.
        coin.coinSPArr = Sprites("coin", 9);
        coinGo.SetActive(false);
        stage.dropCoinInstance = coin;

        var pickUp = Go("DropCoinPickUpTx", null, 0, 0);
        // The label sits 40 above its parent's origin and starts as "$0".
        Txt("Text", pickUp.transform, 0, 40, "$0");
        pickUp.SetActive(false);
        stage.dropCoinPickUpTxInstance = pickUp;

        // Bullet template: one sprite per weapon, the chosen one shown by RefreshGameData.
        var bulletGo = Go("Bullet", null, 0, 0);
        bulletGo.layer = BulletLayer;
        // Kinematic, so gravity does not pull the bullet and it moves only as scripts drive it.
        bulletGo.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var bulletCollider = bulletGo.AddComponent<CircleCollider2D>();
        bulletCollider.radius = 15;
        // As a trigger it reports overlaps with balls and coins without pushing them.
        bulletCollider.isTrigger = true;
        var bullet = bulletGo.AddComponent<BulletPhysic>();
        // One Bullet per weapon, indexes 0 to 3, each on a child with sprite bullet0 to bullet3.
        bullet.bulletSpArr = new Bullet[4];
        for (int i = 0; i < 4; i++)
        {
            var sp = Go("BulletSp" + i, bulletGo.transform, 0, 0);
            sp.AddComponent<SpriteRenderer>().sprite = Sp("bullet" + i);
            bullet.bulletSpArr[i] = sp.AddComponent<Bullet>();
        }
        bulletGo.SetActive(false);
        stage.bulletInstance = bullet;

        // Like every Particle template, these are inactive and set to destroy their object when
        // the system stops.
        stage.ballBounceParticle = Particle("BallBounceParticle", 0.5f);
        stage.ballHitParticleArr = new[] { Particle("HitParticle0", 0.3f), Particle("HitParticle1", 0.3f), Particle("HitParticle2", 0.3f), Particle("HitParticle3", 0.3f) };
        stage.ballExplodeEffect = Particle("BallExplodeEffect", 0.8f);
        stage.upgradeEffectPrefabs = Particle("UpgradeEffect", 1f);

        // The cannon: four bodies, one shown at a time, each with its shootPos.
        var shooterGo = Go("Shooter", null, 0, -690);
        shooterGo.tag = "shooter";
        shooterGo.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var shooterCollider = shooterGo.AddComponent<BoxCollider2D>();
        shooterCollider.size = new Vector2(160, 140);
        shooterCollider.isTrigger = true;
        var shooter = shooterGo.AddComponent<Shooter>();
        shooter.stage = stage;
        // Sits 90 above the cannon centre, level with each body's shootPos.
        shooter.shootSpark = Go("ShootSpark", shooterGo.transform, 0, 90);
        shooter.shootSpark.AddComponent<SpriteRenderer>();
        shooter.shootSpark.SetActive(false);
        shooter.bodyArr = new ShooterBodyBase[4];
        for (int i = 0; i < 4; i++)
        {
            var bodyGo = Go("Body" + i, shooterGo.transform, 0, 0);
            var body = bodyGo.AddComponent<ShooterBody>();
            shooter.bodyArr[i] = body;
            body.cannon = Go("cannon", bodyGo.transform, 0, 20);
            body.cannon.AddComponent<SpriteRenderer>().sprite = Sp("cannon" + i);
            body.tireRadius = 30;
            body.bodyWidth = 90;
            body.cannonShakeOffset = 8;
            body.tireArr = new[] { SpriteGo("tire1", bodyGo.transform, -45, -40), SpriteGo("tire2", bodyGo.transform, 45, -40) };
            // Bodies 0 and 1 get an empty fire array; bodies 2 and 3 get two flame sprites below
            // the tires.
            body.fireArr = i < 2 ? new GameObject[0] : new[] { SpriteGo("fire1", bodyGo.transform, -30, -70), SpriteGo("fire2", bodyGo.transform, 30, -70) };
            // Found by no field here; it holds only its name and a position 90 above the body
            // centre.
            Go("shootPos", bodyGo.transform, 0, 90);
            bodyGo.SetActive(false);
        }
        // Only body 0's cannon sprite gets a white outline.
        shooter.bodyArr[0].cannon.AddComponent<SpriteOutline>().color = Color.white;
        stage.shooter = shooter;

        var winConfetti = Particle("WinConfettiBlast", 2f);
        // Overrides Particle's Destroy stop action so the confetti object stays after it stops and
        // can be played again.
        winConfetti.GetComponent<ParticleSystem>().stopAction = ParticleSystemStopAction.None;
        stage.WinConfettiBlast = winConfetti;
    }

    static void BuildGameUi(Transform canvas)
    {
        // Score, level progress and pause, brought down from above the screen when play starts.
        var gameTop = Go("GameTop", canvas, 0, 1100);
        // GameTop starts at 1100, above the view's top edge at 960; the tween with id "1" moves it
        // to 820 and the one with id "2" to 752.
        Anim(gameTop, DOTweenAnimationType.Move, new Vector3(0, 820), 0.3f, "1");
        Anim(gameTop, DOTweenAnimationType.Move, new Vector3(0, 752), 0.3f, "2");
        // Holds both tweens in the order they were added.
        stage.gameSceneAnimArr = gameTop.GetComponents<DOTweenAnimation>();
        stage.scoreTx = Txt("ScoreTx", gameTop.transform, 0, 0, "0");
        stage.progressBar = SpriteGo("ProgressBar", gameTop.transform, 0, -70);
        stage.currentLvTx = Txt("CurrentLvTx", gameTop.transform, -300, -70, "1");
        stage.nextLvTx = Txt("NextLvTx", gameTop.transform, 300, -70, "2");
        // The stage keeps the button's GameObject, not the Button; a click calls PauseBtnClick on
        // the stage.
        stage.pauseBtn = Btn("PauseBtn", gameTop.transform, -460, 0, stage, "PauseBtnClick").gameObject;
        stage.gameOverTx = Txt("GameOverTx", canvas, 0, 600, "GAME OVER").gameObject;
        stage.gameOverTx.SetActive(false);

        // A row near the top edge holding the coin and life counters.
        stage.topUIs = Go("TopUIs", canvas, 0, 880);
        stage.coinCell = Go("CoinCell", stage.topUIs.transform, 330, 0);
        stage.coinTx = Txt("CoinTx", stage.coinCell.transform, 40, 0, "0");
        stage.lifeCell = Go("LifeCell", stage.topUIs.transform, 100, 0);
        // The life count has no field of its own and is reached only through lifeCell.
        Txt("Text", stage.lifeCell.transform, 30, 0, "0");
    }

    static void BuildStartScreen(Transform canvas)
    {
        var startScreen = Go("StartScreen", canvas, 0, 0);
        // Moves the start screen up to 1900, so its centre ends 940 above the view's top edge.
        Anim(startScreen, DOTweenAnimationType.Move, new Vector3(0, 1900), 0.4f);
        // The level text and the high-score text share one spot; the score starts fully
        // transparent, and the two fades below switch between them.
        stage.startSceneCurrentLvTx = Txt("LevelTx", startScreen.transform, 0, 520, "LEVEL {0}");
        stage.startSceneHighstScoreTx = Txt("HighScoreTx", startScreen.transform, 0, 520, "0");
        stage.startSceneHighstScoreTx.color = Color.clear;
        // Both fades last 1.5 seconds, share id "1" and loop endlessly (loops -1); only the
        // score's fade sets an end alpha, 1.
        var lvFade = Anim(stage.startSceneCurrentLvTx.gameObject, DOTweenAnimationType.Fade, Vector3.zero, 1.5f, "1");
        lvFade.loops = -1;
        var scoreFade = Anim(stage.startSceneHighstScoreTx.gameObject, DOTweenAnimationType.Fade, Vector3.zero, 1.5f, "1");
        scoreFade.endValueFloat = 1f;
        scoreFade.loops = -1;
        stage.levelNumAndHighScoreSwitchAnim = new[] { lvFade, scoreFade };
        Txt("TapToStartTx", startScreen.transform, 0, 0, "TAP TO START");

        var topBtns = Go("TopBtns", startScreen.transform, 0, 760);
        // The fourth slot stays null until it is filled with MoreGameBtn inside the setting bar.
        stage.topBtnArr = new[]
        {
            TopBtn("SkinBtn", topBtns.transform, -360, "SkinOpenBtnClick"),
            TopBtn("WeaponBtn", topBtns.transform, -180, "WeaponOpenBtnClick"),
            TopBtn("CoinShopBtn", topBtns.transform, 0, "CoinShopBtnClick"),
            null
        };
        Btn("SettingBtn", topBtns.transform, 400, 0, stage, "SettingBtnClick");
        var settingBar = Go("SettingBar", topBtns.transform, 400, 200);
        // The bar sits 200 above the setting button, with a 0.3-second move tween ending at (400,
        // 460).
        Anim(settingBar, DOTweenAnimationType.Move, new Vector3(400, 460), 0.3f);
        stage.settingBarAnim = settingBar.GetComponents<DOTweenAnimation>();
        // Each setting button carries an icon child that the stage keeps instead of the button.
        stage.vibrateIcon = SpriteGo("VibrateIcon", Btn("VibrateBtn", settingBar.transform, 0, -100, stage, "VibrateBtnClick").transform, 0, 0);
        stage.soundIcon = SpriteGo("SoundIcon", Btn("SoundBtn", settingBar.transform, 0, -200, stage, "SoundBtnClick").transform, 0, 0);
        stage.topBtnArr[3] = TopBtn("MoreGameBtn", settingBar.transform, 0, "MoreGameBtnClick");
        // TopBtn places every button at y 0, so this one is moved to -300, below the vibrate
        // (-100) and sound (-200) buttons in the bar.
        stage.topBtnArr[3].transform.localPosition = new Vector3(0, -300);

        // A world object, not under the Canvas. Its 1080 by 1100 trigger centred at -100 covers x
        // from -540 to 540 and y from -650 to 450. It starts inactive.
        var touchGo = Go("StartGameTouchArea", null, 0, -100);
        touchGo.AddComponent<BoxCollider2D>().size = new Vector2(1080, 1100);
        touchGo.GetComponent<BoxCollider2D>().isTrigger = true;
        stage.startGameTouchArea = touchGo.AddComponent<StartGameTouchArea>();
        stage.startGameTouchArea.stage = stage;
        touchGo.SetActive(false);

        // The hand sits at -760, the ground's top, and starts hidden along with its text.
        var tutorialHand = SpriteGo("TutorialHand", canvas, 0, -760);
        var tutorialTx = Txt("TutorialTx", canvas, 0, -500, "UPGRADE YOUR CANNON").gameObject;
        tutorialHand.SetActive(false);
        tutorialTx.SetActive(false);
        stage.tutorialContentArr = new[] { tutorialHand, tutorialTx };
        // The second slot is left null for BuildBottom to fill.
        stage.startSceneAnimArr = new[] { startScreen.GetComponent<DOTweenAnimation>(), null };
    }

    static GameObject TopBtn(string name, Transform parent, float x, string method)
    {
        // Every top button calls its handler on the stage and gets a hidden alert badge offset 40
        // right and 40 up.
        var btn = Btn(name, parent, x, 0, stage, method).gameObject;
        SpriteGo("alert", btn.transform, 40, 40).SetActive(false);
        return btn;
    }

    static void BuildBottom(Transform canvas)
    {
        // The upgrade bar: five tabs with their contents, the upgrade button and the watch-ad
        // button. It slides away when play starts and comes back on a win.
        var bottom = Go("Bottom", canvas, 0, -820);
        // Moves the bar from -820 to -1300, below the view's bottom edge at -960.
        stage.bottomAnim = Anim(bottom, DOTweenAnimationType.Move, new Vector3(0, -1300), 0.3f);
        stage.startSceneAnimArr[1] = stage.bottomAnim;
        stage.upgradeBottom = bottom;

        string[] tabs = { "SpeedBtn", "FireBtn", "CoinBtn", "OfflineBtn", "LifeBtn" };
        stage.switchButtonArr = new GameObject[5];
        stage.bottomMenuContentArr = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Five tabs spaced 200 apart: i = 0 sits at -400 and i = 4 at 400.
            var tab = Go(tabs[i], bottom.transform, -400 + 200 * i, -80);
            // The tab's own GameObject is the argument, so UpgradeItemSwitchClick receives the tab
            // that was clicked.
            tab.AddComponent<Button>().onClick.AddPersistentListener(stage, "UpgradeItemSwitchClick", tab);
            var image = Go("Image", tab.transform, 0, 0);
            image.AddComponent<Image>();
            Anim(image, DOTweenAnimationType.Scale, new Vector3(1.1f, 1.1f, 1), 0.3f, "1");
            // Both tweens have id "1": the image grows to 1.1 over 0.3 seconds, then shrinks back
            // to 1 after a 0.3-second delay.
            Anim(image, DOTweenAnimationType.Scale, new Vector3(1, 1, 1), 0.3f, "1").delay = 0.3f;
            stage.switchButtonArr[i] = tab;

            var content = Go("Content" + i, bottom.transform, 0, 60);
            // Each content holds one empty Num text and starts hidden.
            Txt("Num", content.transform, 0, 0, "");
            content.SetActive(false);
            stage.bottomMenuContentArr[i] = content;
        }
        // SpeedBtn, the first tab, is the default selection.
        stage.defaultSelectBtn = stage.switchButtonArr[0];

        stage.upgradeBtn = Btn("UpgradeBtn", bottom.transform, 250, 160, stage, "UpgradeBtnClick").gameObject;
        var upgradeContent = Go("content", stage.upgradeBtn.transform, 0, 0);
        for (int i = 0; i < 5; i++)
        {
            // Even i scales to 1.08 and odd i back to 1, each over 0.15 seconds. The delays are 0,
            // 0.15, 0.3, 0.45 and 0.6, so the pulses run back to back and end at 1.08 after 0.75
            // seconds.
            var pulse = Anim(upgradeContent, DOTweenAnimationType.Scale, new Vector3(i % 2 == 0 ? 1.08f : 1f, i % 2 == 0 ? 1.08f : 1f, 1), 0.15f);
            pulse.delay = 0.15f * i;
        }
        Txt("PriceTx", upgradeContent.transform, 0, -30, "0");
        Txt("Upgrade", upgradeContent.transform, 0, 20, "UPGRADE");
        // BUY shares UPGRADE's position and starts hidden.
        Txt("buy", upgradeContent.transform, 0, 20, "BUY").gameObject.SetActive(false);

        // A null target makes Btn add no click listener; the ad component's videoFinishEvent
        // carries the call instead.
        var adBtn = Btn("UpgradeWatchAdBtn", bottom.transform, -250, 160, null, null);
        stage.UpgradeWatchAdBtn = adBtn.gameObject;
        var ads = AdsButton(adBtn.gameObject, stage, "UpgradeRewardVideoFinish", null);
        Txt("Upgrade", ads.btnContainer.transform, 0, 0, "FREE UPGRADE");
        // FREE LIFE shares FREE UPGRADE's spot and starts hidden.
        Txt("get", ads.btnContainer.transform, 0, 0, "FREE LIFE").gameObject.SetActive(false);
    }

    static UnityAdsButton AdsButton(GameObject go, Object target, string method, object argument)
    {
        // Gives the button a btnContainer child for its labels. The finish event holds one
        // persistent call to method on target with argument. The failed event starts with no
        // listeners.
        var ads = go.AddComponent<UnityAdsButton>();
        ads.btnContainer = Go("btnContainer", go.transform, 0, 0);
        ads.videoFinishEvent = new UnityEvent();
        ads.videoFinishEvent.AddPersistentListener(target, method, argument);
        ads.videoFailedEvent = new UnityEvent();
        return ads;
    }

    static void BuildResults(Transform canvas)
    {
        // Game over and win results, brought down from above the screen.
        stage.recordTx = Txt("recordTx", canvas, 0, 1300, "BEST {0}");
        // recordTx starts at 1300, above the view; its tween with id "1" moves it to 450 and the
        // one with id "2" scales it to 1.3.
        var recordDown = Anim(stage.recordTx.gameObject, DOTweenAnimationType.Move, new Vector3(0, 450), 0.3f, "1");
        Anim(stage.recordTx.gameObject, DOTweenAnimationType.Scale, new Vector3(1.3f, 1.3f, 1), 0.3f, "2");
        var progressPanel = Go("progress Panel", canvas, 0, 1400);
        // The panel moves from 1400 down to 300.
        var progressDown = Anim(progressPanel, DOTweenAnimationType.Move, new Vector3(0, 300), 0.3f);
        stage.progressTx = Txt("ProgressTx", progressPanel.transform, 0, 0, "{0}%");
        stage.bringdownResultAnimArr = new[] { recordDown, progressDown };
        // Holds only the progress tween, while bringdownResultAnimArr holds both the record and
        // progress tweens.
        stage.gameWinAnimArr = new[] { progressDown };
        stage.tapToContinueTx = Txt("TapToContinueTx", canvas, 0, -300, "TAP TO CONTINUE");
        stage.tapToContinueTx.gameObject.SetActive(false);
    }

    static void BuildPanels(Transform canvas)
    {
        // Index 0 has the double-reward ad button; index 1, the offline panel, does not. Both show
        // the same title.
        stage.rewardCoinPanelArr = new[] { RewardPanel("RewardCoinPanel", canvas, true), RewardPanel("RewardCoinPanelOffline", canvas, false) };

        var review = Go("ReviewPanel", canvas, 0, 0);
        stage.reviewPanel = review.AddComponent<ReviewPanel>();
        stage.reviewPanel.openAnim = new[] { Anim(review, DOTweenAnimationType.Scale, new Vector3(1.05f, 1.05f, 1), 0.3f) };
        // The review buttons call the stage, not the ReviewPanel.
        Btn("RateBtn", review.transform, 0, -100, stage, "ReviewBtnClick");
        Btn("CloseBtn", review.transform, 300, 300, stage, "CloseRatePanel");
        review.SetActive(false);

        var extra = Go("ExtraLifePanel", canvas, 0, 0);
        var extraPanel = extra.AddComponent<ExtraPanel>();
        extraPanel.stage = stage;
        Txt("Text", extra.transform, 0, 200, "USE AN EXTRA LIFE?");
        // These two buttons call the ExtraPanel itself, which holds the stage.
        Btn("UseLifeBtn", extra.transform, 0, 0, extraPanel, "UseLifeBtnClick");
        Btn("NoThanksBtn", extra.transform, 0, -200, extraPanel, "GiveUpBtnClick");
        extra.SetActive(false);
        stage.extraLifePanle = extraPanel;

        var pause = Go("PauseBG", canvas, 0, 0);
        // Starts as transparent black; its fade tween takes the overlay to alpha 0.6 over 0.3
        // seconds.
        pause.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        stage.pauseBg = pause.AddComponent<PauseBG>();
        stage.pauseBg.animArr = new[] { Anim(pause, DOTweenAnimationType.Fade, Vector3.zero, 0.3f) };
        stage.pauseBg.animArr[0].endValueFloat = 0.6f;
        Txt("Text", pause.transform, 0, 0, "TAP TO RESUME");
        pause.SetActive(false);

        var effect = Go("CoinGetEffect", canvas, 0, 0);
        var coinGet = effect.AddComponent<CoinGetEffect>();
        coinGet.coinNumTx = Txt("Text", effect.transform, 0, 0, "+0");
        // An inactive template the stage keeps under coinGetEffectPrefabs.
        effect.SetActive(false);
        stage.coinGetEffectPrefabs = coinGet;
    }

    static RewardCoinPanel RewardPanel(string name, Transform canvas, bool withAd)
    {
        var go = Go(name, canvas, 0, 0);
        var panel = go.AddComponent<RewardCoinPanel>();
        panel.openAnim = new[] { Anim(go, DOTweenAnimationType.Scale, new Vector3(1.05f, 1.05f, 1), 0.3f) };
        Txt("Title", go.transform, 0, 250, "OFFLINE REWARD");
        panel.rewardCoinTx = Txt("RewardCoinTx", go.transform, 0, 100, "0");
        // Claim and the ad's finish both call RewardCoinBtnClick, with false and true
        // respectively.
        Btn("ClaimBtn", go.transform, 0, -100, stage, "RewardCoinBtnClick", false);
        if (withAd)
        {
            var ad = Btn("DoubleBtn", go.transform, 0, -250, null, null);
            Txt("Text", AdsButton(ad.gameObject, stage, "RewardCoinBtnClick", true).btnContainer.transform, 0, 0, "x2");
        }
        go.SetActive(false);
        return panel;
    }

    static WeaponPanel BuildWeaponPanel(Transform canvas)
    {
        var go = Go("WeaponPanel", canvas, 0, 0);
        var panel = go.AddComponent<WeaponPanel>();
        panel.stage = stage;
        panel.openArr = new[] { Anim(go, DOTweenAnimationType.Scale, new Vector3(1.02f, 1.02f, 1), 0.25f) };
        panel.selectedBG = SpriteGo("SelectedBG", go.transform, 0, 600);
        panel.selectItemsArr = new GameObject[4];
        panel.selectButtonArr = new GameObject[4];
        panel.buyButtonArr = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Rows at y 600, 220, -160 and -540 (600 - 380 i).
            var item = Go("Weapon" + i, go.transform, 0, 600 - 380 * i);
            panel.selectItemsArr[i] = item;
            // Select and Buy share position (300, 0) in each row; all three row buttons pass the
            // row index i to their panel handler.
            var select = Btn("SelectBtn", item.transform, 300, 0, panel, "SelectBtnClick", i);
            Txt("Text (1)", select.transform, 0, 0, "Select");
            panel.selectButtonArr[i] = select.gameObject;
            var buy = Btn("BuyBtn", item.transform, 300, 0, panel, "BuyBtnClick", i);
            Txt("Text", buy.transform, 0, 0, "0");
            panel.buyButtonArr[i] = buy.gameObject;
            Btn("VideoBtn", item.transform, -300, 0, panel, "VideoBtnClick", i);
        }
        Btn("CloseBtn", go.transform, 450, 850, panel, "CloseBtnClick");

        // The video intro template: its clip plays in a loop and the panel opens once prepared.
        var intro = Go("VideoIntroPanel", go.transform, 0, 0);
        var introPanel = intro.AddComponent<VideoIntroPanel>();
        introPanel.openAnims = new[] { Anim(intro, DOTweenAnimationType.Scale, new Vector3(1.05f, 1.05f, 1), 0.3f) };
        introPanel.videoArr = new VideoClip[4];
        // Four clips named weapon0 to weapon3, each 4 long.
        for (int i = 0; i < 4; i++) introPanel.videoArr[i] = new VideoClip { name = "weapon" + i, length = 4 };
        var videoGo = Go("Video", intro.transform, 0, 100);
        var video = videoGo.AddComponent<GuideVideoPlayer>();
        video.image = videoGo.AddComponent<RawImage>();
        // The video object starts hidden inside the hidden intro template.
        videoGo.SetActive(false);
        introPanel.videoPlayer = video;
        Btn("CloseBtn", intro.transform, 400, 600, introPanel, "CloseBtnClick");
        intro.SetActive(false);
        panel.introPanelPrefabs = introPanel;
        go.SetActive(false);
        return panel;
    }

    static SkinPanel BuildSkinPanel(Transform canvas)
    {
        var go = Go("SkinPanel", canvas, 0, 0);
        var panel = go.AddComponent<SkinPanel>();
        panel.stage = stage;
        // This scale tween is not stored on the panel.
        Anim(go, DOTweenAnimationType.Scale, new Vector3(1.02f, 1.02f, 1), 0.3f);
        var dark = Img("Dark", go.transform, 0, 0);
        dark.color = new Color(0, 0, 0, 0);
        panel.bgDarkAnim = Anim(dark.gameObject, DOTweenAnimationType.Fade, Vector3.zero, 0.3f);
        // The dark overlay starts transparent and its tween fades it to alpha 0.6.
        panel.bgDarkAnim.endValueFloat = 0.6f;
        // Ten sprites, skin0 to skin9.
        panel.skinSpArr = Sprites("skin", 10);
        panel.cellContainer = Go("Cells", go.transform, 0, 0);
        panel.selectBg = SpriteGo("SelectBg", go.transform, 0, 907);
        Btn("CloseBtn", go.transform, 450, 850, panel, "CloseBtnClick");

        // One row of the skin list; SkinPanel makes a copy per skin.
        var cellGo = Go("SkinCell", go.transform, 0, 0);
        var cell = cellGo.AddComponent<BuySkinCell>();
        cell.bg = cellGo.AddComponent<Image>();
        cell.skinImg = Img("Skin", cellGo.transform, -300, 0);
        // Buy and select sit at the same spot and pass the template cell as their argument to the
        // panel's handlers.
        var buy = Btn("buyBtn", cellGo.transform, 300, 0, panel, "BuyBtnClick", cell);
        cell.buyBtn = buy.gameObject;
        cell.priceTx = Txt("PriceTx", buy.transform, 0, 0, "0");
        var select = Btn("selectBtn", cellGo.transform, 300, 0, panel, "SelectBtnClick", cell);
        cell.selectBtn = select.gameObject;
        cell.selectTx = Txt("SelectTx", select.transform, 0, 0, "Select");
        cellGo.SetActive(false);
        panel.buySkinCellPrefab = cell;
        go.SetActive(false);
        return panel;
    }

    static CoinShopPanel BuildCoinShop(Transform canvas)
    {
        var go = Go("CoinShopPanel", canvas, 0, 0);
        var panel = go.AddComponent<CoinShopPanel>();
        panel.openAnim = new[] { Anim(go, DOTweenAnimationType.Scale, new Vector3(1.02f, 1.02f, 1), 0.3f) };
        panel.priceTxArr = new Text[5];
        panel.nameTxArr = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            // Packs at y 600, 300, 0, -300 and -600.
            var pack = Go("Pack" + (i + 1), go.transform, 0, 600 - 300 * i);
            panel.nameTxArr[i] = Txt("NameTx", pack.transform, -200, 0, "Coin Pack " + (i + 1));
            // The argument is the 0-based index, while the pack names count from 1.
            var buy = Btn("BuyBtn", pack.transform, 300, 0, stage, "BuyCoinBtnClick", i);
            panel.priceTxArr[i] = Txt("PriceTx", buy.transform, 0, 0, "");
        }
        // The close button calls the stage, not the panel.
        Btn("CloseBtn", go.transform, 450, 850, stage, "CoinShopCloceBtnClick");
        var loading = Img("Loading", go.transform, 0, 0);
        // The loading overlay starts hidden and fades to 0.6 alpha over 0.25 seconds when played.
        Anim(loading.gameObject, DOTweenAnimationType.Fade, Vector3.zero, 0.25f).endValueFloat = 0.6f;
        loading.gameObject.SetActive(false);
        panel.loadingScreen = loading.gameObject;
        go.SetActive(false);
        return panel;
    }

    // Helpers that stand for the inspector.

    static GameObject Go(string name, Transform parent, float x, float y)
    {
        var go = new GameObject(name);
        // With false, the local position set next is relative to the parent; a null parent leaves
        // the object at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject SpriteGo(string name, Transform parent, float x, float y)
    {
        var go = Go(name, parent, x, y);
        // The sprite takes the object's name, which is what Program.Show prints for it.
        go.AddComponent<SpriteRenderer>().sprite = Sp(name);
        return go;
    }

    static GameObject Particle(string name, float duration)
    {
        var go = Go(name, null, 0, 0);
        var particles = go.AddComponent<ParticleSystem>();
        particles.duration = duration;
        // Destroy removes the object once the system has stopped; callers can set stopAction
        // again, as the confetti does.
        particles.stopAction = ParticleSystemStopAction.Destroy;
        go.SetActive(false);
        return go;
    }

    static Text Txt(string name, Transform parent, float x, float y, string text)
    {
        var t = Go(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, float x, float y)
    {
        var image = Go(name, parent, x, y).AddComponent<Image>();
        image.sprite = Sp(name);
        return image;
    }

    static Button Btn(string name, Transform parent, float x, float y, Object target, string method, object argument = null)
    {
        var go = Go(name, parent, x, y);
        // The Image serves as the button's graphic. When target is null, no listener is added.
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (target != null) button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    static DOTweenAnimation Anim(GameObject go, DOTweenAnimationType type, Vector3 end, float duration, string id = "")
    {
        var anim = go.AddComponent<DOTweenAnimation>();
        anim.animationType = type;
        anim.endValueV3 = end;
        anim.duration = duration;
        anim.id = id;
        // The tweens never start on their own and are not killed on completion, so code can play
        // them again later.
        anim.autoPlay = false;
        anim.autoKill = false;
        return anim;
    }

    static Sprite Sp(string name)
    {
        // A 1-by-1 texture with its pivot at the bottom-left corner.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Sprites(string name, int count)
    {
        var result = new Sprite[count];
        // Names run from name0 to name(count - 1).
        for (int i = 0; i < count; i++) result[i] = Sp(name + i);
        return result;
    }

    /// <summary>
    /// Mono at 44100 Hz; the sample count is truncated, so 0.5 seconds gives 22050 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
}
