// Stand-ins for the outside services the game reports to: gameplay recording (Everyplay),
// analytics (Fabric Answers, Google Analytics), device local notifications (SA.Pattern singleton
// with UM_NotificationController) and the achievements platform. Each prints what it is told and
// keeps what a later call reads. DG.Tweening and TinyJSON are imported by the scripts but nothing
// of them is called: only their namespaces stand here.
using System;
using System.Collections.Generic;

public static class Everyplay
{
    public static bool recording;
    public static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static bool IsRecordingSupported() { return true; }
    public static void StartRecording() { recording = true; Console.WriteLine("Everyplay: recording"); }
    public static void StopRecording() { recording = false; Console.WriteLine("Everyplay: stopped"); }
    public static void SetMetadata(string key, object value) { metadata[key] = value; }
    public static void SetLowMemoryDevice(bool lowMemory) { Console.WriteLine("Everyplay: low memory " + lowMemory); }
}

public class GoogleAnalytics
{
    public static readonly GoogleAnalytics Client = new GoogleAnalytics();
    public readonly List<string> hits = new List<string>();

    public static void StartTracking() { Console.WriteLine("GoogleAnalytics: tracking"); }

    public void SendEventHit(string category, string action, string label)
    {
        hits.Add(category + "/" + action + "/" + label);
        Console.WriteLine("GoogleAnalytics: " + hits[hits.Count - 1]);
    }
}

/// <summary>The achievements platform.</summary>
public static class GameServices
{
    public static readonly List<string> reported = new List<string>();
    public static void UnlockAchievement(string id) { reported.Add(id); Console.WriteLine("Achievement: " + id); }
}

public class UM_NotificationController
{
    public readonly List<Tuple<string, string, int, int>> scheduled = new List<Tuple<string, string, int, int>>();

    public void CancelAllLocalNotifications() { scheduled.Clear(); }

    public void ScheduleLocalNotification(string title, string message, int seconds, int id)
    {
        scheduled.Add(Tuple.Create(title, message, seconds, id));
        Console.WriteLine("Notification in {0} s: {1} - {2}", seconds, title, message);
    }
}

namespace SA.Pattern
{
    public static class Singleton<T> where T : new()
    {
        public static readonly T Instance = new T();
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static readonly List<string> events = new List<string>();
        static void Log(string e) { events.Add(e); Console.WriteLine("Answers: " + e); }
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes) { Log(eventName); }
        public static void LogLevelStart(string level) { Log("LevelStart " + level); }
        public static void LogLevelEnd(string level) { Log("LevelEnd " + level); }
    }
}

namespace DG.Tweening { class Unused { } }
namespace TinyJSON { class Unused { } }
