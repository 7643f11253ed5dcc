// Stands in for Mono.Android's Android.Runtime.JNIEnv and JValue, with no Java VM behind them. A handle is a key in an
// in-process table of Java-side objects: strings, boxed values (java.lang.Long/Integer/Boolean), maps
// (java.util.Map, as Dictionary) and the objects of the Java-side classes in JavaSide/. FindClass and GetMethodID hand
// out ids for the classes of JavaSide.ClassPath and their methods, found by Java name and argument count; Call*Method
// invokes that method on the Java-side object. The Java-side classes are final, so a virtual call and a non-virtual one
// reach the same code; the non-virtual one checks, as JNI does, that the object is an instance of the class given.
// Failures surface as Java.Lang.Throwable, as Java exceptions do.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Android.Runtime
{
	public struct JValue
	{
		internal readonly long Bits;

		public JValue (bool value) { Bits = value ? 1 : 0; }
		public JValue (int value) { Bits = value; }
		public JValue (long value) { Bits = value; }
		public JValue (double value) { Bits = BitConverter.DoubleToInt64Bits (value); }
		public JValue (IntPtr value) { Bits = (long) value; }
		public JValue (IJavaObject value) { Bits = value == null ? 0 : (long) value.Handle; }
	}

	public static class JNIEnv
	{
		sealed record JClass (string Name, Type Type);
		sealed record JMethod (JClass Class, string Name, MethodBase Target, string Args);

		static readonly ConcurrentDictionary<IntPtr, object> refs = new ();
		static readonly ConcurrentDictionary<string, IntPtr> ids = new ();
		static readonly ConditionalWeakTable<object, IJavaObject> peers = new ();
		static long last;

		internal static IntPtr NewRef (object o)
		{
			if (o == null)
				return IntPtr.Zero;
			var h = (IntPtr) Interlocked.Increment (ref last);
			refs [h] = o;
			return h;
		}

		internal static object Deref (IntPtr h)
		{
			if (h == IntPtr.Zero)
				return null;
			return refs.TryGetValue (h, out var o) ? o : throw Error ("java.lang.IllegalArgumentException", $"invalid JNI reference 0x{h:x}");
		}

		static Java.Lang.Throwable Error (string cls, string message) => new Java.Lang.Throwable ($"{cls}: {message}");

		// The managed side's own object becomes its Java peer, as an Android callable wrapper would.
		internal static IntPtr NewPeer (IJavaObject managed)
		{
			peers.AddOrUpdate (managed, managed);
			return NewRef (managed);
		}

		// Takes a reference for a wrapper: keeps a global one, drops the caller's local one if it was handed over.
		internal static IntPtr Adopt (IJavaObject peer, IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return handle;
			var global = transfer == JniHandleOwnership.TransferGlobalRef ? handle : NewGlobalRef (handle);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef (handle);
			peers.AddOrUpdate (Deref (global), peer);
			return global;
		}

		internal static IJavaObject GetPeer (IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			var o = Deref (handle);
			if (o == null)
				return null;
			if (peers.TryGetValue (o, out var peer) && type.IsInstanceOfType (peer)) {
				if (transfer == JniHandleOwnership.TransferLocalRef)
					DeleteLocalRef (handle);
				return peer;
			}
			if (type.IsAbstract)
				throw new InvalidCastException ($"no managed peer of type {type} for {o.GetType ().Name}");
			return (IJavaObject) Activator.CreateInstance (type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object [] { handle, transfer }, null);
		}

		public static IntPtr NewGlobalRef (IntPtr jobject) => NewRef (Deref (jobject));
		public static void DeleteLocalRef (IntPtr jobject) => refs.TryRemove (jobject, out _);

		public static IntPtr NewString (string text) => NewRef (text);

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			var s = (string) Deref (value);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef (value);
			return s;
		}

		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : NewRef (Deref (value.Handle));

		public static IntPtr FindClass (string classname) => NewGlobalRef (ClassId (classname));

		public static IntPtr FindClass (string className, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = NewGlobalRef (ClassId (className));
			return cachedJniClassHandle;
		}

		static IntPtr ClassId (string name) => Id (name, () => new JClass (name, JavaSide.ClassPath.Find (name) ?? throw Error ("java.lang.NoClassDefFoundError", name)));

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature)
		{
			var cls = (JClass) Deref (kls);
			return Id ($"{cls.Name}.{name}{signature}", () => {
				var args = ArgTypes (signature);
				var candidates = name == "<init>" ? (MethodBase []) cls.Type.GetConstructors () : cls.Type.GetMethods ();
				var target = Array.Find (candidates, m => (name == "<init>" || m.Name == name) && m.GetParameters ().Length == args.Length);
				return new JMethod (cls, name, target ?? throw Error ("java.lang.NoSuchMethodError", $"{cls.Name}.{name}{signature}"), args);
			});
		}

		static IntPtr Id (string key, Func<object> make) => ids.GetOrAdd (key, _ => NewRef (make ()));

		// One letter a parameter: Z I J D as in the descriptor, L for any object or array.
		static string ArgTypes (string signature)
		{
			var args = "";
			for (int i = 1; signature [i] != ')'; i++) {
				char c = signature [i];
				while (signature [i] == '[')
					i++;
				if (signature [i] == 'L')
					i = signature.IndexOf (';', i);
				args += c == '[' ? 'L' : c;
			}
			return args;
		}

		static object Call (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue [] parms, bool construct = false)
		{
			var m = (JMethod) Deref (jmethod);
			if (parms.Length != m.Args.Length)
				throw Error ("java.lang.IllegalArgumentException", $"{m.Name} takes {m.Args.Length} arguments, given {parms.Length}");
			var self = construct ? null : Deref (jobject) ?? throw Error ("java.lang.NullPointerException", $"{m.Name} on null");
			var cls = jclass == IntPtr.Zero ? m.Class : (JClass) Deref (jclass);
			if (!construct && !(cls.Type.IsInstanceOfType (self) && m.Class.Type.IsAssignableFrom (cls.Type)))
				throw Error ("java.lang.IncompatibleClassChangeError", $"{m.Class.Name}.{m.Name} on {self.GetType ().Name} via {cls.Name}");
			var args = new object [m.Args.Length];
			for (int i = 0; i < args.Length; i++) {
				long v = parms [i].Bits;
				args [i] = m.Args [i] switch {
					'Z' => v != 0,
					'I' => (int) v,
					'J' => v,
					'D' => BitConverter.Int64BitsToDouble (v),
					_ => Deref ((IntPtr) v),
				};
			}
			try {
				return construct ? ((ConstructorInfo) m.Target).Invoke (args) : m.Target.Invoke (self, args);
			} catch (TargetInvocationException e) {
				throw e.InnerException as Java.Lang.Throwable ?? Error ("java.lang.RuntimeException", e.InnerException.Message);
			}
		}

		public static IntPtr NewObject (IntPtr jclass, IntPtr jmethod, params JValue [] parms) => NewRef (Call (IntPtr.Zero, jclass, jmethod, parms, true));

		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue [] parms) => Call (jobject, IntPtr.Zero, jmethod, parms);
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, params JValue [] parms) => NewRef (Call (jobject, IntPtr.Zero, jmethod, parms));
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, params JValue [] parms) => (bool) Call (jobject, IntPtr.Zero, jmethod, parms);
		public static double CallDoubleMethod (IntPtr jobject, IntPtr jmethod, params JValue [] parms) => (double) Call (jobject, IntPtr.Zero, jmethod, parms);

		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue [] parms) => Call (jobject, jclass, jmethod, parms);
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue [] parms) => NewRef (Call (jobject, jclass, jmethod, parms));
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue [] parms) => (bool) Call (jobject, jclass, jmethod, parms);
		public static double CallNonvirtualDoubleMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue [] parms) => (double) Call (jobject, jclass, jmethod, parms);
	}
}
