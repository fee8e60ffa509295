using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Monetization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Launches the game through play/ with a fresh save folder, after resetting the state that the
// game and the stand-ins keep in statics.
static class Game
{
    public static string Dir;

    public static void Launch(GameSaveData save = null, string dir = null,
        NetworkReachability network = NetworkReachability.ReachableViaLocalAreaNetwork)
    {
        EngineLoop.Reset();
        DOTween.KillAll();
        Debug.exceptions.Clear();
        GameData.instance = null;
        typeof(GameData).GetField("isInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Purchaser.m_StoreController = null;
        Purchaser.m_StoreExtensionProvider = null;
        InAppPurchaseNumber.Coin1 = 3000;
        InAppPurchaseNumber.Coin2 = 20000;
        InAppPurchaseNumber.Coin3 = 50000;
        InAppPurchaseNumber.Coin4 = 150000;
        InAppPurchaseNumber.Coin5 = 500000;
        RemoteSettings.Clear();
        ShowAdPlacementContent.result = ShowResult.Finished;
        Application.internetReachability = network;
        UnityEngine.Random.InitState(7);
        Dir = dir ?? Directory.CreateTempSubdirectory().FullName;
        if (save != null) WriteSave(save);
        Program.Start(Dir);
        Run(0.5f);
    }

    public static void WriteSave(GameSaveData save) =>
        File.WriteAllText(Path.Combine(Dir, "sav"), Crypt.Encrypt(JsonConvert.SerializeObject(save)));

    public static GameSaveData ReadSave() =>
        JsonConvert.DeserializeObject<GameSaveData>(Crypt.Decrypt(File.ReadAllText(Path.Combine(Dir, "sav"))));

    public static GameStage Stage => Helper.GD().stage;
    public static GameSaveData Save => Helper.SV();

    public static void Run(float seconds) => EngineLoop.Run(seconds);

    // Runs play/'s commands, separated by ';', and returns what they print.
    public static string Do(string commands) =>
        string.Join("\n", commands.Split(';').Select(c => Program.Run(c)));

    // The object whose path ends with path, an active one first.
    public static GameObject Find(string path) =>
        EngineLoop.AllGameObjects().Where(g => ("/" + Program.PathOf(g.transform)).EndsWith("/" + path))
            .OrderBy(g => !g.activeInHierarchy).FirstOrDefault();

    public static string Text(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;

    public static bool Active(string path) => Find(path)?.activeInHierarchy == true;

    // What the game prints (Debug.Log, OpenURL, Vibrate) while the commands run.
    public static string Printed(string commands) => Printed(() => Do(commands));
    public static string Printed(Action act)
    {
        var before = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { act(); }
        finally { Console.SetOut(before); }
        return writer.ToString();
    }

    // Starts a level and puts a ball of the given size on the cannon.
    public static Ball BallOnCannon(int size = 1)
    {
        if (!Stage.isGameStart) Do("tap 540 960");
        Ball ball = Stage.CreateBall(Stage.shooter.transform.position + new Vector3(0, 100));
        ball.Size = size;
        ball.Life = ball.originLife = 1;
        return ball;
    }

    public static BulletPhysic[] Bullets() =>
        EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BulletPhysic>()).Where(b => b != null).ToArray();
}
