// Stand-in of Unity's Android Java bridge and of the Java classes the game reaches on a device:
// AndroidJavaClass/AndroidJavaObject call the small C# classes below, named as the Java classes
// are; each prints what it was asked to do. Also the ad SDK's IronSource.Agent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        internal readonly Type type;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args) : this(Find(className), null) =>
            instance = Activator.CreateInstance(type, args.Select(Unwrap).ToArray());
        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        static Type Find(string className) => typeof(AndroidJavaObject).Assembly.GetType(className, true);
        static object Unwrap(object o) => o is AndroidJavaObject j ? j.instance : o;
        static T Wrap<T>(object o) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(o.GetType(), o) : (T)o;

        object Invoke(object target, BindingFlags flags, string method, object[] args) =>
            type.GetMethods(BindingFlags.Public | flags).First(m => m.Name == method && m.GetParameters().Length == args.Length)
                .Invoke(target, args.Select(Unwrap).ToArray());

        public void Call(string method, params object[] args) => Invoke(instance, BindingFlags.Instance, method, args);
        public T Call<T>(string method, params object[] args) => Wrap<T>(Invoke(instance, BindingFlags.Instance, method, args));
        public void CallStatic(string method, params object[] args) => Invoke(null, BindingFlags.Static, method, args);
        public T CallStatic<T>(string method, params object[] args) => Wrap<T>(Invoke(null, BindingFlags.Static, method, args));
        public T GetStatic<T>(string field) => Wrap<T>(type.GetField(field, BindingFlags.Public | BindingFlags.Static).GetValue(null));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(typeof(AndroidJavaObject).Assembly.GetType(className, true), null) { }
    }
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();
    public void onApplicationPause(bool pause) => Console.WriteLine("IronSource: onApplicationPause " + pause);
}

namespace android.app
{
    public class Activity
    {
        /// <summary>
        /// The runnable runs at once on the calling thread here; Android runs it on the UI thread
        /// and queues it when called from another thread.
        /// </summary>
        public void runOnUiThread(AndroidJavaRunnable runnable) => runnable();
        /// <summary>
        /// Prints the intent here instead of starting an activity as Android does.
        /// </summary>
        public void startActivity(android.content.Intent intent) => Console.WriteLine("Activity: startActivity " + intent);
    }
}

namespace android.widget
{
    public class Toast
    {
        public static int LENGTH_SHORT = 0;
        string text;
        /// <summary>
        /// The context and duration are ignored here, and show prints the text where Android's
        /// Toast shows it on screen for that duration.
        /// </summary>
        public static Toast makeText(object context, string text, int duration) => new Toast { text = text };
        public void show() => Console.WriteLine("Toast: " + text);
    }
}

namespace android.content
{
    public class Intent
    {
        public static string ACTION_SEND = "android.intent.action.SEND";
        public static string EXTRA_EMAIL = "android.intent.extra.EMAIL";
        public static string EXTRA_SUBJECT = "android.intent.extra.SUBJECT";
        readonly List<string> parts = new List<string>();
        public Intent setAction(string action) { parts.Add(action); return this; }
        public Intent putExtra(string key, object value) { parts.Add(key + "=" + (value is string[] a ? string.Join(",", a) : value)); return this; }
        public Intent setType(string type) { parts.Add(type); return this; }
        public override string ToString() => string.Join(" ", parts);
    }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();

        /// <summary>Calls the method on the scene object of that name, as the Java side does.</summary>
        public static void UnitySendMessage(string objectName, string method, string message)
        {
            // The message is delivered at once to every scene object of that name here, where
            // Unity queues it for its main thread.
            foreach (var go in PlayerLoop.objects.Where(o => o.name == objectName).ToArray()) go.SendMessage(method, message);
        }
    }
}

namespace com.batmobi
{
    public class StatisticManager
    {
        public static void uploadStatistic(string customCode, int operateType) =>
            Console.WriteLine("Statistic: " + customCode + " " + operateType);
    }

    /// <summary>A video that was loaded plays once; one that was not fails. NoFill makes every load fail.</summary>
    public class AdController
    {
        public static bool NoFill;
        internal static readonly HashSet<string> loaded = new HashSet<string>();

        public static void loadVideo(string placementId)
        {
            Console.WriteLine("AdController: loadVideo " + placementId + (NoFill ? " (no fill)" : ""));
            if (!NoFill) loaded.Add(placementId);
        }

        public static void playVideo(string placementId)
        {
            Console.WriteLine("AdController: playVideo " + placementId);
            com.unity3d.player.UnityPlayer.UnitySendMessage("AppUtils", loaded.Remove(placementId) ? "OnVideoStart" : "OnLoadVideoFail", placementId);
        }

        public static void loadBanner(string placementId) => Console.WriteLine("AdController: loadBanner " + placementId);
        public static void hideBanner(string placementId) => Console.WriteLine("AdController: hideBanner " + placementId);
    }

    public class GoogleMarketUtils
    {
        public static string getAppName(object activity) => "Bricks";
        public static string getVersionName(object activity) => "1.0";
        public static int getVersionCode(object activity) => 1;
        public static void gotoGoogleMarket(object activity, bool inApp) => Console.WriteLine("GoogleMarketUtils: gotoGoogleMarket");
    }
}
