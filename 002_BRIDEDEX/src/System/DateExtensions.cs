using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace System
{
  /// <summary>
  /// Date extensions.
  /// </summary>
  public static class DateTimeExtensions
  {
    #region Methods
    /// <summary>
    /// Determines whether the specified date is empty.
    /// </summary>
    /// <param name="date">The date.</param>
    public static bool IsEmpty(this DateTime date)
    {
      return date == DateTime.MinValue;
    }

    public static bool IsNotEmpty(this DateTime date)
    {
      return date != DateTime.MinValue;
    }

    /// <summary>
    /// MinValue and null both mean "no bound"; with no bound on either side the result is false.
    /// </summary>
    public static bool IsBetween(this DateTime now, DateTime? from, DateTime? to)
    {
      if (from != null && from != DateTime.MinValue && to != null && to != DateTime.MinValue)
      {
        // Both bounds are inclusive, e.g. now equal to "to" counts as inside.
        return to >= now && from <= now;
      }
      if (from != null && from != DateTime.MinValue)
      {
        return from <= now;
      }
      if (to != null && to != DateTime.MinValue)
      {
        return to >= now;
      }
      return false;
    }

    /// <summary>
    /// Like IsBetween, but a range with no usable bounds counts as true instead of false.
    /// </summary>
    public static bool IsBetween2(this DateTime now, DateTime? from, DateTime? to)
    {
      //w przypadku gdy obie daty nie istnieją - nie wykonaj
      if(from==null && to==null)
      {
        return true;
      }
      //w przypadku gdy istnieje data do oraz data od jest równa minimalnej dacie
      //lub data do jest rowna albo minimalnej dacie albo maksymalnej
      if (from != null && from == DateTime.MinValue && to != null &&
          (to == DateTime.MinValue || to == DateTime.MaxValue))
      {
        // MinValue paired with MinValue or MaxValue is the range a header gets from missing
        // headline dates, so it always matches.
        return true;
      }
      // With from at MinValue, only the upper bound is checked.
      if (from != null && from == DateTime.MinValue && to != null && to != DateTime.MinValue)
      {
        return to >= now;
      }
      return IsBetween(now, from, to);
    }
    
    /// <summary>
    /// Converts date to short date string [yyyy-MM-dd].
    /// </summary>
    /// <param name="date">The date.</param>
    /// <returns>System.String.</returns>
    public static string ToShortDateStringPL(this DateTime date)
    {
      // Month and day are zero-padded by hand, so the output does not depend on the current
      // culture, e.g. 2013-03-07.
      return String.Format("{0}-{1}-{2}", date.Year, date.Month.ToString().PadLeft(2,'0'), date.Day.ToString().PadLeft(2,'0'));
    }

    /// <summary>
    /// Converts date to short date time string [yyyy-MM-dd HH:mm].
    /// </summary>
    /// <param name="date">The date.</param>
    /// <returns>System.String.</returns>
    public static string ToShortDateTimeStringPL(this DateTime date)
    {
      return String.Format("{0} {1}:{2}", date.ToShortDateStringPL(), date.Hour.ToString().PadLeft(2,'0'), date.Minute.ToString().PadLeft(2, '0'));
    }

    public static string ToShortDateTimeStringPLOrEmpty(this DateTime date)
    {
      // MinValue and MaxValue mark missing dates and give an empty string.
      if(date!=DateTime.MinValue && date!=DateTime.MaxValue)
        return String.Format("{0} {1}:{2}", date.ToShortDateStringPL(), date.Hour.ToString().PadLeft(2, '0'), date.Minute.ToString().PadLeft(2, '0'));
      return "";
    }

    public static string ToShortDateStringPLOrEmpty(this DateTime date)
    {
        if (date != DateTime.MinValue && date != DateTime.MaxValue)
            return String.Format("{0}-{1}-{2}", date.Year, date.Month.ToString().PadLeft(2, '0'), date.Day.ToString().PadLeft(2, '0'));
        return "";
    }

    /// <summary>
    /// Gets a date name in format 'dnia dd MMMM rrrr r.'.
    /// </summary>
    /// <param name="date">The date.</param>
    /// <returns>System.String.</returns>
    public static string GetDateName(this DateTime date)
    {
      // The date is formatted and parsed back; the parse goes through ToDateTime.
      return GetDateName(date.ToShortDateStringPL().ToDateTime(), "dnia");
    }

    /// <summary>
    /// Gets a date name in format '<paramref name="datePrefix"/> dd MMMM rrrr r.'.
    /// </summary>
    /// <param name="date">The date.</param>
    /// <param name="datePrefix">The date prefix.</param>
    /// <returns>System.String.</returns>
    public static string GetDateName(this DateTime date, string datePrefix)
    {
      // The thread culture is switched only to read Polish genitive month names and restored
      // afterward.
      CultureInfo previous = Thread.CurrentThread.CurrentCulture;
      // New culture object
      CultureInfo plCulture = new CultureInfo("pl-Pl");

      // Is it different? If so, set the culture to the new culture
      if (plCulture.Name != previous.Name)
      {
        // An exception between the switch and the restore would leave the thread in pl-PL.
        Thread.CurrentThread.CurrentCulture = plCulture;
      }

      string month = DateTimeFormatInfo.CurrentInfo.MonthGenitiveNames[date.Month - 1];
      // Is it different? If so, set the culture to the interim culture
      if (plCulture.Name != previous.Name)
      {
        Thread.CurrentThread.CurrentCulture = previous;
      }
      // Example: 5 March 2013 with prefix "dnia" gives "dnia 5 marca 2013 r."; the day is not
      // padded.
      return String.Format("{3} {0} {1} {2} r.",date.Day, month,date.Year, datePrefix);
    }

      /// <summary>
      /// Gets a date name in format 'dd MMMM rrrr'.
      /// </summary>
      /// <param name="date">The date.</param>
      /// <returns>System.String.</returns>
      public static string GetDateNameCurrentCulture(this DateTime date)
      {
          // Uses the current culture's genitive names, not forced Polish.
          string month = DateTimeFormatInfo.CurrentInfo.MonthGenitiveNames[date.Month - 1];
          return String.Format("{0} {1} {2}", date.Day, month, date.Year);
      }

    /// <summary>
    /// Gets a date time name in format 'dnia dd MMMM rrrr r. g.HH:mm'.
    /// </summary>
    /// <param name="date">The date.</param>
    /// <param name="datePrefix">The date prefix.</param>
    /// <returns>System.String.</returns>
    public static string GetDateTimeName(this DateTime date, string datePrefix)
    {
      CultureInfo previous = Thread.CurrentThread.CurrentCulture;
      // New culture object
      CultureInfo plCulture = new CultureInfo("pl-Pl");

      // Is it different? If so, set the culture to the new culture
      if (plCulture.Name != previous.Name)
      {
        Thread.CurrentThread.CurrentCulture = plCulture;
      }

      string month = DateTimeFormatInfo.CurrentInfo.MonthGenitiveNames[date.Month - 1];
      // Is it different? If so, set the culture to the interim culture
      if (plCulture.Name != previous.Name)
      {
        Thread.CurrentThread.CurrentCulture = previous;
      }
      // Hour and minute are zero-padded, e.g. 9:05 gives "g.09:05".
      return String.Format("{3} {0} {1} {2} r. g.{4}:{5}", date.Day, month, date.Year, datePrefix, date.Hour.ToString().PadLeft(2,'0')
        , date.Minute.ToString().PadLeft(2,'0'));
    }

    /// <summary>
    /// Checks whether the quarter lies between the quarters of the dates.
    /// </summary>
    /// <param name="dFrom">The date from.</param>
    /// <param name="dTo">The date to.</param>
    /// <param name="quarter">The quarter.</param>
    /// <returns><c>true</c> if the quarter lies between the quarters of the dates, otherwise <c>false</c>.</returns>
    public static bool DatesInQuarter(DateTime dFrom, DateTime dTo, int quarter)
    {
      // Only the quarter number is compared; the years of the dates are ignored.
      int q1 = QuarterOfDate(dFrom);
      int q2 = QuarterOfDate(dTo);
      // Inclusive on both ends; if dFrom's quarter is later than dTo's, nothing matches.
      return !(quarter < q1 || quarter > q2);
    }

    /// <summary>
    /// Calculates the quarter for specified date.
    /// </summary>
    /// <param name="dDate">The date.</param>
    /// <returns><c>1</c>, <c>2</c>, <c>3</c> or <c>4</c>.</returns>
    public static int QuarterOfDate(DateTime dDate)
    {
      int year = dDate.Year;
      // Quarter ends are midnight of their last day, so the day of the date is compared, and a
      // time later on 31 March still falls in Q1.
      for (int i = 1; i <= 4; i++)
      {
        if (dDate.Date.IsBetween(GetStartOfQuarter(i, year), GetEndOfQuarter(i, year)))
        {
          return i;
        }
      }
      // 0 means no quarter matched.
      return 0;
    }
    /// <summary>
    /// Gets the start of the quarter.
    /// </summary>
    /// <param name="quarter">The quarter.</param>
    /// <param name="year">The year.</param>
    public static DateTime GetStartOfQuarter(int quarter, int year)
    {
      switch (quarter)
      {
        case 1:
          return new DateTime(year, 1, 1);
        case 2:
          return new DateTime(year, 4, 1);
        case 3:
          return new DateTime(year, 7, 1);
        case 4:
          return new DateTime(year, 10, 1);
        default:
          // Out-of-range quarters return MinValue, which IsBetween treats as no bound.
          return DateTime.MinValue;
      }
    }
    /// <summary>
    /// Gets the end of the quarter.
    /// </summary>
    /// <param name="quarter">The quarter.</param>
    /// <param name="year">The year.</param>
    public static DateTime GetEndOfQuarter(int quarter, int year)
    {
      switch (quarter)
      {
        case 1:
          return new DateTime(year, 3, 31);
        case 2:
          return new DateTime(year, 6, 30);
        case 3:
          return new DateTime(year, 9, 30);
        case 4:
          return new DateTime(year, 12, 31);
        default:
          return DateTime.MinValue;
      }
    }

    /// <summary>
    /// Checks whether the month lies between the months of the dates.
    /// </summary>
    /// <param name="dFrom">The date from.</param>
    /// <param name="dTo">The date to.</param>
    /// <param name="month">The month.</param>
    /// <returns>
    ///   <c>true</c> if the month lies between the months of the dates; otherwise, <c>false</c>.
    /// </returns>
    public static bool DatesInMonth(DateTime dFrom, DateTime dTo, int month)
    {
      // Years are ignored, so a range from November to February matches no month.
      int m1 = dFrom.Month;
      int m2 = dTo.Month;
      return !(month < m1 || month > m2);
    }

    /// <summary>
    /// Gets the start of the month.
    /// </summary>
    /// <param name="month">The month.</param>
    /// <param name="year">The year.</param>
    public static DateTime GetStartOfMonth(int month, int year)
    {
      if (month >= 1 && month <= 12)
      {
        return new DateTime(year, month, 1);
      }
      // Out-of-range months return MinValue instead of throwing.
      return DateTime.MinValue;
    }


    /// <summary>
    /// Gets the end of the month.
    /// </summary>
    /// <param name="month">The month.</param>
    /// <param name="year">The year.</param>
    public static DateTime GetEndOfMonth(int month, int year)
    {
      switch (month)
      {
        case 1:
        case 3:
        case 5:
        case 7:
        case 8:
        case 10:
        case 12:
          return new DateTime(year, month, 31);
        case 4:
        case 6:
        case 9:
        case 11:
          return new DateTime(year, month, 30);
        case 2:
          {
            // Gregorian rule, e.g. 2000 leap, 1900 not, 2024 leap.
            if (IsLeapYear(year))
            {
              return new DateTime(year, 2, 29);
            }
            else
            {
              return new DateTime(year, 2, 28);
            }
          }
      }
      // Months outside 1..12 return MinValue.
      return DateTime.MinValue;
    }

    /// <summary>
    /// Checks whether year is a leap year.
    /// </summary>
    /// <param name="year">The year.</param>
    /// <returns><c>true</c> if year is a leap year, otherwise <c>false</c>.</returns>
    public static bool IsLeapYear(int year)
    {
      return ((year % 4 == 0) && (year % 100 != 0)) || (year % 400 == 0);
    }

    /// <summary>
    /// Gets the quarters of the dates.
    /// </summary>
    /// <param name="dF">The d F.</param>
    /// <param name="dT">The d T.</param>
    public static string QuartersOfDates(DateTime dF, DateTime dT)
    {
      // A date in no quarter gives 0, whose Roman form depends on ArabicToRoman.
      string q1 = QuarterOfDate(dF).ArabicToRoman();
      string q2 = QuarterOfDate(dT).ArabicToRoman();
      // Equal quarters collapse to one, e.g. "II"; otherwise "I - III".
      return (q1 == q2) ? q1 : String.Format("{0} - {1}", q1, q2);
    }


    /// <summary>
    /// Months the of dates.
    /// </summary>
    /// <param name="dF">The d F.</param>
    /// <param name="dT">The d T.</param>
    public static string MonthsOfDates(DateTime dF, DateTime dT)
    {
      string q1 = dF.Month.ArabicToRoman();
      string q2 = dT.Month.ArabicToRoman();
      return (q1 == q2) ? q1 : String.Format("{0} - {1}", q1, q2);
    }


    /// <summary>
    /// Gets the polish month genitive name.
    /// </summary>
    /// <param name="month">The month.</param>
    public static string GetPolishMonthGenitiveName(int month)
    {
      if (month >= 1 && month <= 12)
      {
        Month m = (Month)month;
        // Casting assumes Month's values 1..12 map to January..December.
        return m.GetGenetiveName().ToLower();
      }
      return "";
    }


    /// <summary>
    /// SQL server supports only dates none previous 1753 January 1
    /// </summary>
    public static DateTime SQLServerDateTime(DateTime date)
    {
      DateTime minDate = new DateTime(1753, 1, 1);
      // Dates before 1 January 1753 are clamped up to it.
      if (date >= minDate)
      {
        return date;
      }
      return minDate;
    }

    /// <summary>
    /// Months the of dates.
    /// </summary>
    /// <param name="dFrom">The d from.</param>
    /// <param name="dTo">The d to.</param>
    public static string PolishMonthsOfDates(DateTime dFrom, DateTime dTo)
    {
      if (dFrom.Month != dTo.Month)
      {
        // Uses the Description attribute of Month, falling back to the member name.
        return String.Format("{0} - {1}", ((Month)dFrom.Month).GetDescription().ToLower(), ((Month)dTo.Month).GetDescription().ToLower());
      }
      else
      {
        return ((Month)dFrom.Month).GetDescription().ToLower();
      }
    }

    /// <summary>
    /// Gets polish day capital name of month .
    /// </summary>
    /// <param name="month">The month.</param>
    /// <returns>String: december, january and so on</returns>
    public static string PolishMonthNameUpperFirst(int month)
    {
      switch (month)
      {
        case 1: return "Styczeń";
        case 2: return "Luty";
        case 3: return "Marzec";
        case 4: return "Kwiecień";
        case 5: return "Maj";
        case 6: return "Czerwiec";
        case 7: return "Lipiec";
        case 8: return "Sierpień";
        case 9: return "Wrzesień";
        case 10: return "Październik";
        case 11: return "Listopad";
        case 12: return "Grudzień";
      }
      return "";

    }

    /// <summary>
    /// Gets description related to enumerator item.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>String</returns>
    public static string GetDescription(this Enum value)
    {
      // Any reflection failure, such as a value that is not a named member, gives an empty string.
      try
      {
          FieldInfo fi = value.GetType().GetField(value.ToString());

          var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

          // Without a Description attribute the member name is returned.
          return (attributes.Length > 0) ? attributes[0].Description : value.ToString();
      }
      catch
      {
          return string.Empty;
      }

    }
    /// <summary>
    /// Gets category related to enumerator item.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>String</returns>
    public static string GetCategory(this Enum value)
    {
      try
      {
        FieldInfo fi = value.GetType().GetField(value.ToString());

        var attributes = (CategoryAttribute[])fi.GetCustomAttributes(typeof(CategoryAttribute), false);

        // Without a Category attribute the member name is returned.
        return (attributes.Length > 0) ? attributes[0].Category : value.ToString();
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Converts a string to a date in the current culture; DateTime.MinValue when it is empty or no date.
    /// </summary>
    /// <param name="text">The text.</param>
    public static DateTime ToDateTime(this string text)
    {
      DateTime result;
      DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind, out result);
      return result;
    }

    /// <summary>
    /// Converts a date to a string that <see cref="ToDateTime"/> reads back to the same value.
    /// </summary>
    /// <param name="date">The date.</param>
    public static string DateTimeToString(this DateTime date)
    {
      return date.ToString("o", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Converts a date to a string that <see cref="ToDateTime"/> reads back; null gives an empty string.
    /// </summary>
    /// <param name="date">The date.</param>
    public static string DateTimeToString(this DateTime? date)
    {
      return date.HasValue ? date.Value.DateTimeToString() : string.Empty;
    }
    #endregion //eof DateTime extenstions
        
  }
  /// <summary>
  /// Month extension.
  /// </summary>
  public static class MonthExtensions
  {
    /// <summary>
    /// Gets month in its genitive form
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>String</returns>
    public static string GetGenetiveName(this Month value)
    {
      try
      {
        FieldInfo fi = value.GetType().GetField(value.ToString());

        var attributes = (GenetiveNameAttribute[])fi.GetCustomAttributes(typeof(GenetiveNameAttribute), false);

        // Unlike GetDescription, a missing attribute gives an empty string, not the member name.
        return (attributes.Length > 0) ? attributes[0].Name : string.Empty;
      }
      catch
      {
        return string.Empty;
      }

    }
  }
  /// <summary>
  /// Genetive form of month name attribute
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class GenetiveNameAttribute : Attribute
  {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GenetiveNameAttribute"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    public GenetiveNameAttribute(string name)
    {
      Name = name;
    }
  }
}
