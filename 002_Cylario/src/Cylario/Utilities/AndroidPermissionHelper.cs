/*
 * Checks a set of runtime permissions at once.
 */
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.Content;

namespace Cylario.Utilities
{
    public static class AndroidPermissionHelper
    {
        public static bool HasPermissions(Context context, params string[] permissions)
        {
            foreach (var permission in permissions)
            {
                // Returns false at the first permission that is not granted. An empty permission
                // list returns true.
                if (ContextCompat.CheckSelfPermission(context, permission) != Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
