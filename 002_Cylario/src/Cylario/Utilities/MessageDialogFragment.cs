/*
 * Shows a title-and-message alert as a dialog fragment. NewInstance stores both strings in the
 * Arguments bundle, which Android restores when it recreates the fragment, and OnCreateDialog
 * reads them back from it. The Ok button's empty handler leaves the default dismiss behaviour.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Content;

namespace Cylario.Utilities
{
    public class MessageDialogFragment : AppCompatDialogFragment
    {
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
            builder.SetTitle(Arguments.GetString("title"));
            builder.SetMessage(Arguments.GetString("message"));
            builder.SetPositiveButton("Ok", delegate (object sender, DialogClickEventArgs args) {});
            return builder.Create();
        }

        public static MessageDialogFragment NewInstance(string title, string message)
        {
            var frag = new MessageDialogFragment();
            var args = new Bundle();
            args.PutString("title", title);
            args.PutString("message", message);
            frag.Arguments = args;
            return frag;
        }
    }
}
