// Stand-in for the Java.* bindings of Xamarin.Android (Mono.Android): only the members FenviLix.Droid calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        internal object Boxed;
        public Object() { }
        Object(object value) { Boxed = value; }
        /// <summary>
        /// Dispose does nothing in this stub; in Xamarin.Android it releases the handle to the Java
        /// object.
        /// </summary>
        public virtual void Dispose() { }
        public override string ToString() => Boxed is Array a ? base.ToString() : Boxed?.ToString() ?? base.ToString();
        public override bool Equals(object obj) => Boxed != null && obj is Object o ? Equals(Boxed, o.Boxed) : base.Equals(obj);
        public override int GetHashCode() => Boxed?.GetHashCode() ?? base.GetHashCode();
        T Unbox<T>() => Boxed is T t ? t : throw new InvalidCastException("Java object is not a " + typeof(T).Name);
        public static implicit operator Object(int value) => new Object(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new Object(value);
        public static explicit operator int(Object value) => value.Unbox<int>();
        public static explicit operator Object[](Object value) => value == null ? null : value.Unbox<Object[]>();
    }

    public interface ICharSequence : IEnumerable<char> { }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) { Boxed = value ?? ""; }
        public IEnumerator<char> GetEnumerator() => ((string)Boxed).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
}
