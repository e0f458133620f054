/*
 * Cast reads a public "Instance" property by reflection and returns null when it is missing or of
 * the wrong type, while HolderHelper lets a managed value travel as a Java object.
 */
using System;
using System.Reflection;
using Android.Content;
using Java.Lang;

namespace FenviLix.Droid
{
    public static class ObjectTypeHelper
	{
		public static T Cast<T>(this Java.Lang.Object obj) where T : class
		{
			PropertyInfo propInfo = obj.GetType().GetProperty("Instance");
			return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
		}
	}

	public class HolderHelper<T> : Java.Lang.Object 
	{
		public readonly T Value;
		public HolderHelper(T value) {
			this.Value = value;
		}
	}
}
