// Stand-in for AndroidX.Fragment (Fragment, DialogFragment, FragmentManager, FragmentTransaction, FragmentActivity): transactions run at once.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        public FragmentManager SupportFragmentManager => Fragments ??= new FragmentManager(this);
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Resources Resources => Activity.Resources;
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded => Activity != null;
        internal int ContainerId;

        public string GetString(int resId) => Activity.GetString(resId);

        public void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(intent, Activity, this, requestCode);

        /// <summary>
        /// Only OnCreate, OnCreateView, OnViewCreated, OnDestroyView, OnDestroy and
        /// OnActivityResult exist and are called here; AndroidX also runs OnAttach, OnStart,
        /// OnResume, OnPause, OnStop and OnDetach.
        /// </summary>
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>Created: OnCreate, then its view (OnCreateView, put in the container, OnViewCreated).</summary>
        internal virtual void PerformAdd(ViewGroup container)
        {
            OnCreate(null);
            View = OnCreateView(LayoutInflater.From(Activity), container, null);
            if (View == null) return;
            container?.AddView(View);
            OnViewCreated(View, null);
        }

        internal virtual void PerformRemove()
        {
            if (View != null)
            {
                View.Parent?.RemoveView(View);
                OnDestroyView();
                View = null;
            }
            OnDestroy();
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void Show(FragmentManager manager, string tag) => Show(manager.BeginTransaction(), tag);

        /// <summary>Closes the dialog and takes the fragment away (with the back stack entry that added it).</summary>
        public void Dismiss()
        {
            if (IsAdded) Activity.SupportFragmentManager.Dismiss(this);
        }

        /// <summary>As AndroidX: OnCreate, OnCreateDialog, OnCreateView (a view becomes the dialog's content, then OnViewCreated), the dialog shows.</summary>
        internal override void PerformAdd(ViewGroup container)
        {
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            View = OnCreateView(LayoutInflater.From(Activity), null, null);
            if (View != null)
            {
                Dialog.SetContentView(View);
                OnViewCreated(View, null);
            }
            Dialog.DismissEvent += (s, e) => Dismiss();
            Dialog.Show();
        }

        internal override void PerformRemove()
        {
            var dialog = Dialog;
            Dialog = null;
            dialog?.Dismiss();
            base.PerformRemove();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        internal readonly List<(bool Add, int ContainerId, Fragment Fragment, string Tag)> Ops = new();
        internal bool AddedToBackStack;

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { Ops.Add((true, 0, fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { Ops.Add((false, fragment.ContainerId, fragment, fragment.Tag)); return this; }

        /// <summary>Removes the fragments of the container, then adds this one.</summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            foreach (var f in _manager.Fragments.Where(f => f.ContainerId == containerViewId))
                Ops.Add((false, f.ContainerId, f, f.Tag));
            Ops.Add((true, containerViewId, fragment, null));
            return this;
        }

        /// <summary>
        /// The name is dropped here; AndroidX keeps it as the entry's name, which can be used to
        /// pop back to that entry.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { AddedToBackStack = true; return this; }

        public int Commit() => _manager.Execute(this);
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        private readonly List<Fragment> _fragments = new();
        private readonly List<FragmentTransaction> _backStack = new();

        internal FragmentManager(FragmentActivity activity) { _activity = activity; }

        /// <summary>The fragments added, in order.</summary>
        public IList<Fragment> Fragments => _fragments.ToList();
        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => _fragments.LastOrDefault(f => f.Tag == tag);

        internal int Execute(FragmentTransaction t)
        {
            Looper.MainLooper.Run(() =>
            {
                foreach (var op in t.Ops) Apply(op.Add, op.ContainerId, op.Fragment, op.Tag);
                if (t.AddedToBackStack) _backStack.Add(t);
            });
            return t.AddedToBackStack ? _backStack.Count - 1 : -1;
        }

        private void Apply(bool add, int containerId, Fragment f, string tag)
        {
            // Adding a fragment that is already added does nothing here, while AndroidX throws
            // IllegalStateException.
            if (add && !_fragments.Contains(f))
            {
                f.Activity = _activity;
                f.ContainerId = containerId;
                f.Tag = tag ?? f.Tag;
                _fragments.Add(f);
                f.PerformAdd(containerId == 0 ? null : _activity.FindViewById<ViewGroup>(containerId));
            }
            else if (!add && _fragments.Remove(f))
            {
                f.PerformRemove();
                f.Activity = null;
            }
        }

        /// <summary>Undoes the last back stack transaction.</summary>
        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0) return false;
            var t = _backStack[^1];
            _backStack.RemoveAt(_backStack.Count - 1);
            foreach (var op in Enumerable.Reverse(t.Ops)) Apply(!op.Add, op.ContainerId, op.Fragment, op.Tag);
            return true;
        }

        internal void Dismiss(DialogFragment f)
        {
            var entry = _backStack.FindLastIndex(t => t.Ops.Any(o => o.Add && o.Fragment == f));
            if (entry < 0) { Apply(false, 0, f, null); return; }
            while (_backStack.Count > entry) PopBackStackImmediate();
        }

        internal void DispatchDestroy()
        {
            foreach (var f in Enumerable.Reverse(_fragments.ToList())) Apply(false, 0, f, null);
        }
    }
}
