// Stand-in for the i-mobile ad SDK (ad service: plain stand-in). Spots are registered; start tells
// the observers that a full-screen spot is ready, as the SDK does by message; show records the spot.
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { Banner, BigBanner, MediumRectangle }
    public enum AdAlignPosition { Left, Center, Right }
    public enum AdValignPosition { Top, Middle, Bottom }

    static readonly List<string> observers = new List<string>();
    static readonly HashSet<string> fullScreen = new HashSet<string>();
    /// <summary>Every spot registered, and every spot shown, in order.</summary>
    public static readonly List<string> Registered = new List<string>();
    public static readonly List<string> Shown = new List<string>();

    public static void addObserver(string gameObjectName) { observers.Add(gameObjectName); }
    public static void registerInline(string pid, string mid, string sid) { Registered.Add(sid); }
    public static void registerFullScreen(string pid, string mid, string sid) { Registered.Add(sid); fullScreen.Add(sid); }

    public static void start(string sid)
    {
        if (!fullScreen.Contains(sid)) return;
        foreach (var name in observers)
        {
            var go = GameObject.Find(name);
            if (go != null) go.SendMessage("imobileSdkAdsSpotDidReady", sid);
        }
    }

    public static void show(string sid) { Shown.Add(sid); Debug.Log("Ad shown: " + sid); }
    public static void show(string sid, AdType type, AdAlignPosition align, AdValignPosition valign) { show(sid); }

    public static void Reset() { observers.Clear(); fullScreen.Clear(); Registered.Clear(); Shown.Clear(); }
}
