/*
 * Formats a date in Spanish. Dates within three days either side of today give only the
 * upper-cased weekday name; any other date adds day/month/year with no zero padding, for example
 * "LUNES 5/3/2024".
 */
using System;
using System.Globalization;

namespace EltaTo.Droid
{
	public class DateHelper
	{
		public static CultureInfo culture = new CultureInfo("es-ES");

		public static string GetDateString(DateTime dt)
		{

				
				if (dt > DateTime.Today.AddDays(-3) && dt < DateTime.Today.AddDays(3))
					return culture.DateTimeFormat.GetDayName(dt.DayOfWeek).ToUpper();

				return culture.DateTimeFormat.GetDayName(dt.DayOfWeek).ToUpper()  + " " + dt.Day+"/"+dt.Month+"/"+dt.Year;

		
		}

	}
}
