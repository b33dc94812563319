/*
 * Looks up an enum member by name, ignoring case; no match returns default(T), and a non-enum T
 * throws.
 */
using System;
using System.ComponentModel;

namespace System
{
  public static class EnumExtensions
  {
    public static T GetEnumByValue<T>(this string val)
    {
      if (!typeof(T).IsEnum)
      {
        throw new InvalidEnumArgumentException("The specified type is not an enum");
      }
      foreach (T en in Enum.GetValues(typeof(T)))
      {
        if (String.Compare(en.ToString(), val, true) == 0) { return en; }
      }
      return default(T);
    }
  }
}
