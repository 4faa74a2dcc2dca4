// Stand-ins for the outside services that the game calls and that are not on this machine: the
// two analytics SDKs and the ad network. Each prints what it was asked to do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId, Dictionary<string, string> attributes) =>
            Console.WriteLine("analytics: umeng " + eventId + " " + string.Join(" ", attributes.Select(a => a.Key + "=" + a.Value)));
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters = null) =>
            Console.WriteLine("analytics: facebook " + logEvent + " " + string.Join(" ", (parameters ?? new Dictionary<string, object>()).Select(a => a.Key + "=" + a.Value)));
    }
}

/// <summary>The ad network: no ad is fetched; a reward video always plays to its end.</summary>
public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    public event Action<string> onRewardVideoComplete;
    public event Action<string> onRewardVideoClose;

    public void showExitAds() => Console.WriteLine("ad: the exit ad shows");

    public void showRewardVideo(string from)
    {
        Console.WriteLine("ad: the reward video plays (" + from + ")");
        onRewardVideoComplete?.Invoke(from);
        onRewardVideoClose?.Invoke(from);
    }
}
