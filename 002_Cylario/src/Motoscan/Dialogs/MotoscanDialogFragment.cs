/*
 * Builds an alert dialog with a title, a message and a single OK button, all read from the
 * fragment's arguments. NewInformationInstance puts the values into a Bundle. OnCreateDialog reads
 * them back, and because the values sit in the arguments rather than in fields, they are still
 * there when the fragment is recreated.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Motoscan.Dialogs
{
    /// <summary>
    /// Dialog with a title and a message (and an optional text below it) that the user confirms.
    /// </summary>
    public class MotoscanDialogFragment : AppCompatDialogFragment
    {
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var message = Arguments.GetString("message");
            var text = Arguments.GetString("text");
            if (!string.IsNullOrEmpty(text))
            {
                // The extra text is added after a blank line. When text is null or empty, only the
                // message shows.
                message += "\n\n" + text;
            }

            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
            builder.SetTitle(Arguments.GetString("title"));
            builder.SetMessage(message);
            // The click handler does nothing; the alert dialog closes itself when the button is
            // pressed.
            builder.SetPositiveButton(GetString(Resource.String.button_text_ok), delegate (object sender, DialogClickEventArgs args) { });
            return builder.Create();
        }

        public static MotoscanDialogFragment NewInformationInstance(int id, string title, string message, string text)
        {
            var frag = new MotoscanDialogFragment();
            var args = new Bundle();
            args.PutInt("id", id);
            args.PutString("title", title);
            args.PutString("message", message);
            args.PutString("text", text);
            frag.Arguments = args;
            return frag;
        }
    }
}
