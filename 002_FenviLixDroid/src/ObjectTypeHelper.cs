/*
 * Helpers for Java.Lang.Object. Cast reads a reflected Instance property and returns it as T, or
 * null when there is no such property or the value is another type. HolderHelper wraps any .NET
 * value as a Java object.
 */
using System;
using Android;
using Android.Content;
using Android.Runtime;

namespace FenviLix.Droid
{
    public static class ObjectTypeHelper
    {
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propertyInfo = obj.GetType().GetProperty("Instance");
            return propertyInfo == null ? null : propertyInfo.GetValue(obj, null) as T;
        }
    }

    public class HolderHelper<T>:Java.Lang.Object
    {
        public readonly T Value;

        public HolderHelper(T value)
        {
            this.Value = value;
        }
    }
}
