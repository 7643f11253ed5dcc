/*
 * Makes a copy of a bitmap clipped to a rounded rectangle. A white rounded shape is drawn on a
 * transparent canvas of the same size, then the bitmap is drawn over it in SrcIn mode, which keeps
 * only the pixels that fall inside that shape.
 */
using Android.App;
using Android.Graphics;

namespace EltaTo.Droid
{
	public class ImageHelper
	{

		public static Bitmap GetRoundedCornerBitmap(Activity activity, Bitmap bitmap, int pixels) {
   
			Bitmap output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888) ;
			Canvas canvas = new Canvas(output);

			Paint paint = new Paint();
   
			Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
			RectF rectF = new RectF(rect) ;
			float roundPx = pixels ;
			roundPx = bitmap.Height + 20 ;

			paint.AntiAlias = true ;

			canvas.DrawARGB(0, 0, 0, 0) ;
			paint.Color = activity.Resources.GetColor(Resource.Color.White) ;
			canvas.DrawRoundRect (rectF, roundPx, roundPx, paint);


			paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.SrcIn));
			canvas.DrawBitmap(bitmap, rect, rect, paint);
   
			return output;
		}
	}
}
