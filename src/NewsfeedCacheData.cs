/*
 * Saves a list of news items, each with a hash of its serialized form, and on load keeps only the
 * items whose recomputed hash still matches. Both directions are coroutines that yield null per
 * item, so the work can be spread across frames, and loading yields the resulting list last.
 * Binary formatting produces both the stored data and the hash input, and reading resolves types
 * through a binder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using WebAPI.Responses;


[Serializable]
class NewsfeedCacheData
{
	public class
	MD5HashCalculator
	{
		// This doesn't need to be crypto-secure - so we'll hopefully save a little time
		public static byte[]
		CalcHash(object o)
		{
			// Hashes the binary-formatted bytes of the object, and returns null if formatting or
			// hashing throws.
			var ms = new System.IO.MemoryStream();
			var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			try {
				bf.Serialize(ms, o);
				var crypt_md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				return crypt_md5.ComputeHash(ms.ToArray());
			} catch (Exception) {
				ms.Close();
			}

			return null;
		}
	}

	[Serializable]
	private class
	CachedNewsfeedItem
	{
		public NewsItem		item;
		public byte[]		item_hash;
	}

	// Only lets the cache's own data types through when reading it back.
	private sealed class
	CacheTypeBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override Type
		BindToType(string assemblyName, string typeName)
		{
			// throwOnError is false, so an unknown type gets the same exception as a disallowed
			// one.
			var t = Type.GetType(typeName + ", " + assemblyName, false);
			if (t == null  ||  is_allowed(t) == false) {
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in newsfeed cache: " + typeName);
			}
			return t;
		}

		private static bool
		is_allowed(Type t)
		{
			// Accepts arrays, primitives, enums, a few value types, generic collections and
			// nullables whose arguments are accepted, and any type from this assembly.
			if (t.IsArray) {
				return is_allowed(t.GetElementType());
			}

			if (t.IsPrimitive  ||  t.IsEnum  ||  t == typeof(string)  ||  t == typeof(decimal)
			    ||  t == typeof(DateTime)  ||  t == typeof(TimeSpan)  ||  t == typeof(Guid)) {
				return true;
			}

			if (t.IsGenericType  &&  (t.Namespace == "System.Collections.Generic"  ||  t.GetGenericTypeDefinition() == typeof(Nullable<>))) {
				foreach (var arg in t.GetGenericArguments()) {
					if (is_allowed(arg) == false) {
						return false;
					}
				}
				return true;
			}

			return t.Assembly == typeof(NewsfeedCacheData).Assembly;
		}
	}

	CachedNewsfeedItem[]	item;


	private static bool
	are_byte_arrays_equal(byte[] a, byte[] b)
	{
		// A null hash on either side counts as a mismatch, so an item whose hash could not be
		// computed is dropped on load.
		if (a == null  ||  b == null) {
			return false;
		}

		if (a.Length != b.Length) {
			return false;
		}

		for (var i = 0; i < a.Length; ++i) {
			if (a[i] != b[i]) {
				return false;
			}
		}

		return true;
	}

	public static System.Collections.IEnumerator
	Serialize(Stream dst, List<NewsItem> l)
	{
		var cd = new NewsfeedCacheData();
		cd.item = new CachedNewsfeedItem[l.Count];
		for (var i = 0; i < l.Count; ++i) {
			var ni = l[i];
			cd.item[i] = new CachedNewsfeedItem();
			cd.item[i].item = ni;
			cd.item[i].item_hash = MD5HashCalculator.CalcHash(ni);
			yield return null;
		}

		var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		try {
			// Formatting errors are swallowed, so the caller gets no signal of a failed write.
			bf.Serialize(dst, cd);
		} catch (Exception) {
		}
	}

	public static IEnumerator<List<NewsItem>>
	Deserialize(Stream src)
	{
		var bf = new BinaryFormatter();
		bf.Binder = new CacheTypeBinder();
		NewsfeedCacheData cd;
		try
		{
			object o = bf.Deserialize(src);
			cd = o as NewsfeedCacheData;
		}
		catch (Exception)
		{
			// An unreadable or rejected stream ends the enumerator with no list yielded, and
			// callers must take a missing final value as no cache.
			yield break;
		}

		if (cd == null  ||  cd.item == null) {
			yield break;
		}

		var dst = new List<NewsItem>();		
		for (var i = 0; i < cd.item.Length; ++i) {
			// Yields before each item, so with three items the caller sees three nulls and then
			// the list.
			yield return null;

			var ni = cd.item[i];
			if (ni == null) {
				continue;
			}

			var cur_hash = MD5HashCalculator.CalcHash(ni.item);
			if (are_byte_arrays_equal(cur_hash, ni.item_hash) == false) {
				continue;
			}
			dst.Add(ni.item); 
		}

		yield return dst;
	}
}
