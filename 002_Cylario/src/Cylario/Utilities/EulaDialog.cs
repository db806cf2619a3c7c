/*
 * Shows the licence text from a raw resource in a dialog and records acceptance as one boolean in
 * the default shared preferences. When accepted is false, the dialog can't be cancelled and offers
 * accept, which stores the flag, or reject, which finishes the activity. When accepted is true, it
 * is a cancellable dialog with only an OK button. HasAcceptedEula reads the same key, defaulting
 * to false.
 */
using System;
using Android.App;
using Android.Content;
using Java.IO;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Cylario.Utilities
{
    class EulaDialog
    {
        // Test if user has accepted eula.
        public static bool HasAcceptedEula(Context context)
        {
            var p = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(context);
            return p.GetBoolean("accepted_eula", false);
        }

        protected static void SetAcceptedEula(Context context)
        {
          // The write runs on a background task, so HasAcceptedEula can still return false right
          // after the accept button is pressed.
          Task.Factory.StartNew(() =>
            {
                var p = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(context);
                p.Edit().PutBoolean("accepted_eula", true).Commit();
            });
        }

        public static void ShowEula(bool accepted, Activity activity)
        {
            var s = activity.Resources.OpenRawResource(Resource.Raw.eula);
            var br = new BufferedReader(new InputStreamReader(s));
            string line;
            var total = new StringBuilder();
            // A read error is swallowed and the dialog shows whatever lines were read before it.
            try
            {
                while ((line = br.ReadLine()) != null)
                {
                    total.AppendLine(line);
                }
                br.Close();
            }
            catch (System.IO.IOException)
            {
            }

            // Paragraph tags are stripped from the text; line breaks come from AppendLine.
            AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(activity)
                                                        .SetTitle(Resource.String.license_agreement_title)
                                                        .SetIcon(Android.Resource.Drawable.IcDialogInfo)
                                                        .SetMessage(total.ToString().Replace("<p>","").Replace("</p>",""))
                                                        .SetCancelable(accepted);

            if (accepted)
            {
                alertDialogBuilder.SetPositiveButton(Android.Resource.String.Ok, (dialog, which) => { ((IDialogInterface)dialog).Dismiss(); });
            }
            else
            {
                alertDialogBuilder.SetPositiveButton(Resource.String.eula_accept, (dialog, which) =>
                {
                    SetAcceptedEula(activity);
                    ((IDialogInterface)dialog).Dismiss();
                })
                .SetNegativeButton(Resource.String.eula_reject, (dialog, which) =>
                {
                    ((IDialogInterface)dialog).Cancel();
                    activity.Finish();
                });
            }
            
            alertDialogBuilder.Show();

        }

    }
}
