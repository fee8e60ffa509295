/*
 * A persistent singleton component holds game-wide tuning values, the player's save state and some
 * coroutine timing helpers. In Awake the first instance loads the encrypted JSON save, sets up
 * physics layers, remote-tuned values, ads and Facebook, and survives scene loads, while any later
 * copy destroys itself. On quit or pause it stamps the offline time and writes the save, and
 * GetOfflineCoin later turns the elapsed time into a coin reward. GameSaveData is the serialized
 * record, and its field initializers give a new save its starting values.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Monetization;

public class GameData : MonoBehaviour
{
    public const int BALL_REAL_RADIUS = 224;
    /// <summary>
    /// Float denominator for GetCurrentLevelProgress, so the division there is not integer
    /// division.
    /// </summary>
    public float eachLevelBallNum = 50;

    public const string REWARD_VIDEO = "rewardedVideo";
    public int currentLvScore;

    //Balls
    public float ballSpeedRate; //点击屏幕往外发射的速度倍率
    public int ballNumInScreen;
    public int ballMaxNumInScreen;
    public float ballLifeIncreaseValue;//每关加一次球总血量
    public float ballNumIncreaseValue;//每两关加一次球数量

    //Item
    public float itemUpdateRequireCoinValue;

    public float dropCoinExplodeRate;
    /// <summary>
    /// Price per weapon index, with index 0 free; the keys 0 to 3 match shooterUnlockDic.
    /// </summary>
    public readonly Dictionary<int, int> WeaponShopPriceDic = new Dictionary<int, int>()
    {
        {0,0 },
        {1,20000 },
        {2,50000 },
        {3,200000 }
    };

    public bool isWinToContinue;
    public GameSaveData gameSaveData;
    public static GameData instance;
    /// <summary>
    /// Static flag, so once set, no later GameData runs the setup in Awake again, even if instance
    /// becomes null.
    /// </summary>
    static bool isInited;
    public bool isFirstRun;
    public bool isNotShowBottom;

    //UI
    public Canvas MainCanvas;

    //Stage
    public GameStage stage;

    public float score;

    public Purchaser inAppPurchaser;

    public Action levelRemainBallNumChangeAct;
    public int currentLevelRemainBallNum;
    public int currentLevelFailedNum;
    public bool isGetFreeExtraLife;

    public AudioSourcePlayer audioSourcePlayer;
    public bool isIphoneX;

    private string gameId = "YOUR_UNITY_ADS_GAME_ID";
    int currentLevelBallMaxLife = -1;

    public float GetCurrentLevelProgress()
    {
        // Counts balls still to come plus balls on screen as undone, e.g. 30 remaining plus 5 on
        // screen with 50 per level gives 1 - 35/50 = 0.3.
        return 1 - (currentLevelRemainBallNum + ballNumInScreen) / eachLevelBallNum;
    }

    public int CurrentLevelBallMaxLife
    {
        get
        {
            return currentLevelBallMaxLife;
        }
        set
        {
            currentLevelBallMaxLife = value;
        }
    }
    void Start()
    {
        inAppPurchaser = new Purchaser();
        inAppPurchaser.Init();
        //get remote coin packs data
        RetriveCoinDataFromRemote(1, ref InAppPurchaseNumber.Coin1);
        RetriveCoinDataFromRemote(2, ref InAppPurchaseNumber.Coin2);
        RetriveCoinDataFromRemote(3, ref InAppPurchaseNumber.Coin3);
        RetriveCoinDataFromRemote(4, ref InAppPurchaseNumber.Coin4);
        RetriveCoinDataFromRemote(5, ref InAppPurchaseNumber.Coin5);
    }

    /// <summary>
    /// ref lets the remote value overwrite the given field in place; a missing or non-positive
    /// remote value keeps the existing default.
    /// </summary>
    void RetriveCoinDataFromRemote(int index, ref int coinNum)
    {
        int numFromRemote = RemoteSettings.GetInt("Coin_" + index, 0);
        if (numFromRemote > 0)
        {
            coinNum = numFromRemote;
        }
    }

    void Awake()
    {
        // Both the static instance and the static flag must be unset, otherwise this object is a
        // duplicate and is destroyed below.
        if (instance == null && !isInited)
        {
            isInited = true;

            Application.targetFrameRate = 60;
            LoadGameData();
            // These layer pairs, given by layer number, never register 2D collisions with each
            // other.
            Physics2D.IgnoreLayerCollision(8, 8);
            Physics2D.IgnoreLayerCollision(9, 9);
            Physics2D.IgnoreLayerCollision(10, 10);
            Physics2D.IgnoreLayerCollision(10, 8);
            Physics2D.IgnoreLayerCollision(10, 9);
            Physics2D.IgnoreLayerCollision(11, 8);
            Physics2D.IgnoreLayerCollision(12, 8);

            // The second argument of each call is the fallback used when no remote value exists.
            ballLifeIncreaseValue = RemoteSettings.GetFloat("BallLifeIncrease", 1.8f);
            ballNumIncreaseValue = RemoteSettings.GetFloat("BallNumIncrease", 0.7f);
            dropCoinExplodeRate = RemoteSettings.GetFloat("dropCoinRate", 0.6f);
            itemUpdateRequireCoinValue = RemoteSettings.GetFloat("itemUpdateRequire", 1.5f);

            if (Monetization.isSupported)
            {
                Monetization.Initialize(gameId, false);
            }

            // Must run after LoadGameData, because it reads and writes gameSaveData.
            GameServiceTimeWork(Helper.GetLocalTime());
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                // If Facebook is not ready yet, activation is deferred to the Init callback.
                FB.Init(delegate ()
                {
                    FB.ActivateApp();
                });
            }

            DontDestroyOnLoad(gameObject);

            //detect iPhone X
            var ratio = (1f * Screen.height) / (1f * Screen.width);
            // Height-to-width ratios strictly between 2.1 and 2.2 count as the tall layout, e.g.
            // 2436/1125 ≈ 2.165.
            if (2.1f < ratio && ratio < 2.2f)
            {
                Debug.Log("is iphone x");
                isIphoneX = true;
            }
            // Set last, so GetOfflineCoin's wait on instance only ends after setup is complete.
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void LoadGameData()
    {

        // Any read, decrypt or parse failure is swallowed, leaving gameSaveData null, so a fresh
        // save is created and written over the old file.
        if (File.Exists(Helper.GetSaveDataPath()))
        {
            try
            {
                string encrypted = File.ReadAllText(Helper.GetSaveDataPath());
                string res = Crypt.Decrypt(encrypted);
                gameSaveData = JsonConvert.DeserializeObject<GameSaveData>(res);
            }
            catch
            {
            }
        }
        if (gameSaveData == null)
        {
            isFirstRun = true;
            isNotShowBottom = true;
            gameSaveData = new GameSaveData();
            Debug.Log("init ");
            SaveGameData();
        }
    }
    void OnApplicationQuit()
    {
        // Records the offline timestamp before saving so that it is written to disk.
        OfflineRewardRecordWork();
        SaveGameData();
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Debug.Log("OnApplicationPause");
            OfflineRewardRecordWork();
            SaveGameData();
            if (stage != null)
            {
                // Backgrounding the app also pauses the running stage.
                stage.PauseBtnClick();
            }
        }
        if (!pause)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate ()
                {
                    FB.ActivateApp();
                });
            }
        }
    }

    private static void OfflineRewardRecordWork()
    {
        Helper.SV().timeRecord = Helper.GetLocalTime();
        Helper.SV().isOntimeRecord = true;
    }

    void OnApplicationFocus(bool focus)
    {
    }

    public IEnumerator GetOfflineCoin()
    {
        // Waits until both the singleton and the stage exist, since the reward panel is shown on
        // the stage.
        yield return new WaitUntil(() =>
        {
            return instance != null && stage != null;
        });
        double dif = Helper.GetLocalTime() - Helper.SV().timeRecord;
        if (dif > 600)//十分钟以上才计算
        {
            // 3600 * 10 / 3 is 12000 seconds in integer math, and progress is capped at 1, e.g.
            // 6000 s away with item 4 at level 2 gives (2+1)*60*0.5 = 90 coins.
            float progress = Mathf.Min((float)dif / (3600 * 10 / 3), 1);//12000秒以上补满
            int addCoinValue = (Helper.SV().upgradeItemLvDic[4] + 1) * 60;
            int rewardCoinValue = (int)(addCoinValue * progress);
            stage.ShowRewardCoinPanel(rewardCoinValue);
        }
        else
        {
            // Absences of 600 s or less give no reward and clear the record flag.
            Helper.SV().isOntimeRecord = false;
        }
    }

    public void SaveGameData()
    {
        if (gameSaveData != null)
        {
            string json = JsonConvert.SerializeObject(gameSaveData);
            string encrypted = Crypt.Encrypt(json);
            File.WriteAllText(Helper.GetSaveDataPath(), encrypted);
        }
    }

    public void GameServiceTimeWork(double serviceTime)
    {
        // Treats the seconds as ticks since year 1, converts to local time, then counts whole days
        // since DateTime's minimum value.
        TimeSpan ts = TimeSpan.FromSeconds(serviceTime);
        var localeDateTime = new DateTime(ts.Ticks).ToLocalTime();
        var dataDiff = (int)(localeDateTime - new DateTime()).TotalDays;
        // At least one more day than the stored count resets the daily unlock record and stores
        // the new day.
        if (gameSaveData.localTime + 1 <= dataDiff)
        {
            gameSaveData.rewardUpgradeItemUnlockDic = new Dictionary<int, bool>();
            gameSaveData.localTime = dataDiff;
        }
    }

    public IEnumerator ActionWithDelay(float delay, Action act, bool isRealTime)//用协程传action
    {
        // Realtime waiting ignores Time.timeScale, so the action still fires while the game is
        // paused.
        if (!isRealTime)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        try
        {
            // Exceptions from the action are swallowed, so a failing callback does not break the
            // coroutine's caller.
            act();
        }
        catch
        {
        }
    }
    public Coroutine DoActionWithDelay(float delay, Action act, bool isRealTime)
    {
        // Unity's overloaded null check fails once this object is destroyed, so null is returned
        // instead of starting a coroutine.
        if (this != null)
        {
            return StartCoroutine(ActionWithDelay(delay, act, isRealTime));
        }
        return null;
    }

    public Coroutine DoActionAfterExist(Func<bool> exist, Action act)//用协程传action
    {
        return StartCoroutine(ActionAfterExist(exist, act));
    }

    public IEnumerator ActionAfterExist(Func<bool> exist, Action act)//用协程传action
    {
        // Unlike ActionWithDelay, an exception from act is not caught here.
        yield return new WaitUntil(exist);
        act();
    }
}


public class GameSaveData
{
    public int coinNum;//光子团数量

    public Dictionary<int, bool> shooterUnlockDic = new Dictionary<int, bool>()
    {
        {0,true },
        {1,false },
        {2,false },
        {3,false }
    };

    public Dictionary<int, bool> skinUnlockDic = new Dictionary<int, bool>()
    {
        {0,true },
        {1,false },
        {2,false },
        {3,false },
        {4,false },
        {5,false },
        {6,false },
        {7,false },
        {8,false },
        {9,false }
    };

    /// <summary>
    /// Upgrade item keys 1 to 5 start at level 0; GetOfflineCoin reads key 4 directly, so that key
    /// must stay present.
    /// </summary>
    public Dictionary<int, int> upgradeItemLvDic = new Dictionary<int, int>()
    {
        {1,0 },
        {2,0 },
        {3,0 },
        {4,0 },
        {5,0 }
    };

    /// <summary>
    /// Emptied by GameServiceTimeWork whenever a new day is detected.
    /// </summary>
    public Dictionary<int, bool> rewardUpgradeItemUnlockDic = new Dictionary<int, bool>();//每天解锁一个升级项目

    public Dictionary<int, bool> topBtnOpenRecordDic = new Dictionary<int, bool>();

    public int currentLv = 1;
    public int chooseShooter;
    public int chooseSkin;
    public int chooseBG;

    public int lifeNum = 2;//既定购买2次续命

    public int highScore;

    /// <summary>
    /// Seconds from Helper.GetLocalTime, which GetOfflineCoin subtracts from the current time.
    /// </summary>
    public double timeRecord;
    public bool isOntimeRecord;//离线光子云收集奖励

    public bool isVibrate = true;
    public bool isSound = true;

    /// <summary>
    /// Whole-day count from GameServiceTimeWork; it starts at 0, so the first check resets the
    /// daily record.
    /// </summary>
    public int localTime;//每天的标记

    /// <summary>
    /// Parameterless constructor used by LoadGameData and by Json.NET deserialization.
    /// </summary>
    public GameSaveData()
    {

    }
}
