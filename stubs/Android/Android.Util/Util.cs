// Stand-in for Xamarin.Android's Android.Util: the attribute set a layout hands to a view's constructor, and Log.
using System;
using System.Xml.Linq;
using Android.Content.Res;

namespace Android.Util
{
    public interface IAttributeSet { }

    /// <summary>The attributes of one layout element; views read the android: ones they know.</summary>
    internal sealed class XmlAttributeSet : IAttributeSet
    {
        private readonly XElement _element;
        public XmlAttributeSet(XElement element) { _element = element; }

        public string this[string name] => (string)_element.Attribute(ResourceTable.A + name);

        /// <summary>A resource reference's id (@string/x), else 0.</summary>
        public int Reference(string name) => ResourceTable.IdOfReference(this[name]);
    }

    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }
}
