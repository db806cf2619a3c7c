// Stand-in for Xamarin.Android's Android.App.Activity: a screen with a view tree, options menu, lifecycle and results.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        private ViewGroup _content;
        internal Activity Caller;
        internal AndroidX.Fragment.App.Fragment CallerFragment;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Resumed;
        internal AndroidX.Fragment.App.FragmentManager Fragments;

        public Activity()
        {
            Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? GetType().Name;
        }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public string Title { get; set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public MenuInflater MenuInflater { get; } = new MenuInflater();

        /// <summary>The options menu, made by OnCreateOptionsMenu when the activity first resumes.</summary>
        public IMenu OptionsMenu { get; private set; }

        /// <summary>The window's content frame (android:id/content) holding the content view.</summary>
        private ViewGroup Content => _content ??= new ViewGroup(this) { Id = Android.Resource.Id.Content };

        /// <summary>
        /// These hooks do nothing here, so an override that skips the base call still runs, whereas
        /// Android throws SuperNotCalledException when OnCreate, OnResume, OnPause or OnDestroy do
        /// not call the base method.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed()
        {
            if (Fragments != null && Fragments.PopBackStackImmediate()) return;
            Finish();
        }

        public virtual void OnUserInteraction() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)Content.FindViewById(id);

        public void RunOnUiThread(Action action) => Looper.MainLooper.Run(action);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish() => ActivityStack.Finish(this);

        public override void StartActivity(Intent intent) => ActivityStack.Start(intent, this, null, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(intent, this, null, requestCode);

        /// <summary>
        /// The saved state is always null here, unlike Android, which passes the saved Bundle when
        /// it recreates an activity.
        /// </summary>
        internal void PerformCreate() => OnCreate(null);

        internal void PerformResume()
        {
            Resumed = true;
            OnResume();
            if (OptionsMenu == null)
            {
                var menu = new Menu();
                if (OnCreateOptionsMenu(menu)) OptionsMenu = menu;
            }
        }

        internal void PerformPause()
        {
            Resumed = false;
            OnPause();
        }

        internal void PerformDestroy()
        {
            Fragments?.DispatchDestroy();
            OnDestroy();
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
