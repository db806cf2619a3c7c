// Stand-in for Xamarin.Android's dialog interface and button click arguments (Android.Content).
using System;

namespace Android.Content
{
    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
