using System;
using EltaTo.Droid;

namespace EltaTo.Core.Helpers
{
	/// <summary>
	/// DateHelper.GetDateString as an extension, for calls written as date.GetDateString ().
	/// </summary>
	public static class DateTimeExtensions
	{
		public static string GetDateString (this DateTime dt)
		{
			return DateHelper.GetDateString (dt);
		}
	}
}
