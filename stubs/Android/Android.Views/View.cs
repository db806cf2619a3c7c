// Stand-in for Xamarin.Android's Android.Views.View and ViewGroup: plain objects with id, visibility, children and events.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        private static int _nextGeneratedId = 1;
        private static View _focused;
        private IOnClickListener _onClickListener;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs is not XmlAttributeSet a) return;
            Id = a.Reference("id");
            Visibility = a["visibility"] switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            Enabled = a["enabled"] != "false";
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        public Color? BackgroundColor { get; private set; }
        public bool IsFocused => _focused == this;

        public event EventHandler Click;
        public event EventHandler<KeyEventArgs> KeyPress;

        /// <summary>Android's View.generateViewId: ids below 0x00FFFFFF, never 0.</summary>
        public static int GenerateViewId()
        {
            var id = Interlocked.Increment(ref _nextGeneratedId) - 1;
            return id & 0x00FFFFFF;
        }

        public void SetOnClickListener(IOnClickListener listener) => _onClickListener = listener;

        /// <summary>A tap: the Click handlers and the click listener run.</summary>
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            _onClickListener?.OnClick(this);
            return Click != null || _onClickListener != null;
        }

        /// <summary>A key: the KeyPress handlers see it; returns whether one handled it.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress == null) return false;
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress(this, args);
            return args.Handled;
        }

        public bool RequestFocus()
        {
            // Focus moves even to a hidden, disabled or unfocusable view and true is returned;
            // Android refuses such a view and returns false.
            _focused = this;
            return true;
        }

        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs) => null;

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id && id != 0 ? this : null;

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child)
        {
            // A child that already has a parent is moved here; Android throws
            // IllegalStateException, asking for removeView on the old parent first.
            child.Parent?.RemoveView(child);
            _children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            if (_children.Remove(child)) child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in _children) child.Parent = null;
            _children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id && id != 0) return this;
            foreach (var child in _children.ToArray())
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    public enum Keycode { Enter = 66 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

    public enum MetaKeyStates { None = 0 }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x, _y;
        private MotionEvent(float x, float y) { _x = x; _y = y; }
        /// <summary>
        /// Only the coordinates are kept; downTime, eventTime, action and metaState are dropped, so
        /// no action can be read back.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) => new MotionEvent(x, y);
        public float GetX() => _x;
        public float GetY() => _y;
    }

    public class GestureDetector : Java.Lang.Object
    {
        public class SimpleOnGestureListener : Java.Lang.Object
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
        }
    }
}
