// Stand-in for AndroidX.Core.Content.ContextCompat and AndroidX.Preference / Android.Preferences PreferenceManager.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

        /// <summary>The permissions the app's manifest declares are granted.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) =>
            AppManifest.Declares(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences file, PACKAGE_preferences.xml.</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            SharedPreferences.Get(context.PackageName + "_preferences");
    }
}

namespace Android.Preferences
{
    /// <summary>The app imports this namespace (it reads preferences through AndroidX.Preference).</summary>
    public static class PreferenceManager { }
}
