// Stand-in for Xamarin.Android's Android.Content.Intent, IntentFilter and ActivityFlags: an action or activity class with extras.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly List<string> _categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored here; on Android it supplies the package of the named component.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => _categories;
        /// <summary>The activity class the intent names; null for an action another app answers.</summary>
        public Type ComponentType { get; }
        /// <summary>
        /// Never null here; Android's Extras is null until an extra has been put.
        /// </summary>
        public Bundle Extras { get; } = new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Extras.Put(name, value); return this; }

        public string GetStringExtra(string name) => Extras.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.Get(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => Extras.Get(name, defaultValue);
        public int[] GetIntArrayExtra(string name) => Extras.Get<int[]>(name, null);
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();
        private readonly List<string> _categories = new List<string>();

        public IntentFilter(string action) { _actions.Add(action); }

        public void AddCategory(string category) => _categories.Add(category);

        /// <summary>Android's rule: the action is one of the filter's, each category of the intent is one of the filter's.</summary>
        internal bool Matches(Intent intent) =>
            intent.Action != null && _actions.Contains(intent.Action) && intent.Categories.All(_categories.Contains);
    }
}
