/*
 * Extension methods on int and object: they check that numbers rise in steps of one, turn numbers
 * into letter labels and Roman numerals, and convert values to double, int and uint. Each
 * converter that catches exceptions returns 0 instead of throwing. ArabicToRoman and
 * ArabicToRomanHelper call each other recursively, and a negative remainder puts a letter before
 * the rest to form subtractive pairs.
 */
using System.Linq;
using System;
using System.Collections.Generic;


namespace System
{
    public static class IntExtensions
    {
        private const string ABC = "ABCDEFGHIJKLMNOPQRSTUVWYZ";

        /// <summary>
        /// Checks, if every number in a sequence is preceded by previous number +1
        /// </summary>
        public static bool IsConsecutiveNumbers(this IEnumerable<int> numbers)
        {
            // Each item is compared with the first item plus its index, and the result is true
            // only when all match. {3, 4, 5} passes, while {3, 5} expects 4 at index 1 and fails.
            // Null or empty gives false. The sequence is enumerated several times, so it has to
            // yield the same items each time.
            if (numbers != null && numbers.Count() > 0)
            {
                int firstNumber = numbers.First();
                var alldata = numbers.Select((item, index) => new { 
                                                index = index,
                                                value = item,
                                                nextValue = firstNumber + index
                                            });
                int count = alldata.Where(x => x.value == x.nextValue).Count();

                if (numbers.Count() == count)
                {
                    return true;
                }
            }//if
            return false;
        }//func

        public static bool IsConsecutiveNumbers(this int[] numbers)
        {
            if (numbers != null && numbers.Length > 0)
            {
                int firstNumber = numbers[0];
                // Joining the indexed items to first + index on the index keeps only the matching
                // items, so the count equals the length only when every step is one.
                var alldata = 
                    from x in numbers.Select((item, index) => new { 
                        index = index,
                        value = item
                    })
                    join y in numbers.Select((item, index) => new {
                        index = index,
                        value = firstNumber + index
                    })
                    on x.index equals y.index
                    where y.value == x.value
                    select x;

                int count = alldata.Count();

                if (numbers.Length == count)
                {
                    return true;
                }
            }
            return false;
        }//func

        /// <summary>
        /// Convert To Double Type
        /// </summary>
        public static Double ToDouble(this int i)
        {
            try
            {
                return Convert.ToDouble(i);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static string ConvertDecString(this int value, bool toLower)
        {
            string result = string.Empty;
            // Any value of 1 or less, zero and negatives included, gives "A".
            if (value - 1 > 0)
            {
                // Values from 2 up to one less than the table length take a single letter; for
                // example, 3 gives "C".
                if (value < ABC.Length)
                {
                    result = ABC[value - 1].ToString();
                }
                else
                {
                    // Larger values get the table's last letter once per full table length, then
                    // the letter at the remainder. So 26 gives "ZA" and 27 gives "ZB", while 25
                    // and 50 leave rest at -1 and give "Z" and "ZZ".
                    int position = 0;
                    int full = value / ABC.Length;
                    for (int i = 0; i < full; i++)
                    {
                        result += ABC[ABC.Length - 1];
                        position += ABC.Length;
                    }
                    int rest = value - position - 1;
                    if (rest > -1)
                    {
                        result += ABC[rest];
                    }
                }
                if (toLower)
                {
                    result = result.ToLower();
                }
            }
            else
            {
                if (toLower)
                {
                    result = "A".ToLower();
                }
                else
                {
                    result = "A";
                }
            }
            return result;
        }//eoc

        public static string ArabicToRoman(this int number)
        {
            string result = string.Empty;
            if (number == 0)
            {
                return result;
            }
            try
            {
                if (number > 999)
                {
                    result = ArabicToRomanHelper(number - 1000, "M");
                }
                else if (number > 899)
                {
                    result = ArabicToRomanHelper(number - 900, "CM");
                }
                else if (number > 499)
                {
                    result = ArabicToRomanHelper(number - 500, "D");
                }
                else if (number > 399)
                {
                    result = ArabicToRomanHelper(number - 400, "CD");
                }
                else if (number > 99)
                {
                    result = ArabicToRomanHelper(number - 100, "C");
                }
                else if (number > 89)
                {
                    result = ArabicToRomanHelper(number - 90, "XC");
                }
                else if (number > 49)
                {
                    result = ArabicToRomanHelper(number - 50, "L");
                }
                else if (number > 39)
                {
                    result = ArabicToRomanHelper(number - 40, "XL");
                }
                else if (number >= 9)
                {
                    result = ArabicToRomanHelper(number - 10, "X");
                }
                else if (number >= 4)
                {
                    result = ArabicToRomanHelper(number - 5, "V");
                }
                else if (number >= 1)
                {
                    result = ArabicToRomanHelper(number - 1, "I");
                }
                //negative
                else if (number <= -889)
                {
                    // Negative remainders come from the positive branches and render like their
                    // size. In 14, X leaves 4, which goes to V with remainder -1; -1 renders as
                    // "I" placed before the V, so the result is "XIV".
                    result = ArabicToRomanHelper(number + 1000, "M");
                }
                else if (number <= -389)
                {
                    result = ArabicToRomanHelper(number + 500, "D");
                }
                else if (number <= -89)
                {
                    result = ArabicToRomanHelper(number + 100, "C");
                }
                else if (number <= -39)
                {
                    result = ArabicToRomanHelper(number + 50, "L");
                }
                else if (number <= -9)
                {
                    result = ArabicToRomanHelper(number + 10, "X");
                }
                else if (number <= -4)
                {
                    result = ArabicToRomanHelper(number + 5, "V");
                }
                else if (number <= -1)
                {
                    result = ArabicToRomanHelper(number + 1, "I");
                }
            }
            catch { }
            return result.ToUpper();
        }//eoc

        /// <summary>
        /// A negative remainder is rendered before the letter, so 9 becomes "IX" through remainder
        /// -1. Otherwise the letter leads and the remainder follows.
        /// </summary>
        static string ArabicToRomanHelper(int arabicNumber, string letter)
        {
            if (arabicNumber < 0)
            {
                return ArabicToRoman(arabicNumber) + letter;
            }
            return letter + ArabicToRoman(arabicNumber);
        }

        /// <summary>
        /// Convert To UInt32 Type
        /// </summary>
        public static uint ToUint32(this int i, double converter)
        {
            try
            {
                // Convert.ToInt32 rounds the product to the nearest integer with halves going to
                // even, so 3 * 1.5 = 4.5 gives 4. A negative result fails in Convert.ToUInt32 and
                // returns 0, as does an out-of-range product.
                int value = Convert.ToInt32(i * converter);
                return Convert.ToUInt32(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Convert To UInt32 Type
        /// </summary>
        public static uint ToUint(this object o)
        {
            try
            {
                // Null gives 0 from Convert.ToUInt32. A value that cannot be converted or is out
                // of range is caught and also gives 0.
                return Convert.ToUInt32(o);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Convert To Int32 Type
        /// </summary>
        public static int ToInt(this object o)
        {
            try
            {
                // As in ToUint, null, strings that don't parse and out-of-range values all give 0,
                // so callers can't tell them from a real 0.
                return Convert.ToInt32(o);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }//eoc
}//eons
