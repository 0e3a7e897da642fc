/*
 * Small shared helpers: a generic swap, no-op and constant calls, a transform reset, and select
 * and any extensions for lists and arrays written as plain index loops.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace DORNEMEX
{
    public static class Util
    {
        /// <summary>
        /// Accepts any value and discards it.
        /// </summary>
        public static void Ignore<T>(T foo){}

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

		public static bool AlwaysFalse()
		{
			return false;
		}

		public static bool AlwaysTrue()
		{
			return true;
		}

		public static bool ThisPlatformDoesNotLikeForwardSlashesInPathsForFileLib()
		{
			// True on Windows, the platform this was written for; a file library with '/' paths takes them as they are.
			return System.IO.Path.DirectorySeparatorChar == '\\';
		}

		/// <summary>
		/// Resets local position, rotation and scale to identity, then returns the same transform
		/// so calls can be chained.
		/// </summary>
		public static Transform MakeIdentityTransform(Transform t)
		{
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale    = Vector3.one;
			return t;
		}

		public static void LogMemUsage(string label)
		{
		}

		/// <summary>
		/// A null list maps to null, not to an empty list. Otherwise the results keep the input's
		/// order and length.
		/// </summary>
		public static List<R> DORNEMEXSelect<T, R>(this List<T> list, Func<T, R> transform_func)
		{
			if(list == null) { return null; }
			var ret = new List<R>();
			for(var i = 0; i < list.Count; i++) { ret.Add(transform_func(list[i])); }
			return ret;
		}

		public static R[] DORNEMEXSelect<T, R>(this T[] array, Func<T, R> transform_func)
		{
			if(array == null) { return null; }
			var ret = new R[array.Length];
			for(var i = 0; i < array.Length; i++) { ret[i] = transform_func(array[i]); }
			return ret;
		}

		/// <summary>
		/// Stops at the first match, and an empty list returns false. The list must not be null,
		/// since Count is read directly.
		/// </summary>
		public static bool DORNEMEXAny<T>(this List<T> list, Func<T, bool> predicate)
		{
			for(var i = 0; i < list.Count; i++) { if(predicate(list[i])) { return true; } }
			return false;
		}

		public static bool DORNEMEXAny<T>(this T[] array, Func<T, bool> predicate)
		{
			for(var i = 0; i < array.Length; i++) { if(predicate(array[i])) { return true; } }
			return false;
		}
	}
}
