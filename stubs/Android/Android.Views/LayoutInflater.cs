// Stand-in for Xamarin.Android's LayoutInflater, MenuInflater and menus: view trees and menus built from the app's layout and menu XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static Dictionary<string, Type> _viewTypes;
        private readonly Context _context;

        private LayoutInflater(Context context) { _context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds the view tree of Resources/layout/NAME.xml; attached to root when asked.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(XDocument.Load(ResourceTable.File(resource)).Root);
            // When attachToRoot is false the root is not used at all; Android still takes the
            // layout parameters for the view from it.
            if (attachToRoot && root != null) { root.AddView(view); return root; }
            return view;
        }

        private View Create(XElement element)
        {
            if (element.Name.LocalName == "include")
            {
                var included = Create(XDocument.Load(ResourceTable.File(ResourceTable.IdOfReference((string)element.Attribute("layout")))).Root);
                var id = new XmlAttributeSet(element).Reference("id");
                // Only the include's id is applied to the included root; Android also applies its
                // visibility and layout_ attributes.
                if (id != 0) included.Id = id;
                return included;
            }
            // A merge element gets no special handling and becomes a plain ViewGroup; Android adds
            // its children straight to the root.
            var type = ViewType(element.Name.LocalName, element.HasElements || element.Name.LocalName.EndsWith("Layout"));
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) })
                ?? throw new InvalidOperationException(type + " has no (Context, IAttributeSet) constructor.");
            var view = (View)ctor.Invoke(new object[] { _context, new XmlAttributeSet(element) });
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Create(child));
            return view;
        }

        /// <summary>
        /// The view class a layout element names: short names are Android.Widget/Android.Views classes, full names
        /// (androidx..., com.google.android.material..., the app's widgets) match a .NET class name ignoring case.
        /// A class the stand-in does not have becomes a plain ViewGroup (a layout, or with children) or View.
        /// </summary>
        private static Type ViewType(string name, bool isGroup)
        {
            lock (typeof(LayoutInflater))
            {
                _viewTypes ??= new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                if (!_viewTypes.ContainsKey(name))
                {
                    var candidates = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                        .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract);
                    var full = name.StartsWith("com.google.") ? name.Substring(4) : name;
                    _viewTypes[name] = candidates.FirstOrDefault(t => name.Contains('.')
                        ? string.Equals(t.FullName, full, StringComparison.OrdinalIgnoreCase)
                        : t.Name == name && t.Namespace is "Android.Widget" or "Android.Views" or "Android.Webkit");
                }
                // Android throws an InflateException for a class it cannot find; here the name
                // falls back to a plain ViewGroup or View.
                return _viewTypes[name] ?? (isGroup ? typeof(ViewGroup) : typeof(View));
            }
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    /// <summary>An options menu: its items in order.</summary>
    public sealed class Menu : IMenu
    {
        private readonly List<IMenuItem> _items = new();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            _items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => _items[index];
        public int Size() => _items.Count;

        private sealed class MenuItem : IMenuItem
        {
            public MenuItem(int id, string title) { ItemId = id; TitleFormatted = new Java.Lang.String(title); }
            public int ItemId { get; }
            public Java.Lang.ICharSequence TitleFormatted { get; }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater() { }

        /// <summary>Adds the items of Resources/menu/NAME.xml to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            // Only item elements directly under the root are read, so groups and submenus are
            // skipped, and each item gets group 0 and order 0.
            foreach (var item in XDocument.Load(ResourceTable.File(menuRes)).Root.Elements("item"))
            {
                var a = new XmlAttributeSet(item);
                menu.Add(0, a.Reference("id"), 0, ResourceTable.Resolve(a["title"]) ?? "");
            }
        }
    }
}
