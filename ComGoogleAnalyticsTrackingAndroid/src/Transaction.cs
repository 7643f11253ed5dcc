/*
 * Wraps an existing Java Transaction object for .NET code. Instances are made only from a Java
 * reference the binding already holds, and the JNI class handle is looked up once, kept in
 * java_class_handle, and given to the base class as its threshold class.
 */
using System;
using Android.Runtime;

namespace Com.Google.Analytics.Tracking.Android {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.google.analytics.tracking.android']/class[@name='Transaction']"
	[Register ("com/google/analytics/tracking/android/Transaction", DoNotGenerateAcw=true)]
	public sealed partial class Transaction : global::Java.Lang.Object {

		internal new static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/google/analytics/tracking/android/Transaction", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Transaction); }
		}

		internal Transaction (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
