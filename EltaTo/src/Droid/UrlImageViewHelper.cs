using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.Widget;

namespace EltaTo.Droid
{
	/// <summary>
	/// Loads images from the web into ImageViews. Each URL is downloaded once and its drawable
	/// kept for the life of the process; a failed download is forgotten, so the next request
	/// tries again. The view keeps what it showed until the image arrives, or for good if the
	/// download fails.
	/// </summary>
	public static class UrlImageViewHelper
	{
		static readonly HttpClient client = new HttpClient ();
		static readonly Dictionary<string, Task<Drawable>> loads = new Dictionary<string, Task<Drawable>> ();

		/// <summary>
		/// The URL each view asked for last. A list row is reused for other items, so a download
		/// that ends after its view moved on to another URL must not be shown.
		/// </summary>
		static readonly ConditionalWeakTable<ImageView, string> wanted = new ConditionalWeakTable<ImageView, string> ();

		/// <summary>
		/// Returns at once; a downloaded image is set on the UI thread. The callback runs after the
		/// image is set, with loadedFromCache true when it was already loaded.
		/// </summary>
		public static void SetUrlDrawable (this ImageView imageView, string url, IUrlImageViewCallback callback = null)
		{
			Task<Drawable> load;
			lock (loads) {
				wanted.AddOrUpdate (imageView, url);
				if (!loads.TryGetValue (url, out load))
					loads [url] = load = Download (url);
			}

			if (load.IsCompletedSuccessfully) {
				Show (imageView, url, load.Result, true, callback);
				return;
			}

			load.ContinueWith (t => {
				if (!t.IsCompletedSuccessfully) {
					Task<Drawable> current;
					lock (loads) {
						if (loads.TryGetValue (url, out current) && current == t)
							loads.Remove (url);
					}
					return;
				}
				imageView.Post (() => Show (imageView, url, t.Result, false, callback));
			});
		}

		static async Task<Drawable> Download (string url)
		{
			byte[] bytes = await client.GetByteArrayAsync (url).ConfigureAwait (false);
			Drawable drawable = Drawable.CreateFromStream (new MemoryStream (bytes), url);
			if (drawable == null)
				throw new InvalidDataException ("Not an image: " + url);
			return drawable;
		}

		static void Show (ImageView imageView, string url, Drawable drawable, bool loadedFromCache, IUrlImageViewCallback callback)
		{
			string last;
			if (!wanted.TryGetValue (imageView, out last) || last != url)
				return;
			imageView.SetImageDrawable (drawable);
			if (callback != null)
				callback.OnLoaded (imageView, drawable, url, loadedFromCache);
		}
	}
}
