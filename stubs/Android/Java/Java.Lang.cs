// Stand-in for Xamarin.Android's Java.Lang bindings: the base object, strings and classes the app names.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every bound Java object. Holds no public properties, so sqlite-net and JSON map none.</summary>
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence
    {
        int Length();
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;
        public String(string value) { _value = value ?? ""; }
        public int Length() => _value.Length;
        public override string ToString() => _value;
        public static implicit operator string(String value) => value?._value;
    }

    /// <summary>The Java class of a .NET type, as the span look-ups take it.</summary>
    public sealed class Class : Object
    {
        internal Type Type { get; }
        private Class(Type type) { Type = type; }
        public static Class FromType(Type type) => new Class(type);
    }
}
