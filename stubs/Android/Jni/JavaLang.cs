// Stands in for Mono.Android's Java.Lang.Long, Integer, Boolean and Throwable. A Long made here is a boxed value on the
// Java side of the JNIEnv stand-in; an Integer or Boolean only wraps one the Java side hands back; a Throwable made here
// is its own Java-side object.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public sealed class Long : Object
	{
		public Long (long value) : base (JNIEnv.NewRef (value), JniHandleOwnership.TransferLocalRef) { }
		internal Long (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public sealed class Integer : Object
	{
		internal Integer (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public sealed class Boolean : Object
	{
		internal Boolean (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public class Throwable : Exception, IJavaObject
	{
		IntPtr handle;

		public Throwable (string message) : base (message) { }

		public Throwable (IntPtr handle, JniHandleOwnership transfer) : base ((JNIEnv.Deref (handle) as Exception)?.Message)
		{
			this.handle = JNIEnv.Adopt (this, handle, transfer);
		}

		public IntPtr Handle => handle != IntPtr.Zero ? handle : (handle = JNIEnv.NewPeer (this));
	}
}
