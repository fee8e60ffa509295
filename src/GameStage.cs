/*
 * Runs one play session of a shooter game: Start launches the Init coroutine, which waits until
 * Helper.GD() is available, registers this object as Helper.GD().stage and builds the start
 * screen. Init then either begins play at once (when Helper.GD().isWinToContinue is set) or waits
 * for StartGame. During play, ThrowBallContine spawns balls at random intervals. FixedUpdate moves
 * the shooter and fires volleys on a step counter while the pointer is held, and Update turns
 * press and release into time-scale changes and a scene reload after game over. Upgrade, coin,
 * purchase and panel handlers read and write fields on Helper.SV() and refresh the UI through the
 * CoinNum, LifeNum, ChoseSkin, IsSound and IsVibrate property setters. The flags isGameStart,
 * isGameOver, isGameWin and isPause gate input, shooting and pausing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class GameStage:MonoBehaviour{
	public Ball ballInstance;
	public DropCoin dropCoinInstance;
	public Shooter shooter;
	public BulletPhysic bulletInstance;
	public GameObject ballContainer;
	public GameObject dropCoinContainer;
	public GameObject gameOverTx;
	public GameObject progressBar;
	public GameObject ballBounceParticle;
	public GameObject[] ballHitParticleArr;
	public GameObject ballExplodeEffect;
	public Text currentLvTx;
	public Text startSceneCurrentLvTx;
	public Text startSceneHighstScoreTx;
	public Text nextLvTx;
	public GameObject fingerPoint;
	public GameObject[] switchButtonArr;
	public GameObject vibrateIcon;
	public GameObject soundIcon;
	/// <summary>
	/// The one tween that eases Time.timeScale; every place that starts a new one, or sets
	/// timeScale directly, kills it first so two tweens never fight over the time scale.
	/// </summary>
	Tweener timeChangeTweener;
	public Image loadingScreen;
	/// <summary>
	/// These flags are checked together in Update, ShootWork and PauseBtnClick; in this class
	/// isGameOver and isGameWin are only ever set to true.
	/// </summary>
	public bool isGameStart=false;
	public bool isGameOver=false;
	public bool isGameWin=false;
	public bool isShooterInvisible=false;
	public bool isPause=false;
	public bool isShowTutorialPanel = false;
	public bool isShowReviewPanel = false;
	/// <summary>
	/// Number of FixedUpdate steps between volleys, computed in RefreshGameData and never below 3.
	/// </summary>
	float fireSpeed;
	/// <summary>
	/// CreateBall adds every ball it makes; Update scans this list for the tracking target and
	/// GameOver freezes each entry.
	/// </summary>
	public List<Ball> ballList=new List<Ball>();
	public DOTweenAnimation[] startSceneAnimArr;
	public DOTweenAnimation[] gameSceneAnimArr;
	public DOTweenAnimation[] bringdownResultAnimArr;
	public DOTweenAnimation[] gameWinAnimArr;
	public DOTweenAnimation[] levelNumAndHighScoreSwitchAnim;
	public DOTweenAnimation bottomAnim;

	public GameObject[] bottomMenuContentArr;
	public GameObject defaultSelectBtn;
	public GameObject upgradeBtn;
	public Text coinTx;
	public GameObject lifeCell;
	public Text scoreTx;
	public Text recordTx;
	public Text progressTx;
	public Text tapToContinueTx;
	public bool isRestartable=false;
	public GameObject pauseBtn;
	public StartGameTouchArea startGameTouchArea;

	float bulletDamage=1f;
	/// <summary>
	/// Stack-like pool: PutBullet pushes onto the end and GetBullet takes from the end.
	/// </summary>
	public List<BulletPhysic> bulletPoolList=new List<BulletPhysic>();

	/// <summary>
	/// Guaranteed bullets per volley; addingBulletChance holds the chance of one more.
	/// </summary>
	int shootBullet = 1;
	/// <summary>
	/// True from a press until release, but only set while play is active; it drives both shooter
	/// following and firing.
	/// </summary>
	bool isMouseDown = false;

	/// <summary>
	/// Filled by Update only while chooseShooter is 3 and this is null.
	/// </summary>
	public Ball trackingBall;
	public WeaponPanel weaponPanel;
	public SkinPanel skinPanel;
	public Sprite[] bgSpArr;
	public RewardCoinPanel rewardCoinPanel;
	public RewardCoinPanel[] rewardCoinPanelArr;
	public GameObject[] tutorialContentArr;
	public Image bg;
	/// <summary>
	/// Holds only the latest throw's entry sequence; GameOver pauses it.
	/// </summary>
	Sequence throwBallSequence;
	public PauseBG pauseBg;
	public CoinGetEffect coinGetEffectPrefabs;
	public Image transitionBlack;
	public GameObject UpgradeWatchAdBtn;
	public GameObject WinConfettiBlast;
	public DOTweenAnimation[] settingBarAnim;
	public bool isOnExtraLifePause = false;
	public GameObject[] topBtnArr;
	float score;
	Tweener scorePunch;
	/// <summary>
	/// The setter writes the text as a truncated integer and compares with the old field before
	/// storing, so the punch plays only on a gain and only when no punch is already running; the
	/// value is then mirrored into Helper.GD().score.
	/// </summary>
	public float Score{
		get{
			return score;
		}
		set{
			scoreTx.text=((int)value).ToString();
			if (value > score) {
				if (scorePunch == null || !scorePunch.IsPlaying ()) {
					scorePunch = scoreTx.transform.DOPunchScale (new Vector3 (0.15f, 0.15f), 0.2f, 10, 1f);
				}
			}
			score=value;
			Helper.GD ().score = value;
		}
	}

	public AudioSource startBG;

	public GameObject topUIs;
	public GameObject upgradeBottom;
	public GameObject coinCell;
	Tweener coinPunch;
	/// <summary>
	/// No field of its own: the value lives in Helper.SV().coinNum, and the setter still stores it
	/// when coinTx is null.
	/// </summary>
	public int CoinNum{
		get{
			return Helper.SV().coinNum;
		}
		set{
			if(coinTx!=null){
				coinTx.text=Helper.AbbreviateNumber(value);

				if (value > Helper.SV ().coinNum) {
					if (coinPunch == null || !coinPunch.IsPlaying()) {
						coinPunch = coinTx.transform.DOPunchScale (new Vector3 (0.15f, 0.15f), 0.2f, 10, 1f);
					}
				}

			}

			Helper.SV ().coinNum = value;

		}
	}

	public ReviewPanel reviewPanel;

	/// <summary>
	/// The value is also used as an index into bgSpArr, so it must stay below that array's length.
	/// </summary>
	public int ChoseSkin{
		get{
			return Helper.SV().chooseSkin;
		}
		set{
			Helper.SV().chooseSkin =value;
			bg.sprite = bgSpArr [Helper.SV ().chooseSkin];
		}
	}

	/// <summary>
	/// Stored under upgradeItemLvDic key 5; the life cell is shown only for a positive count.
	/// </summary>
	public int LifeNum{
		get{
			return Helper.SV ().upgradeItemLvDic [5];
		}
		set{
			Helper.SV().upgradeItemLvDic[5]=value;
			if(lifeCell!=null){
				if (value > 0) {
					lifeCell.gameObject.SetActive (true);
					lifeCell.transform.Find ("Text").GetComponent<Text> ().text = Helper.AbbreviateNumber(value);
				} else {
					lifeCell.gameObject.SetActive (false);
				}
			}
		}
	}
	void Start(){
		// Setup runs as a coroutine so it can wait for Helper.GD() and the UI references.
		StartCoroutine (Init ());
	}
	public void StartGame(){
		// State 1 or 2 means the setting bar is opening or open, so it is played back closed.
		if (settingBtnState == 1 || settingBtnState == 2) {
			foreach (var item in settingBarAnim) {
				item.DOPlayBackwards ();
			}
		}
		if (startBG.isPlaying) {
			startBG.Stop ();
		}
		startGameTouchArea.gameObject.SetActive (false);
		RefreshGameData ();
		// Reassigning the carried score refreshes scoreTx; because the field starts at 0, a
		// positive carried score also punches.
		Score = Helper.GD ().score;
		foreach (var anim in startSceneAnimArr) {
			if (anim != null) {
				// The object named "Bottom" is only deactivated when its animation ends, while
				// every other start-screen object is destroyed.
				if (anim.gameObject.name != "Bottom") {
					anim.onComplete.AddListener (() => {
						Destroy (anim.gameObject);
					});
				} else {
					anim.onComplete.AddListener (() => {
						anim.gameObject.SetActive (false);
					});
				}
				anim.DOPlay ();
			}
		}

		// Animation id "2" is used when Helper.GD().isIphoneX is set, and "1" otherwise.
		foreach (var item in gameSceneAnimArr) {
			if (!Helper.GD ().isIphoneX) {
				item.DOPlayById ("1");
			}else{
				item.DOPlayById ("2");
			}
		}
		StartCoroutine (ThrowBallContine (1f));

		// Set last; from the next FixedUpdate the shooter stops wandering and follows the pointer.
		isGameStart = true;
	}
	IEnumerator Init(){
		// Both must be non-null, because the lines below dereference them.
		yield return new WaitUntil (() => Helper.GD () != null && startSceneCurrentLvTx != null);
		Helper.GD ().stage = this;

		// A top button shows its alert dot until its index is recorded in topBtnOpenRecordDic,
		// except on first run. Skin is 0, weapon 1, coin shop 2 and more-games 3, matching the
		// click handlers below.
		int cnt = topBtnArr.Length;
		for (int i = 0; i < cnt; i++) {
			if (!Helper.SV ().topBtnOpenRecordDic.ContainsKey (i) && !Helper.GD().isFirstRun) {
				topBtnArr [i].transform.Find ("alert").gameObject.SetActive (true);
			} else {
				topBtnArr [i].transform.Find ("alert").gameObject.SetActive (false);
			}
		}
		// After three or more failures on this level, with the key 1 upgrade still at 0 and some
		// coins, the tutorial is shown and the start touch area hidden; UpgradeBtnClick clears
		// both.
		if (Helper.GD ().currentLevelFailedNum >= 3 && Helper.SV ().upgradeItemLvDic [1] == 0&&Helper.SV().coinNum>0) {
			foreach (var item in tutorialContentArr) {
				item.SetActive (true);
			}
			isShowTutorialPanel = true;
			startGameTouchArea.gameObject.SetActive (false);
		}

		// Index 1 is used when the device has no network, and index 0 otherwise.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			rewardCoinPanel = rewardCoinPanelArr [1];
		} else {
			rewardCoinPanel = rewardCoinPanelArr [0];
		}

		// The label's own text is the format string, so {0} becomes the current level; once
		// replaced, the placeholder is gone.
		startSceneCurrentLvTx.text=string.Format(startSceneCurrentLvTx.text,Helper.SV().currentLv);
		startSceneHighstScoreTx.text=Helper.SV().highScore.ToString();
		RefreshGameData ();
		if (Helper.SV ().highScore > 0) {
			foreach (var sp in levelNumAndHighScoreSwitchAnim) {
				sp.DORestartById ("1");
			}
		}
		// Force click selects the default tab instantly, with no move tween.
		UpgradeItemSwitchForceClick (defaultSelectBtn);
		// GameWin sets this flag, so the next Init skips the start screen, starts play and fades
		// out the black overlay.
		if (Helper.GD ().isWinToContinue) {
			Helper.GD ().isWinToContinue = false;
			StartGame ();
			Helper.DW (0.2f, () => {
				transitionBlack.DOColor (new Color (0f, 0f, 0f, 0f), 0.2f);
				Helper.DW (0.2f, () => {
					transitionBlack.gameObject.SetActive (false);
				}, false);
			}
			, false);

		} else {
			// Self-assignment runs the setters so the icons match the stored settings.
			IsVibrate=IsVibrate;
			IsSound=IsSound;
			if (Helper.GD ().isNotShowBottom) {
				upgradeBottom.SetActive (false);
				Helper.GD ().isNotShowBottom = false;
			}
			if (Helper.GD ().isIphoneX) {
				// With isIphoneX set, the top UI is lowered by 68 units.
				topUIs.transform.position = new Vector3 (topUIs.transform.position.x, topUIs.transform.position.y-68f, 0);
			}
			if (Helper.SV ().isSound) {
				startBG.Play ();
			}
			transitionBlack.DOColor (new Color (0f, 0f, 0f, 0f), 0.2f);
			Helper.DW (0.2f, () => {
				transitionBlack.gameObject.SetActive (false);
			}
			, false);
			if (!isShowTutorialPanel) {
				startGameTouchArea.gameObject.SetActive (true);
			}
			// While isOntimeRecord is set, the offline reward coroutine runs; RewardCoinBtnClick
			// clears the flag.
			if (Helper.SV ().isOntimeRecord) {
				StartCoroutine (Helper.GD ().GetOfflineCoin ());
			}
		}

	}

	public void RefreshGameData(){
		// Ball max life is currentLv raised to ballLifeIncreaseValue, truncated.
		Helper.GD().CurrentLevelBallMaxLife=(int)Mathf.Pow (Helper.SV().currentLv,Helper.GD().ballLifeIncreaseValue);
		// Steps between volleys is 60/(speed level + 5): level 0 gives 12, level 7 gives 5, and
		// level 15 or higher clamps to 3.
		fireSpeed=(60/(Helper.SV().upgradeItemLvDic[1]+5f));
		if(fireSpeed<3){
			fireSpeed=3;
		}
		// Starting at fireSpeed makes the first FixedUpdate after a press reach the threshold and
		// fire at once.
		updateCnt = (int)fireSpeed;

		// Damage gains 10% per key 2 level, so level 3 gives 1.3.
		bulletDamage=Helper.SV().upgradeItemLvDic[2]*0.1f + 1f;

		// (speed level + 5)/20 with a floor of 1. The integer part is the guaranteed count and the
		// fraction is the chance of an extra bullet: level 20 gives 25/20 = 1.25, one bullet plus
		// a 25% chance of a second. Levels up to 15 give 1 with no extra.
		float num=(Helper.SV().upgradeItemLvDic[1]+5f)/20f;
		float shootNum = num < 1 ? 1 : num;
		shootBullet = (int)shootNum;
		addingBulletChance = shootNum % 1;
		// Only the chosen shooter's sprite stays active on the template, so every clone made from
		// it looks the same.
		bulletInstance.bulletSpArr [Helper.SV().chooseShooter].gameObject.SetActive (true);
		bulletInstance.usedSP = bulletInstance.bulletSpArr [Helper.SV ().chooseShooter].GetComponent<SpriteRenderer> ();
		bulletInstance.bulletSpArr [Helper.SV ().chooseShooter].bulletPhy = bulletInstance;
		for (int i = bulletInstance.bulletSpArr.Length - 1; i >= 0; i--) {
			if (i != Helper.SV ().chooseShooter) {
				Bullet sp = bulletInstance.bulletSpArr [i];
				sp.gameObject.SetActive (false);
			}
		}
		// The level's ball budget is currentLv raised to ballNumIncreaseValue, plus 30. It is
		// counted in size units, which ThrowBall subtracts, and the on-screen count restarts at 0.
		Helper.GD().eachLevelBallNum = (int)Mathf.Pow (Helper.SV().currentLv, Helper.GD().ballNumIncreaseValue) + 30;
		Helper.GD ().currentLevelRemainBallNum = (int)Helper.GD ().eachLevelBallNum;
		Helper.GD().ballNumInScreen=0;


		// Set Level UI
		progressBar.transform.localScale = new Vector3 (0, 1);
		// The progress bar starts empty and the labels show this level and the next.
		currentLvTx.text = Helper.SV().currentLv.ToString ();
		nextLvTx.text = (Helper.SV ().currentLv + 1).ToString ();

		// Update cell Number....
		CoinNum=Helper.SV().coinNum;
		LifeNum=Helper.SV().upgradeItemLvDic[5];
		// Refresh Background Info
		ChoseSkin=Helper.SV().chooseSkin;
	}
	// FX....


	void ShakeEffect(Vector2 strength,float duration=0.3f,int vibrato=17){
		// The previous shake is completed before the new one starts, so a new shake never begins
		// from a displaced camera.
		if (shakeTweener != null) {
			shakeTweener.Kill (true);
		}
		shakeTweener = Camera.main.transform.DOShakePosition (duration, new Vector3 (strength.x, strength.y),vibrato, 90, false, false);
	}

	// Shoot
	Tweener shakeTweener;

	float addingBulletChance;
	/// <summary>
	/// The bullet is deactivated before pooling, so GetBullet must reactivate it.
	/// </summary>
	public void PutBullet(BulletPhysic bullet){
		bullet.gameObject.SetActive (false);
		bulletPoolList.Add (bullet);
	}

	/// <summary>
	/// Reuses the last pooled bullet if there is one, or else clones the template under this
	/// transform.
	/// </summary>
	public BulletPhysic GetBullet(){
		BulletPhysic bullet;
		int index = bulletPoolList.Count;
		if (index > 0) {
			bullet = bulletPoolList [index - 1];
			bulletPoolList.RemoveAt (index - 1);
			bullet.gameObject.SetActive (true);
		} else {
			bullet = Instantiate (bulletInstance, transform);
		}
		return bullet;
	}

	void ShootWork(){
		// Shooting stops once the game is won or lost, or when the shooter has no fire position.
		if (isGameOver || isGameWin || shooter.usingFirePosition == null) {
			return;
		}


		Helper.GD ().audioSourcePlayer.PlayWithName ("shoot1");
		// A roll in 0..1 against the fractional chance adds at most one bullet.
		int index = UnityEngine.Random.Range (0, 1f) <= addingBulletChance ? 1 : 0;
		int shootBulletNum = shootBullet + index;
		// Shooters 2 and 3 fire 1.3 times as many bullets, truncated: 3 becomes 3 and 4 becomes 5.
		if (Helper.SV().chooseShooter == 2 || Helper.SV ().chooseShooter == 3) {
			shootBulletNum = (int)(1.3f * shootBulletNum);
		}
		for (int i = 0; i < shootBulletNum; i++) {
			BulletPhysic bullet=Instantiate (bulletInstance, transform);
			bullet.transform.position = shooter.usingFirePosition.transform.position;
			bullet.gameObject.SetActive (true);
			// The first half of the volley gets ascending sorting orders and the rest negative
			// ones: four bullets get 0, 1, -2 and -3.
			bullet.usedSP.sortingOrder = i >= shootBulletNum / 2 ? -i : i;
			bullet.damage=bulletDamage;
			// Bullets fan out toward points 160 units above, spaced per apart and centred. With 3
			// bullets and spacing 14, startNum is 14, so the offsets are -14, 0 and 14. These
			// shooters fly straight along that direction at 2500, rotated by the angle minus 90 so
			// the sprite's up axis faces travel.
			if (Helper.SV ().chooseShooter == 2 || Helper.SV ().chooseShooter == 3) {
				float per = 14;
				float reduceNum = i * per;
				float startNum = (shootBulletNum - 1) * per / 2;
				Vector3 toPos = new Vector2 (bullet.transform.position.x - startNum + reduceNum, bullet.transform.position.y + 160);
				Vector2 bulletVelocityDir = (toPos - bullet.transform.position).normalized;
				bullet.GetComponent<Rigidbody2D> ().velocity = new Vector2 (bulletVelocityDir.x * 2500, bulletVelocityDir.y * 2500);
				Vector2 v2 = bullet.GetComponent<Rigidbody2D> ().velocity;
				float r = Mathf.Atan2(v2.y, v2.x)*Mathf.Rad2Deg;
				bullet.transform.rotation =  Quaternion.AngleAxis(r-90, new Vector3 (0, 0, 1));
			} else {
				// Other shooters first slide 0.1 s to a fanned point 28 units apart (3 bullets
				// give -28, 0 and 28), then fly straight up at 2500.
				float per = 28;
				float reduceNum = i * per;
				float startNum = (shootBulletNum - 1) * per / 2;
				Vector3 toPos = new Vector2 (bullet.transform.position.x - startNum + reduceNum, bullet.transform.position.y + 160);
				Sequence seq = DOTween.Sequence ().Append (bullet.GetComponent<Rigidbody2D> ().DOMove (toPos, 0.1f)).OnComplete (() => {
					bullet.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 2500);	
				});
				seq.Play ();
			}
		}
		shooter.FireEffect ();
	}

	public void SetLevelProgressBar(){
		// The bar's x scale equals the progress fraction returned by GetCurrentLevelProgress.
		progressBar.transform.DOScale (new Vector3 (Helper.GD ().GetCurrentLevelProgress (), 1, 1f), 0.1f);
	}
	public Ball CreateBall(Vector3 pos){
		Ball ball=Instantiate (ballInstance, ballContainer.transform);
		ballList.Add (ball);
		ball.transform.position=pos;
		ball.gameObject.SetActive (true);
		// Gravity is scaled by 1 + ballSpeedRate, so a base of 1 with a rate of 0.2 becomes 1.2.
		ball.GetComponent<Rigidbody2D> ().gravityScale=ball.GetComponent<Rigidbody2D> ().gravityScale+ball.GetComponent<Rigidbody2D> ().gravityScale*Helper.GD().ballSpeedRate;

		// Each ball receives the next ballCnt value as its sorting order inside the callback
		// passed to Helper.DW.
		Helper.DW (0f, () => {
			ballCnt++;
			ball.SetSortingOrder (ballCnt);
		} , false);

		return ball;
	}
	public DropCoin CreateDropCoin(Vector3 pos){
		DropCoin coin = Instantiate (dropCoinInstance, dropCoinContainer.transform);
		coin.gameObject.SetActive (true);
		coin.transform.position = pos;
		return coin;
	}

	IEnumerator ThrowBallContine(float delay){
		// Each run waits, throws, then starts a fresh coroutine with a 2.5 to 4.5 second delay;
		// the chain ends once isGameOver is set.
		yield return new WaitForSeconds (delay);
		if (!isGameOver) {
			ThrowBall ();
			StartCoroutine (ThrowBallContine (UnityEngine.Random.Range (2.5f, 4.5f)));
		}
	}
	int ballCnt;

	public void ThrowBall(int ballSize=-1){

		// A throw happens only while on-screen units are below the maximum and budget remains.
		if (Helper.GD ().ballNumInScreen < Helper.GD ().ballMaxNumInScreen&&Helper.GD ().currentLevelRemainBallNum > 0) {
			int index = UnityEngine.Random.Range (0, 2);
			int factor = -1;
			if (index == 1) {
				factor = 1;
			}
			Ball ball = CreateBall (new Vector3 (0, 0, 0));
			if (ballSize == -1) {
				// The integer Range excludes 5, so random sizes are 1 to 4.
				ball.Size = UnityEngine.Random.Range (1, 5);
			} else {
				ball.size = ballSize;
			}
			// Below level 3 sizes cap at 2, and on levels 3 to 6 they cap at 3.
			if (ball.size>2&&Helper.SV().currentLv < 3) {
				ball.size = 2;
			}
			if (ball.size > 3 && Helper.SV().currentLv >= 3 && Helper.SV().currentLv < 7) {
				ball.size = 3;
			}
			int decreaseNum = 0;
			// A ball costs 1, 2, 4 or 8 units for sizes 1 to 4, doubling per size.
			switch (ball.size) {
			case 4:
				{
					decreaseNum = 8;
					break;
				}
			case 3:
				{
					decreaseNum = 4;
					break;
				}
			case 2:
				{
					decreaseNum = 2;
					break;
				}
			case 1:
				{
					decreaseNum = 1;
					break;
				}
			}
			// If the cost exceeds the remaining budget, the ball drops to the largest size that
			// fits: with 5 left, a size 4 ball becomes size 3, costing 4 and leaving 1.
			if (decreaseNum > Helper.GD ().currentLevelRemainBallNum) {
				if (Helper.GD ().currentLevelRemainBallNum >= 4) {
					ball.Size = 3;
					decreaseNum = 4;
				} else if (Helper.GD ().currentLevelRemainBallNum >= 2) {
					ball.Size = 2;
					decreaseNum = 2;
				} else if (Helper.GD ().currentLevelRemainBallNum > 0) {
					ball.Size = 1;
					decreaseNum = 1;
				}
			}
			Vector2 ballPos;
			// Index 0 spawns beyond the right edge between points 0 and 1 with factor -1; index 1
			// spawns beyond the left edge between points 2 and 3 with factor 1, so the ball always
			// moves inward.
			if (index == 0) {
				ballPos = new Vector2 (Helper.GetRightPoint () + Helper.GetBallReadWidth(ball), UnityEngine.Random.Range (throwBallPoints[0].transform.position.y, throwBallPoints[1].transform.position.y));
			} else {
				ballPos = new Vector2 (Helper.GetLeftPoint () - Helper.GetBallReadWidth(ball), UnityEngine.Random.Range (throwBallPoints[2].transform.position.y, throwBallPoints[3].transform.position.y));
			}

			ball.transform.position = ballPos;
			Helper.GD ().currentLevelRemainBallNum -= decreaseNum;

			// The on-screen count is tracked in size units, not in balls.
			Helper.GD ().ballNumInScreen += decreaseNum;
			// Set Ball Life..
			float percentage = Helper.GD ().GetCurrentLevelProgress () + 0.15f;
			if (percentage > 1) {
				percentage = 1;
			}
			float ballLife =  percentage * Helper.GD ().CurrentLevelBallMaxLife;
			int x = (int)UnityEngine.Random.Range (Mathf.Max (ballLife * 0.5f, 1), Mathf.Min (Mathf.Max (ballLife * 1.5f, 1), (int)Helper.GD ().CurrentLevelBallMaxLife));

			// Image tiers number 3 below level 30, 4 from 30, 5 from 60 and 6 from 90.
			float step = 3;
			if (Helper.SV ().currentLv >= 30 && Helper.SV ().currentLv < 60) {
				step = 4;
			} else if (Helper.SV ().currentLv >= 60 && Helper.SV ().currentLv < 90) {
				step = 5;
			} else if (Helper.SV ().currentLv >= 90) {
				step = 6;
			}
			// The ball's image is picked by the band x falls in: each band is max/step wide and
			// extended by 10% of max, and the first match wins. With max 90 and step 3, x = 35
			// fits band 0 (limit 39), while x = 45 moves on to band 1.
			float percentageStep = Helper.GD().CurrentLevelBallMaxLife / step;
			float pic = 0;
			for(int i = 0; i <step; i++){
				if (x >= pic&&x <= Mathf.Max(pic+percentageStep+Helper.GD ().CurrentLevelBallMaxLife*0.1f,1)) {
					ball.ImageIndex = i;
					break;
				}
				pic += percentageStep;
			}

			ball.originLife = x;
			ball.Life = x;
			// The ball slides in by twice its width at 400 units per second, then gets a
			// horizontal velocity of 200 and spin in the same direction.
			float moveHalfDistance=Helper.GetBallReadWidth(ball)*2;
			float duration = moveHalfDistance / 400;
			throwBallSequence = DOTween.Sequence ();
			throwBallSequence.Append (ball.GetComponent<Rigidbody2D> ().DOMoveX (ball.transform.position.x + moveHalfDistance * factor, duration));
			throwBallSequence.AppendCallback (()=>{
				// The ball may already be destroyed when the sequence ends, so the callback checks
				// it.
				if (ball != null) {
					ball.GetComponent<Rigidbody2D> ().velocity = new Vector2 (200 * factor, 0);
					ball.GetComponent<Rigidbody2D> ().AddTorque (1000000 * factor);
				}
			});
		}
	}
	public void PlayBallBounceEffect(Vector2 pos,int size){
		GameObject particle = Instantiate (ballBounceParticle,transform);
		// Sizes outside 1 to 4 get neither scaling nor shake; size 1 shakes with zero strength,
		// which still ends any running shake.
		switch (size) {
		case 1:
			particle.transform.localScale = new Vector3 (50, 50);
			ShakeEffect (new Vector2 (0f, 0f),0.3f,17);
			break;
		case 2:
			particle.transform.localScale =new Vector3( 70, 70);
			ShakeEffect (new Vector2 (11f, 11f),0.3f,17);
			break;
		case 3:
			particle.transform.localScale = new Vector3 (80, 80);
			ShakeEffect (new Vector2 (13f, 13f),0.3f,17);
			break;
		case 4:
			particle.transform.localScale = new Vector3 (100, 100);
			ShakeEffect (new Vector2 (15f, 15f),0.3f,17);
			break;
		}
		particle.SetActive (true);
		particle.transform.position = pos;
	}
	public void PlayBallHitEffect(Vector2 pos,Vector2 distance){
		// The hit particle comes from the entry for the chosen shooter and is rotated so its up
		// axis follows distance.
		GameObject particle = Instantiate (ballHitParticleArr[Helper.SV().chooseShooter],transform);
		Vector2 v2 = distance;
		float r = Mathf.Atan2(v2.y, v2.x)*Mathf.Rad2Deg;
		particle.transform.rotation =  Quaternion.AngleAxis(r-90, new Vector3 (0, 0, 1));
		particle.transform.position = pos;
		particle.SetActive (true);
	}
	public void PlayBallExplodeEffect(Vector2 pos,int size){
		GameObject particle = Instantiate (ballExplodeEffect,transform);
		particle.transform.position = pos;
		// Only sizes 2 to 4 shake the camera; the particle shrinks for smaller balls.
		switch (size) {
		case 1:
			particle.transform.localScale *= 0.4f;
			break;
		case 2:
			ShakeEffect (new Vector2 (11f, 11f),0.3f,17);
			particle.transform.localScale *= 0.6f;
			break;
		case 3:
			ShakeEffect (new Vector2 (13f, 13f),0.3f,17);
			particle.transform.localScale *= 0.8f;
			break;
		case 4:
			ShakeEffect (new Vector2 (15f, 15f),0.3f,17);
			particle.transform.localScale *= 1f;
			break;
		}
		particle.SetActive (true);

	}
	public void UpgradeRewardVideoFinish(){
		GameObject content=GetContentByButton (currentSelectedUpgradeItem);
		// The item key comes from the content's name, which GetContentByButton sets to "1" through
		// "5".
		int index = int.Parse (content.name);
		Helper.SV().upgradeItemLvDic[index]=Helper.SV().upgradeItemLvDic[index]+1;
		if (index == 5) {
			LifeNum = Helper.SV().upgradeItemLvDic[5];
		}
		// Recording the key here hides the watch-ad button for this item from then on.
		Helper.SV ().rewardUpgradeItemUnlockDic [index] = true;
		UpgradeItemSwitchClick (currentSelectedUpgradeItem);
		PlayUpgradeEffect ();
		Helper.GD ().audioSourcePlayer.PlayWithName ("upgrade");
	}
	public void UpgradeBtnClick(){
		GameObject content=GetContentByButton (currentSelectedUpgradeItem);
		int index = int.Parse (content.name);
		// The price is read at the current level, before the increment below.
		int requireCoinNum = GetRequireCoinByIndex (index);
		if (requireCoinNum <= Helper.SV ().coinNum) {
			Helper.GD ().audioSourcePlayer.PlayWithName ("upgrade");
			// Start and target are captured before coins are deducted, so the text animates from
			// the old total.
			int startNum = Helper.SV ().coinNum;
			int targetNum = Helper.SV ().coinNum - requireCoinNum;
			PlayCoinTxChangeEffect (startNum, targetNum);
			Helper.SV ().coinNum -= requireCoinNum;
			Helper.SV().upgradeItemLvDic[index]=Helper.SV().upgradeItemLvDic[index]+1;
			if (index == 5) {
				LifeNum = Helper.SV().upgradeItemLvDic[5];
			}
			// Reselecting the same button skips the move effect but refreshes the price and labels
			// for the new level.
			UpgradeItemSwitchClick (currentSelectedUpgradeItem);
			PlayUpgradeEffect ();

			// A completed upgrade ends the forced tutorial and restores the start touch area.
			if (isShowTutorialPanel) {
				isShowTutorialPanel = false;
				foreach (var item in tutorialContentArr) {
					item.SetActive (false);
				}
				startGameTouchArea.gameObject.SetActive (true);
			}
		} else {
			// With too few coins, the coin shop opens if purchasing is ready.
			ShowCoinShopIfAvaliable ();
		}
	}
	GameObject currentSelectedUpgradeItem;
	void UpdateItemClickWork(GameObject button){
		// Each switch button 1 to 4 is shown only when upgradeItemLvDic at that same index is
		// above 0; button 0 is left as it is.
		for (int i = 1; i < 5; i++) {
			GameObject item = switchButtonArr [i];
			if (Helper.SV ().upgradeItemLvDic [i] == 0) {
				item.SetActive (false);
			} else {
				item.SetActive (true);
			}
		}
		currentSelectedUpgradeItem = button;
		RefreshSwitchBtnAnim ();
		GameObject content=GetContentByButton (button);
		content.SetActive (true);
		Text numTx = content.transform.Find ("Num").GetComponent<Text> ();
		int index = int.Parse (content.name);

		int num = GetRequireCoinByIndex (index);
		Text requireCoinNumTx=upgradeBtn.transform.Find ("content").transform.Find("PriceTx").GetComponent<Text>();
	
		requireCoinNumTx.text =  Helper.AbbreviateNumber(num);
		upgradeBtn.transform.Find ("content").transform.Find ("Upgrade").gameObject.SetActive (true);
		upgradeBtn.transform.Find ("content").transform.Find ("buy").gameObject.SetActive (false);
		UpgradeWatchAdBtn.GetComponent<UnityAdsButton> ().btnContainer.transform.Find ("Upgrade").gameObject.SetActive (true);
		UpgradeWatchAdBtn.GetComponent<UnityAdsButton> ().btnContainer.transform.Find ("get").gameObject.SetActive (false);
		// Key 1 shows the next level through the "LevelDes" text; keys 2 to 4 show 100% plus 10
		// per level (level 3 shows 130%); key 5 swaps the labels to buy/get and shows the count.
		switch(index){
		case 1:
			{
				numTx.text = string.Format (Helper.Loc ("LevelDes"),(Helper.SV ().upgradeItemLvDic [1] + 1));
				break;
			}
		case 2:
			{
				numTx.text = string.Format ("{0}%", Helper.SV ().upgradeItemLvDic [2] * 10 + 100);
				break;
			}
		case 3:
			{
				numTx.text = string.Format ("{0}%", Helper.SV ().upgradeItemLvDic [3] * 10 + 100);
				break;
			}
		case 4:
			{
				numTx.text = string.Format ("{0}%", Helper.SV ().upgradeItemLvDic [4] * 10 + 100);
				break;
			}
		case 5:
			{
				upgradeBtn.transform.Find ("content").transform.Find ("Upgrade").gameObject.SetActive (false);
				upgradeBtn.transform.Find ("content").transform.Find ("buy").gameObject.SetActive (true);
				UpgradeWatchAdBtn.GetComponent<UnityAdsButton> ().btnContainer.transform.Find ("Upgrade").gameObject.SetActive (false);
				UpgradeWatchAdBtn.GetComponent<UnityAdsButton> ().btnContainer.transform.Find ("get").gameObject.SetActive (true);
				numTx.text = Helper.SV().upgradeItemLvDic[5].ToString();
				break;
			}
		}
		// The watch-ad option is hidden once this item has been rewarded, or on first run.
		if (Helper.SV().rewardUpgradeItemUnlockDic.ContainsKey(index) || Helper.GD().isFirstRun) {
			UpgradeWatchAdBtn.SetActive (false);
		} else {
			UpgradeWatchAdBtn.SetActive (true);
		}
	}
	void PlayUpdateBtnSwitchEffect(GameObject button,bool isForceClick=false){
		// Does nothing when the button is already selected, so the 31-unit offsets never stack.
		// The new tab drops 31 units and is disabled, while the old one rises back and is
		// re-enabled.
		if (button != currentSelectedUpgradeItem) {
			if (currentSelectedUpgradeItem != null) {
								currentSelectedUpgradeItem.GetComponent<Button> ().interactable = true;
				GetContentByButton (currentSelectedUpgradeItem).SetActive (false);
				if (isForceClick) {
					currentSelectedUpgradeItem.transform.position = new Vector3 (currentSelectedUpgradeItem.transform.position.x, currentSelectedUpgradeItem.transform.position.y + 31);
				} else {
					currentSelectedUpgradeItem.transform.DOMove (new Vector3 (currentSelectedUpgradeItem.transform.position.x, currentSelectedUpgradeItem.transform.position.y + 31), 0.025f);
				}
			}
			button.GetComponent<Button> ().interactable = false;
			if (isForceClick) {
				button.transform.position = new Vector3 (button.transform.position.x, button.transform.position.y - 31);
			} else {
				button.transform.DOMove (new Vector3 (button.transform.position.x, button.transform.position.y - 31), 0.025f);
			}
		}
	}

	/// <summary>
	/// Affordability drives the highlight animations, so this must run whenever coins or prices
	/// change.
	/// </summary>
	public void RefreshSwitchBtnAnim(){
		
		if (currentSelectedUpgradeItem != null) {
			GameObject content = GetContentByButton (currentSelectedUpgradeItem);
			int index = int.Parse (content.name);
			int num = GetRequireCoinByIndex (index);
			DOTweenAnimation upgradeAnim=upgradeBtn.transform.Find ("content").GetComponent<DOTweenAnimation>();

			// When affordable, completing tween 4 rewinds and restarts the whole animation,
			// looping it. Otherwise tweens 0 to 4 are completed and the loop callback cleared, so
			// it rests at its end state.
			if (Helper.SV ().coinNum >= num) {
				upgradeAnim.GetTweens ()[4].onComplete = ()=>{
					upgradeAnim.DORewind();
					upgradeAnim.DORestart(false);
				};
				upgradeAnim.DORewind();
				upgradeAnim.DORestart(false);
			} else {
				upgradeAnim.GetTweens()[0].Complete();
				upgradeAnim.GetTweens()[1].Complete();
				upgradeAnim.GetTweens()[2].Complete();
				upgradeAnim.GetTweens()[3].Complete();
				upgradeAnim.GetTweens ()[4].onComplete = ()=>{
				};
				upgradeAnim.GetTweens()[4].Complete();
			}
		}

		// Play Switch Anim...
		int cnt = switchButtonArr.Length;
		for (int i = 0; i < cnt; i++) {
			GameObject button = switchButtonArr [i];
			if (button.activeSelf) {
				// Switch button i is priced with item key i + 1.
				int num = GetRequireCoinByIndex (i + 1);
				DOTweenAnimation anim = button.transform.Find ("Image").GetComponent<DOTweenAnimation> ();
				if (Helper.SV ().coinNum >= num) {
					// The loop is armed only when neither tween is running; with too few coins the
					// callback is emptied, so the current run is the last.
					if (!anim.GetTweens () [0].IsPlaying ()&&!anim.GetTweens () [1].IsPlaying ()) {
						anim.GetTweens () [1].onComplete = ()=>{
							anim.DORestartById("1");
						};
						anim.GetTweens()[0].Restart(true,-1f);
					}
				} else {
					anim.GetTweens () [1].onComplete = ()=>{
						return;

					};
				}
			}

		}
	}

	public void UpgradeItemSwitchForceClick(GameObject button){
		PlayUpdateBtnSwitchEffect (button, true);
		UpdateItemClickWork (button);
	}

	public void UpgradeItemSwitchClick(GameObject button){
		PlayUpdateBtnSwitchEffect (button);
		UpdateItemClickWork (button);
	}

	/// <summary>
	/// Keys 1 to 4 cost (level + 1) raised to itemUpdateRequireCoinValue, so level 2 with exponent
	/// 2 costs 9. Key 5 costs (int)(currentLv^1.5) times 2^level, so level 4 with 2 lives costs 8 *
	/// 4 = 32.
	/// </summary>
	public int GetRequireCoinByIndex(int index){
		int num = 0;
		int level = Helper.SV ().upgradeItemLvDic [index];
		if (index != 5) {
			num = (int)Mathf.Pow(level+1,Helper.GD().itemUpdateRequireCoinValue);
		} else {
			num = (int)Mathf.Pow (Helper.SV().currentLv,1.5f) * (int)Mathf.Pow (2,level);
			
		}
		return num;
	}

	/// <summary>
	/// Maps the button name to its content panel and renames the panel to the item key; an unknown
	/// name returns null.
	/// </summary>
	public GameObject GetContentByButton(GameObject button){
		GameObject content = null;
		if (button.name == "SpeedBtn") {
			content = bottomMenuContentArr [0];
			content.name = "1";
		}
		if (button.name == "FireBtn") {
			content = bottomMenuContentArr [1];
			content.name = "2";
		}
		if (button.name == "CoinBtn") {
			content = bottomMenuContentArr [2];
			content.name = "3";
		}
		if (button.name == "OfflineBtn") {
			content = bottomMenuContentArr [3];
			content.name = "4";
		}
		if (button.name == "LifeBtn") {
			content = bottomMenuContentArr [4];
			content.name = "5";
		}
		return content;
	}
	public GameObject dropCoinPickUpTxInstance;

	public void PickUpCoinAt(int coinNum,DropCoin dropCoin){
		// The collider and body are removed so the coin stops colliding and can be tweened to the
		// coin label.
		Destroy (dropCoin.GetComponent<CircleCollider2D> ());
		Destroy (dropCoin.GetComponent<Rigidbody2D> ());

		GameObject dropCoinPickUpTx = Instantiate (dropCoinPickUpTxInstance, dropCoinContainer.transform);
		// The label shows the coinNum argument, while the amount credited below is
		// dropCoin.CoinNum.
		dropCoinPickUpTx.transform.Find ("Text").GetComponent<Text>().text = "$" + coinNum.ToString ();
		dropCoinPickUpTx.transform.position = dropCoin.transform.position;
		dropCoinPickUpTx.SetActive (true);

		Helper.DW (1.2f, () => {
			Destroy (dropCoinPickUpTx.gameObject);
		} , false);

		float currentMoveDistance = (coinTx.transform.position - dropCoin.transform.position).magnitude;

		// Flight time scales with distance at 2500 units per second, so 1250 units take 0.5 s.
		float duration = currentMoveDistance / 2500;


		dropCoin.isDisappearing = false;
		dropCoin.container.SetActive (true);
		dropCoin.transform.DOMove (coinTx.transform.position, duration)
			.SetEase (Ease.InCubic);
		dropCoin.transform.DOScale (new Vector3 (0.4f, 0.4f), duration).SetEase (Ease.InCubic);
		// Coins are credited through CoinNum at 95% of the flight, so the label updates and
		// punches before the coin is destroyed.
		Helper.DW (duration * 0.95f, () => {
			CoinNum += dropCoin.CoinNum;
			if (dropCoin != null) {
				Destroy (dropCoin.gameObject);
			}
		} , false);
		Helper.GD ().audioSourcePlayer.PlayWithName ("Coin");
	}

	Tweener coinTxChangeTweener;
	public CoinShopPanel coinShopPanel;
	public void PlayCoinTxChangeEffect(int startCoinNum,int targetCoinNum){
		if(coinTxChangeTweener!=null){
			// Completing the previous count-up snaps the label to its target before a new one
			// starts.
			coinTxChangeTweener.Kill (true);
		}
		// Only the label is animated, and only for a gain or a change over 100. 500 to 450 is set
		// at once, while 500 to 300 counts down over 1 second of unscaled time.
		if (Math.Abs (Math.Abs (targetCoinNum) - Math.Abs (startCoinNum)) > 100 || targetCoinNum > startCoinNum) {
			int textCoinNum = startCoinNum;
			DOGetter<int> getterAct = () => {
				return textCoinNum;
			};
			DOSetter<int> setterAct = (int x) => {
				coinTx.text = Helper.AbbreviateNumber (x);
				// While counting, each increasing step punches the label unless a punch is already
				// running.
				if (x > textCoinNum) {
					if (coinPunch == null || !coinPunch.IsPlaying ()) {
						coinPunch = coinTx.transform.DOPunchScale (new Vector3 (0.15f, 0.15f), 0.2f, 10, 1f);
					}
				}
				textCoinNum = x;
			};
			coinTx.text = Helper.AbbreviateNumber (textCoinNum);
			coinTxChangeTweener = DOTween.To (getterAct, setterAct, targetCoinNum, 1).SetUpdate (true).SetEase (Ease.Linear);
		} else {
			coinTx.text = Helper.AbbreviateNumber (targetCoinNum);
		}
	}


	public void RewardCoinBtnClick(bool isDouble=false){
		// The reward can be claimed only while isOntimeRecord is set, and clearing it below makes
		// the claim happen once.
		if (Helper.SV ().isOntimeRecord) {
			int rewardCoinNum = rewardCoinPanel.RewardCoinNum;
			if (isDouble) {
				rewardCoinNum *= 2;
			}
			float fireBallEffect = PlayGetCoinEffect (rewardCoinNum);
			int targetCoinNum = Helper.SV ().coinNum + rewardCoinNum;
			int startCoinNum = Helper.SV ().coinNum;
			// The label starts counting at 60% of the coin effect's returned duration, while the
			// stored total is updated immediately.
			Helper.DW (fireBallEffect * 0.6f, () => {
				PlayCoinTxChangeEffect (startCoinNum, targetCoinNum);
			} , false);
			Helper.SV ().coinNum += rewardCoinNum;
			RefreshSwitchBtnAnim ();
			Helper.SV ().isOntimeRecord = false;
			foreach (var item in rewardCoinPanel.openAnim) {
				item.DOPlayBackwards ();
			}
			Helper.DW (0.3f, () => {
				rewardCoinPanel.gameObject.SetActive (false);
			} , true);
		}
	}
	public float PlayGetCoinEffect(int coinNum){
		CoinGetEffect coinEffect = Instantiate (coinGetEffectPrefabs, transform);
		coinEffect.gameObject.SetActive (true);
		return coinEffect.PlayCoinGetEffect (coinNum);
	}
	public void ShowRewardCoinPanel(int rewardCoinNum){
		// The open animations play only when the panel was hidden; the amount is always updated.
		if (!rewardCoinPanel.gameObject.activeSelf) {
			startGameTouchArea.gameObject.SetActive (false);
			rewardCoinPanel.gameObject.SetActive (true);
			foreach (var item in rewardCoinPanel.openAnim) {
				item.DORestart (false);
			}
		}
		rewardCoinPanel.RewardCoinNum = rewardCoinNum;

	}

	public void ResumeGame(){
		// Update calls this on every press, so it acts only when paused, ramping timeScale from 0
		// to 1 over one unscaled second.
		if (isPause) {
			foreach (var item in pauseBg.animArr) {
				item.DOPlayBackwards ();
			}

			Helper.DW (0.3f, () => {
				pauseBg.gameObject.SetActive (false);
			} , false);
			isPause = false;
			if (timeChangeTweener != null) {
				timeChangeTweener.Kill (false);
			}
			timeChangeTweener = DOTween.To (() => Time.timeScale, x => Time.timeScale = x, 1f, 1f).SetUpdate (true).SetEase (Ease.Linear);
		}
	}

	int updateCnt;
	void FixedUpdate(){
		// Before play the shooter wanders toward fingerPoint; after start it follows the pointer.
		if (!isGameStart) {
			ShooterWanderWork ();
		} else {
			ShooterMoveWork ();
		}

		// The counter advances only while held: with fireSpeed 5, a volley fires every fifth step.
		if (isMouseDown) {
			updateCnt++;
			if (updateCnt >= fireSpeed) {
				updateCnt = 0;
				ShootWork ();
			}
		}


	}

	void ShooterMoveWork(){
		if (isMouseDown&&!isGameOver) {
			// The target x is clamped inside the screen edges minus the body width, and the
			// velocity is zeroed at an edge.
			float leftPoint = Helper.GetLeftPoint () + shooter.usingBody.bodyWidth;
			float rightPoint = Helper.GetRightPoint () - shooter.usingBody.bodyWidth;
			Vector3 target = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			if (target.x < leftPoint) {
				target = new Vector3 (leftPoint, target.y);
				shooter.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			}
			if (target.x > rightPoint) {
				shooter.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
				target = new Vector3 (rightPoint, target.y);
			}
			Vector3 dir = target - shooter.transform.position;
			// Beyond 25 units the shooter steps at 3000 units per second (60 units per 0.02 s
			// step); within 25 units it snaps to the target.
			if (Mathf.Abs (dir.x) > 25) {
				Vector3 vector3 = dir.normalized;
				float increaseX = shooter.transform.position.x + vector3.x * shootSpeed * Time.deltaTime;
				shooter.usingBody.PlayMoveEffect (increaseX - shooter.transform.position.x);
				shooter.GetComponent<Rigidbody2D> ().MovePosition (new Vector2 (increaseX, shooter.transform.position.y));
			} else {
				shooter.usingBody.PlayMoveEffect (target.x - shooter.transform.position.x);
				shooter.GetComponent<Rigidbody2D> ().MovePosition (new Vector2 (target.x, shooter.transform.position.y));
			}
		}
	}
	const float shootSpeed=3000;

	void ShooterWanderWork(){
		// The shooter always steps at full speed toward fingerPoint's x, with no snap.
		if (shooter != null && shooter.usingBody != null) {
			Vector3 dir = fingerPoint.transform.position - shooter.transform.position;
			Vector3 vector3 = dir.normalized;
			float increaseX = shooter.transform.position.x + vector3.x * shootSpeed * Time.deltaTime;
			shooter.usingBody.PlayMoveEffect (increaseX - shooter.transform.position.x);
			shooter.GetComponent<Rigidbody2D> ().MovePosition (new Vector2 (increaseX, shooter.transform.position.y));
		}
	}

	public GameObject[] throwBallPoints;
	void Update(){
		// For shooter 3, an empty tracking slot is filled with the ball nearest in x.
		if (Helper.SV().chooseShooter==3&&trackingBall==null) {
			foreach (var ball in ballList) {
				float newDis = Mathf.Abs (ball.transform.position.x - shooter.transform.position.x);
				if (trackingBall == null || newDis < Mathf.Abs (trackingBall.transform.position.x - shooter.transform.position.x)) {
					trackingBall = ball;
				}
			}
		}



		if (Input.GetMouseButtonDown (0)) {
			ResumeGame ();
			// During active play a press sets isMouseDown and ramps time back to 1, unless a pause
			// or the extra-life pause is active.
			if (!isGameOver&&isGameStart&&!isGameWin) {
				isMouseDown = true;
				if (!isPause && !isOnExtraLifePause) {
					if (timeChangeTweener != null) {
						timeChangeTweener.Kill (false);
					}
					timeChangeTweener = DOTween.To (() => Time.timeScale, x => Time.timeScale = x, 1f, 1f).SetUpdate (true).SetEase (Ease.Linear);
				}
			}
			// After game over, once isRestartable is set, a press fades to black and reloads
			// "GamePlay"; the overlay check prevents a second reload.
			if (isGameOver&&isRestartable&&!transitionBlack.gameObject.activeSelf) {
				transitionBlack.gameObject.SetActive (true);
				transitionBlack.DOColor (new Color (0f, 0f, 0f, 1f), 0.2f);
				Helper.DW (0.2f, () => {
					SceneManager.LoadScene ("GamePlay");
				} , false);
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			isMouseDown = false;
			// Releasing during active play eases time to 0.4 over one unscaled second.
			if (!isGameOver&&isGameStart&&!isGameWin&&!isPause&&!isOnExtraLifePause) {
				if (timeChangeTweener != null) {
					timeChangeTweener.Kill (false);
				}
				timeChangeTweener = DOTween.To (() => Time.timeScale, x => Time.timeScale = x, 0.4f, 1f).SetUpdate (true).SetEase (Ease.Linear);
			}
		}

		if (Input.GetKeyDown (KeyCode.Space)) {
			// Space throws an extra ball, subject to the same limits as ThrowBall.
			ThrowBall ();
		}

	}
	public void GameWin(){
		// The review panel opens after levels 5, 20 and 50.
		if (Helper.SV ().currentLv == 5 || Helper.SV ().currentLv == 20 || Helper.SV ().currentLv == 50) {
			reviewPanel.gameObject.SetActive (true);
			foreach (var item in reviewPanel.openAnim) {
				item.DOPlay ();
			}
			isShowReviewPanel = true;
		}
		Helper.GD ().audioSourcePlayer.PlayWithName ("win");
		Helper.GD ().currentLevelFailedNum = 0;
		if (timeChangeTweener != null) {
			timeChangeTweener.Kill (false);
		}
		// Any time-scale tween is killed before timeScale is set to 1, so no tween overrides it.
		Time.timeScale = 1f;
		WinConfettiBlast.SetActive (true);
		isGameWin = true;
		// The pause button moves to y 1176 and is disabled.
		pauseBtn.transform.DOMove (new Vector3 (pauseBtn.transform.position.x, 1176), 0.2f);
		pauseBtn.GetComponent<Button> ().interactable = false;
		UpgradeItemSwitchForceClick (defaultSelectBtn);
		foreach (var anim in gameWinAnimArr) {
			if (anim.gameObject.name == "progress Panel") {
				// The end value of the progress panel's first tween is changed to (0, 250, 0)
				// before it plays.
				Tweener t = (Tweener)anim.GetTweens () [0];
				t.ChangeEndValue (new Vector3 (0, 250, 0), -1f, false);
			}
			anim.DOPlay ();
		}
		bottomAnim.gameObject.SetActive (true);
		bottomAnim.DOPlayBackwards ();
		progressTx.text=string.Format(Helper.Loc("Level cleared"),Helper.SV().currentLv);

		// The cleared level is reported before currentLv is incremented.
		AnalyticsEvent.LevelComplete (Helper.SV ().currentLv);
		Helper.SV ().currentLv++;
		// Afterwards the progress text pulses red for 1.8 s per cycle forever. The tap prompt then
		// appears and isWinToContinue is set, so the next Init starts play directly.
		Helper.DW (0.52f, () => {
			Sequence seq=DOTween.Sequence();
			Color originColor=progressTx.color;
			seq.Append(progressTx.DOColor(Color.red,0.9f));
			seq.Append(progressTx.DOColor(originColor,0.9f));
			seq.SetLoops(-1);
			seq.Play();
			Helper.DW(1.2f,()=>{
				tapToContinueTx.gameObject.SetActive(true);
				Helper.GD().isWinToContinue=true;
				if (!isShowTutorialPanel) {
					startGameTouchArea.gameObject.SetActive (true);
				}
			},false);
		} , false);
	}

	public void ReviewBtnClick(){
		// Opens the store page held in link and closes the review panel at once.
		string link = "market://details?id=com.talrezo.plannetblast";
		Application.OpenURL (link);
		reviewPanel.gameObject.SetActive (false);
		isShowReviewPanel = false;
	}

	public void CloseRatePanel(){
		// The panel is hidden from the callback passed to Helper.DW with 0.3, after its open
		// animations play backwards.
		foreach (var item in reviewPanel.openAnim) {
			item.DOPlayBackwards ();
		}
		Helper.DW (0.3f, () => {
			reviewPanel.gameObject.SetActive (false);
			isShowReviewPanel = false;
		} , false);
	}

	public void UseExtraLife(){
		// Temporily Invisible...
		isShooterInvisible = true;
		Helper.DW (3f, () => {
			isShooterInvisible = false;
		} , false);
		foreach (var sp in shooter.usingBody.transform) {
			SpriteRenderer spr = ((Transform)sp).gameObject.GetComponent<SpriteRenderer> ();
			if (spr != null) {
				Helper.SpriteInvisibleFlashEffect (spr);
			}
		}
	}

	public void GameOver(){
		// Init reads this count to decide whether to force the upgrade tutorial.
		Helper.GD ().currentLevelFailedNum++;

		if (timeChangeTweener != null) {
			timeChangeTweener.Kill (false);
		}
		Helper.GD ().audioSourcePlayer.PlayWithName ("lose");
		Time.timeScale = 1f;
		isGameOver = true;
		Helper.GD ().isGetFreeExtraLife = false;

		// A score above the high score becomes the new record; otherwise the existing record text
		// is used as a format string for the high score.
		if (Helper.SV ().highScore < score) {
			Helper.SV ().highScore = (int)Score;
			recordTx.text = Helper.Loc ("New Record");
			Helper.DW (1f, () => {
				recordTx.GetComponent<DOTweenAnimation> ().DORestartById ("2");
			}, false);
		} else {
			recordTx.text = string.Format (recordTx.text, Helper.SV ().highScore.ToString ());
		}
		// The carried score restarts at 0, so StartGame begins the next session from 0.
		Helper.GD ().score = 0;
		// The label's text is the format string, so progress 0.42 shows as 42.
		progressTx.text = string.Format (progressTx.text, (int)(Helper.GD ().GetCurrentLevelProgress () * 100));
		// Each ball's body sleeps, and its velocity and spin are restored in the callback passed
		// to Helper.DW with 2; the latest throw sequence is paused and resumed the same way.
		foreach (var b in ballList) {
			Rigidbody2D body = b.GetComponent<Rigidbody2D> ();
			Vector2 velocity=body.velocity;
			float angular=body.angularVelocity;
			body.Sleep ();
			Helper.DW (2f, () => {
				if(body!=null){
					body.WakeUp();
					body.velocity = velocity;
					body.angularVelocity =angular;
				}
			}, false);
		}
		if (throwBallSequence != null) {
			throwBallSequence.Pause ();
			Helper.DW(2f,()=>{
				if(throwBallSequence!=null){
					throwBallSequence.Play();
				}
			}, false);
		}
		// Restart by tap is enabled in the callback passed to Helper.DW with 2.
		Helper.DW (2f, () => {
			isRestartable = true;
			tapToContinueTx.gameObject.SetActive (true);
		} , false);
		Helper.DW (0.3f, () => {
			foreach (var anim in bringdownResultAnimArr) {
				if (anim.gameObject.name == "recordTx") {
					anim.DOPlayById ("1");
				} else {
					anim.DOPlay ();
				}
			}
		} , false);
		// Shooter Boom..
		foreach (var sp in shooter.usingBody.transform) {
			SpriteRenderer spr = ((Transform)sp).gameObject.GetComponent<SpriteRenderer> ();
			if (spr != null) {
				Helper.SpriteRedFlashEffect (spr);	
			}
		}
		ShakeEffect(new Vector2(15,15),1.2f,30);
		pauseBtn.transform.DOMove (new Vector3 (pauseBtn.transform.position.x, 1176), 0.2f);
		pauseBtn.GetComponent<Button> ().interactable = false;
	}

	public void PauseBtnClick(){
		// Pausing is allowed only during active play, with neither the extra-life panel nor the
		// pause background showing; timeScale drops to 0 at once.
		if (!isGameOver && isGameStart && !isGameWin && !isPause && !extraLifePanle.gameObject.activeSelf && !pauseBg.gameObject.activeSelf) {
			isPause = true;
			pauseBg.gameObject.SetActive (true);
			foreach (var item in pauseBg.animArr) {
				item.DORestart (false);
			}

			if (timeChangeTweener != null) {
				timeChangeTweener.Kill (false);
			}
			Time.timeScale = 0f;
		}
	}


	public void WeaponOpenBtnClick(){
		weaponPanel.gameObject.SetActive (true);
// Record The First Time Open Weapon Panel
		if (!Helper.SV ().topBtnOpenRecordDic.ContainsKey (1)) {
			Helper.SV ().topBtnOpenRecordDic [1] = true;
			topBtnArr [1].transform.Find ("alert").gameObject.SetActive (false);
		}

	}
	public void SkinOpenBtnClick(){
		skinPanel.gameObject.SetActive (true);
// Record The First Time Open Skin Panel
		if (!Helper.SV ().topBtnOpenRecordDic.ContainsKey (0)) {
			Helper.SV ().topBtnOpenRecordDic [0] = true;
			topBtnArr [0].transform.Find ("alert").gameObject.SetActive (false);
		}
	}

	public void ShowCoinShopIfAvaliable(){
		// Opens the shop only when the purchaser reports it is initialized.
		if (Helper.GD ().inAppPurchaser.IsInitialized ()) {
			CoinShopBtnClick ();
		}
	}
	public void CoinShopBtnClick(){
		// The shop opens only with network access, and it hides the start touch area.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			coinShopPanel.gameObject.SetActive (true);
			startGameTouchArea.gameObject.SetActive (false);
			// Record The First Time Open Coin Shop Panel
			if (!Helper.SV ().topBtnOpenRecordDic.ContainsKey (2)) {
				Helper.SV ().topBtnOpenRecordDic [2] = true;
				topBtnArr [2].transform.Find ("alert").gameObject.SetActive (false);
			}
		}
	}
	public void CoinShopCloceBtnClick(){
		foreach (var item in coinShopPanel.openAnim) {
			item.DOPlayBackwards ();
		}
		Helper.GD ().audioSourcePlayer.PlayWithName ("switch");
		Helper.DW (0.3f, () => {
			coinShopPanel.gameObject.SetActive (false);
		} , false);
		// The touch area returns only when no weapon, skin or tutorial panel is showing.
		if (!weaponPanel.gameObject.activeSelf && !skinPanel.gameObject.activeSelf && !isShowTutorialPanel) {
			startGameTouchArea.gameObject.SetActive (true);
		}
	}
	public void BuyCoinBtnClick(int index){
		string SKU = string.Empty;
		// Indexes 0 to 4 map to product ids; any other index does nothing.
		switch (index) {
		case 0:
			{
				SKU = "com.talrezo.planetblastcoin1";
				break;
			}
		case 1:
			{
				SKU = "com.talrezo.planetblastcoin2";
				break;
			}
		case 2:
			{
				SKU = "com.talrezo.planetblastcoin3";
				break;
			}
		case 3:
			{
				SKU = "com.talrezo.planetblastcoin4";
				break;
			}
		case 4:
			{
				SKU = "com.talrezo.planetblastcoin5";
				break;
			}
		}
		if (!SKU.Equals (string.Empty)) {
			// The callbacks are reassigned before every purchase so its result reports here, and
			// the loading overlay covers the shop.
			Helper.GD ().inAppPurchaser.purchaseSucceedAct=BuyProductSucceed;
			Helper.GD ().inAppPurchaser.purchaseFailedAct=BuyProductFailed;
			Helper.GD ().inAppPurchaser.BuyProductID (SKU);
			coinShopPanel.loadingScreen.gameObject.SetActive (true);
			coinShopPanel.loadingScreen.GetComponent<DOTweenAnimation> ().DORestart (false);
		}

	}
	public void RefreshCoinTx(){
		CoinNum = Helper.SV ().coinNum;
	}
	public void BuyProductSucceed(string productID){
		coinShopPanel.loadingScreen.GetComponent<Image>().DOColor( new Color(0f,0f,0f,0f),0.25f);
		Helper.DW (0.3f, () => {
			coinShopPanel.loadingScreen.gameObject.SetActive (false);
		} , false);
		int num = 0;
		// An unrecognized product id adds 0 coins.
		switch (productID) {
		case "com.talrezo.planetblastcoin1":
			{
				num = InAppPurchaseNumber.Coin1;
				break;
			}
		case "com.talrezo.planetblastcoin2":
			{
				num = InAppPurchaseNumber.Coin2;
				break;
			}
		case "com.talrezo.planetblastcoin3":
			{
				num = InAppPurchaseNumber.Coin3;
				break;
			}
		case "com.talrezo.planetblastcoin4":
			{
				num = InAppPurchaseNumber.Coin4;
				break;
			}
		case "com.talrezo.planetblastcoin5":
			{
				num = InAppPurchaseNumber.Coin5;
				break;
			}
		}
		float duration=PlayGetCoinEffect (num);
		int targetCoinNum = Helper.SV ().coinNum + num;
		int startCoinNum=Helper.SV ().coinNum;
		// The stored total rises at once, while the label counts up at 60% of the coin effect's
		// duration.
		Helper.SV ().coinNum += num;
		RefreshSwitchBtnAnim ();
		Helper.DW (duration * 0.6f, () => {
			PlayCoinTxChangeEffect (startCoinNum, targetCoinNum);
		} , false);
	}
	public void BuyProductFailed(){
		// A failed purchase only fades out and hides the loading overlay.
		coinShopPanel.loadingScreen.GetComponent<Image>().DOColor( new Color(0f,0f,0f,0f),0.25f);
		Helper.DW (0.3f, () => {
			coinShopPanel.loadingScreen.gameObject.SetActive (false);
		} , false);
	}
	public GameObject upgradeEffectPrefabs;
	public void PlayUpgradeEffect(){
		GameObject effect = Instantiate (upgradeEffectPrefabs, transform);

		effect.SetActive (true);
	}

	public ExtraPanel extraLifePanle;
	public void ShowExtraLife(System.Action sucAct, System.Action failedAct){
		// Killing the time tween leaves timeScale where it is while the panel is open.
		if (timeChangeTweener != null) {
			timeChangeTweener.Kill (false);
		}
		// The panel keeps both callbacks.
		extraLifePanle.sucessAct=sucAct;
		extraLifePanle.failedAct=failedAct;
		extraLifePanle.gameObject.SetActive (true);
	}

	/// <summary>
	/// 0 is closed, 1 is animating and 2 is open; clicks while animating are ignored.
	/// </summary>
	int settingBtnState = 0;
	public void SettingBtnClick(){
		if (settingBtnState == 0) {
			settingBtnState = 1;
			Helper.DW (0.3f, () => {
				settingBtnState = 2;
			}, false);
			foreach (var item in settingBarAnim) {
				item.DORestart (false);
			}
		} else if (settingBtnState == 2) {
			settingBtnState = 1;
			Helper.DW (0.3f, () => {
				settingBtnState = 0;
			}, false);
			foreach (var item in settingBarAnim) {
				item.DOPlayBackwards ();
			}
		}
	}

	public bool IsVibrate{
		get{
			return Helper.SV().isVibrate;
		}
		set{
			Helper.SV().isVibrate=value;
			// The icon visibility mirrors the stored value.
			if (value) {
				vibrateIcon.SetActive (true);
			} else {
				vibrateIcon.SetActive (false);
			}
		}
	}
	public bool IsSound{
		get{
			return Helper.SV().isSound;
		}
		set{
			Helper.SV().isSound=value;
			// The icon visibility mirrors the stored value.
			if (Helper.SV ().isSound) {
				soundIcon.SetActive (true);
			} else {
				soundIcon.SetActive (false);
			}
		}
	}
	public void VibrateBtnClick(){

		IsVibrate = !IsVibrate;
		// Turning vibration on gives one vibration as feedback.
		if (IsVibrate) {
			Handheld.Vibrate ();
		}
	}
	public void MoreGameBtnClick(){
		// The first visit is recorded and alert 3 hidden before the store search opens.
		if (!Helper.SV ().topBtnOpenRecordDic.ContainsKey (3)) {
			Helper.SV ().topBtnOpenRecordDic [3] = true;
			topBtnArr [3].transform.Find ("alert").gameObject.SetActive (false);
		}
		Application.OpenURL ("market://search?q=pub:TalreZo");
	}
	public void SoundBtnClick(){
		// Only the start-screen music is started or stopped here.
		IsSound = !IsSound;
		if (IsSound) {
			startBG.Play ();
		} else {
			startBG.Stop ();
		}
	}
}
