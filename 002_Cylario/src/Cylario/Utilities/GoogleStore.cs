/*
 * Wraps access to Google Play. IsInstalled asks Google Play services availability for the
 * application context and is true only on success. OpenApplication opens this app's store listing,
 * first through the market link and, if starting that activity throws, through the store web page.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.Gms.Security;
using Android.Net;
using System;

namespace Cylario.Utilities
{
    class GoogleStore
    {
        public static readonly int InstallGooglePlayServicesId = 1000;
        public static bool IsInstalled
        {
            get
            {
                var result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Android.App.Application.Context);
                if (result == ConnectionResult.Success)
                {
                    return true;
                }

                // Any status other than success yields false, whatever this check returns.
                GoogleApiAvailability.Instance.IsUserResolvableError(result);

                return false;
            }
        }


        public static void OpenApplication(Activity activity)
        {
            var appPackageName = activity.PackageName;
            Intent intent;

            try
            {
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + appPackageName));
                // NewTask starts the store as its own task, outside the calling activity's back
                // stack.
                intent.AddFlags(ActivityFlags.NewTask);
                activity.StartActivity(intent);
            }
            catch (Exception)
            {
                // no store app takes the market link: the store's web page instead
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                intent.AddFlags(ActivityFlags.NewTask);
                activity.StartActivity(intent);
            }
        }
    }

}
