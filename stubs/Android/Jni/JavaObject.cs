// Stands in for Mono.Android's Java.Lang.Object, Android.Runtime.IJavaObject and Android.Runtime.JniHandleOwnership:
// the managed peer of a Java object, holding a global reference (Handle) to it in the JNIEnv stand-in's handle table.
using System;
using Android.Runtime;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public interface IJavaObject
	{
		IntPtr Handle { get; }
	}
}

namespace Java.Lang
{
	public class Object : IJavaObject
	{
		protected static IntPtr java_class_handle;
		IntPtr handle;

		// An object made on the managed side gets its Java peer when it is first handed to Java (see Handle).
		public Object ()
		{
		}

		// Wraps a Java object the caller holds a reference to; transfer says whether that reference is handed over.
		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			this.handle = JNIEnv.Adopt (this, handle, transfer);
		}

		public IntPtr Handle {
			get { return handle != IntPtr.Zero ? handle : (handle = JNIEnv.NewPeer (this)); }
		}

		// The Java class and managed type a binding calls non-virtually through when GetType () is a managed subclass.
		protected virtual IntPtr ThresholdClass {
			get { return JNIEnv.FindClass ("java/lang/Object", ref java_class_handle); }
		}

		protected virtual Type ThresholdType {
			get { return typeof (Object); }
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return (T) JNIEnv.GetPeer (handle, transfer, typeof (T));
		}

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T> (handle, transfer);
		}
	}
}
