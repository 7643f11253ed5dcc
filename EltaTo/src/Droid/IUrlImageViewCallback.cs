/*
 * Callback contract reporting the ImageView, drawable, URL and cache flag.
 */
using Android.Graphics.Drawables;
using Android.Widget;

namespace EltaTo.Droid
{
	public interface IUrlImageViewCallback
	{
		void OnLoaded(ImageView imageView, Drawable loadedDrawable, string url, bool loadedFromCache);
	}
}
