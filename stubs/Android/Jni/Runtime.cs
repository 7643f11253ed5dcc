// Stands in for Mono.Android's Android.Runtime.RegisterAttribute, JNINativeWrapper and JavaDictionary<K,V>.
// JavaDictionary<K,V> here is a managed copy of a Java map (java.util.Map, a Dictionary on the Java side of the JNIEnv
// stand-in), not a live view of it; JNINativeWrapper hands delegates back as they are (no Java frames to unwind).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property
		| AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) : this (name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	public class JavaDictionary<K, V> : Dictionary<K, V>
	{
		public static IDictionary<K, V> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			if (JNIEnv.Deref (handle) is not IDictionary map)
				return null;
			var copy = new JavaDictionary<K, V> ();
			foreach (DictionaryEntry e in map)
				copy [FromJava<K> (e.Key)] = FromJava<V> (e.Value);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				JNIEnv.DeleteLocalRef (handle);
			return copy;
		}

		public static IntPtr ToLocalJniHandle (IDictionary<K, V> dictionary)
		{
			if (dictionary == null)
				return IntPtr.Zero;
			var map = new Dictionary<object, object> ();
			foreach (var e in dictionary)
				map [ToJava (e.Key)] = ToJava (e.Value);
			return JNIEnv.NewRef (map);
		}

		static object ToJava (object value) => value is IJavaObject o ? JNIEnv.Deref (o.Handle) : value;

		static T FromJava<T> (object value)
		{
			if (value == null || !typeof (IJavaObject).IsAssignableFrom (typeof (T)))
				return (T) value;
			return (T) JNIEnv.GetPeer (JNIEnv.NewRef (value), JniHandleOwnership.TransferLocalRef, typeof (T));
		}
	}
}
