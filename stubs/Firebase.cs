// Stand-in for Firebase Analytics: each logged event prints a line.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) { UnityEngine.Debug.Log("[Analytics] " + name); }
    }
}
