// Stand-in for Xamarin.Android's Android.App.Dialog and AlertDialog: dialogs listed in ActivityStack.Dialogs while shown, buttons as views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private bool _cancelable = true;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        /// <summary>The view set with SetView / SetContentView, if any.</summary>
        public View ContentView { get; private set; }

        public event EventHandler DismissEvent;

        public void SetContentView(View view) => ContentView = view;
        public void SetCancelable(bool flag) => _cancelable = flag;

        public void Show() => Looper.MainLooper.Run(() =>
        {
            if (IsShowing) return;
            IsShowing = true;
            ActivityStack.AddDialog(this);
        });

        public void Dismiss() => Looper.MainLooper.Run(() =>
        {
            if (!IsShowing) return;
            IsShowing = false;
            ActivityStack.RemoveDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        });

        /// <summary>
        /// Cancel only dismisses here, unlike Android, which also raises the dialog's cancel event
        /// before dismissing it.
        /// </summary>
        public void Cancel() => Dismiss();

        /// <summary>The back key: a cancelable dialog is cancelled.</summary>
        public virtual void OnBackPressed()
        {
            if (_cancelable) Cancel();
        }
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, Button> _buttons = new();

        protected AlertDialog(Context context) : base(context) { }

        public string Title { get; private set; }
        public string Message { get; private set; }

        /// <summary>The button of that DialogButtonType, null when the dialog has none; tapping it runs its handler and dismisses.</summary>
        public Button GetButton(int whichButton) => _buttons.TryGetValue(whichButton, out var b) ? b : null;

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private string _title, _message;
            private bool _cancelable = true;
            private View _view;
            private readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new();

            public Builder(Context context) { _context = context; }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(_context.GetString(titleId));
            public Builder SetMessage(string message) { _message = message; return this; }
            /// <summary>
            /// The icon id is ignored here, whereas Android's builder shows the icon in the
            /// dialog's title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetView(View view) { _view = view; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(_context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(_context.GetString(textId), handler);

            private Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.RemoveAll(b => b.Which == (int)which);
                _buttons.Add(((int)which, text, handler));
                return this;
            }

            protected virtual AlertDialog NewDialog(Context context) => new AlertDialog(context);

            public virtual AlertDialog Create()
            {
                var dialog = NewDialog(_context);
                dialog.Title = _title;
                dialog.Message = _message;
                dialog.SetCancelable(_cancelable);
                if (_view != null) dialog.SetContentView(_view);
                foreach (var (which, text, handler) in _buttons)
                {
                    var button = new Button(_context) { Text = text };
                    button.Click += (s, e) =>
                    {
                        handler?.Invoke(dialog, new DialogClickEventArgs(which));
                        dialog.Dismiss();
                    };
                    dialog._buttons[which] = button;
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
