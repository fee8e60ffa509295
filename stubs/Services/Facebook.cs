// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back at once; ActivateApp prints.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }
        public static void ActivateApp() => System.Console.WriteLine("FB: ActivateApp");
    }
}
