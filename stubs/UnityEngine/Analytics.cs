// Stand-in for Unity Analytics: events print a line and are sent nowhere.
using System;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelComplete(int levelIndex)
        {
            Console.WriteLine("Analytics: level_complete " + levelIndex);
            return AnalyticsResult.Ok;
        }
    }
}
