using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System
{
    /// <summary>
    /// String helpers for null and empty tests, file operations, HTML entity rewriting and
    /// character stripping.
    /// </summary>
    public static class StringExtensions
    {
        public const string HARD_SPACE_REPLACEMENT = "&#160;";

        public static string RemoveHtmlOrphansAndWidows(this string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Matches a single letter or digit with whitespace on both sides. The evaluator
                // binds it to the next word with a non-breaking space, so it is not left alone at
                // the end of a line.
                string wordPattern = @"(?<=\s)([aiouwzAIOUWZ0123456789])\s+";
                Regex tagRegex = new Regex(wordPattern);
                // The whitespace before is looked behind, not used up, so in "a i b" both the "a"
                // and the "i" are joined.
                text = tagRegex.Replace(text, new MatchEvaluator(orphansCharsMatchEvaluator));//change the string.
            }
            return text;
        }

        static string orphansCharsMatchEvaluator(Match m)
        {
            // The whitespace after becomes the hard space, e.g. " w " becomes " w&#160;".
            return m.ToString().Trim() + HARD_SPACE_REPLACEMENT;   
        }//eof - orphansEvaluator

        /// <summary>
        /// Return String.Empty if text is null, otherwise return text
        /// </summary>
        public static string Value(this string text)
        {
            if (text.IsNull())
            {
                return string.Empty;
            }
            return text;
        }//func

        /// <summary>
        /// Check string is String.Empty
        /// </summary>
        public static bool IsEmpty(this string text)
        {
            // Null is not empty here; use IsNullOrEmpty for both.
            return text == string.Empty;
        }//func

        /// <summary>
        /// Check string is String.Empty or is null
        /// </summary>
        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }//func

        /// <summary>
        /// Check string is not String.Empty and is not null
        /// </summary>
        public static bool IsNotNullOrEmpty(this string text)
        {
            return !string.IsNullOrEmpty(text);
        }//func

        /// <summary>
        /// Convert a string to bool, false when the text is not a boolean
        /// </summary>
        public static bool ToBool(this string text)
        {
            bool result;
            bool.TryParse(text, out result);
            return result;
        }//func

        /// <summary>
        /// Convert a string to Guid type
        /// </summary>
        public static Guid ToGuid(this string text)
        {
            try
            {
                // Any string that does not parse, null included, yields Guid.Empty rather than
                // throwing.
                return new Guid(text);
            }
            catch { }
            return Guid.Empty;
        }//func

        /// <summary>
        /// Generate new unique identifier and return result in uppercase without {}
        /// </summary>
        public static string GenerateId(this string text)
        {
            // The input text is ignored; each call returns a new GUID in 8-4-4-4-12 uppercase
            // form.
            return Guid.NewGuid().ToString().Replace("{", string.Empty).Replace("}", string.Empty)
                .ToUpper().Trim();
        }//func

        public static string FileGetName(this string text)
        {
            return Path.GetFileName(text);
        }//func

        public static bool FileExists(this string text)
        {
            return text.IsNotNullOrEmpty() && File.Exists(text);
        }//func

        public static bool DirectoryExists(this string text)
        {
            return text.IsNotNullOrEmpty() && Directory.Exists(text);
        }//func

        /// <summary>
        /// Returns true when the path is missing or empty, so true means the file is absent
        /// afterwards, not that anything was deleted.
        /// </summary>
        public static bool FileDelete(this string text)
        {
            if (text.FileExists())
            {
                try
                {
                    File.Delete(text);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }//func

        public static bool DirectoryDelete(this string text)
        {
            if (text.DirectoryExists())
            {
                try
                {
                    // Directory.Delete without recursion fails on a non-empty directory, and this
                    // path then returns false.
                    Directory.Delete(text);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }//func

        /// <summary>
        /// With equals the text must match one entry in full; without it the text only has to
        /// contain an entry. Null or empty text always gives false.
        /// </summary>
        public static bool ContainsInTable(this string text, bool ignoreCase, bool equals, params string[] strings)
        {
            if (!string.IsNullOrEmpty(text) && strings != null)
            {
                foreach (string value in strings)
                {
                    if (ignoreCase)
                    {
                        if (equals)
                        {
                            if (value.ToLower() == text.ToLower())
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (text.ToLower().Contains(value.ToLower()))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (equals)
                        {
                            if (value == text)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (text.Contains(value))
                            {
                                return true;
                            }
                        }
                    }
                }
            }  
            return false;
        }//eom

        public static bool HasPolishChars(this string source)
        {
            // Only lowercase letters are listed, but ignoreCase makes uppercase Polish letters
            // count as well.
            return source.ContainsInTable(true, false, "ą", "ę", "ź", "ć", "ż", "ń", "ł", "ó", "ś");
        }//func

        public static string RemovePolishChars(this string source)
        {
            // Null input gives an empty string, not null.
            string result = "";
            if (source != null)
            {
                // The pre-check skips the character-by-character rebuild for text with no Polish
                // letters.
                if (source.HasPolishChars())
                {
                    char sign;
                    for (int i = 0; i < source.Length; i++)
                    {
                        sign = source[i];
                        switch (sign)
                        {
                            case 'ą': result += 'a'; continue;//ą
                            case 'ę': result += 'e'; continue;//ę
                            case 'ć': result += 'c'; continue;//ć
                            case 'ń': result += 'n'; continue;//ń
                            case 'ł': result += 'l'; continue;//ł
                            case 'ó': result += 'o'; continue;//ó
                            case 'Ą': result += 'A'; continue;//Ą
                            case 'Ę': result += 'E'; continue;//Ę
                            case 'Ć': result += 'C'; continue;//Ć
                            case 'Ń': result += 'N'; continue;//Ń
                            case 'Ł': result += 'L'; continue;//Ł
                            case 'Ó': result += 'O'; continue;//Ó
                            case 'ź': result += 'z'; continue;//ź
                            case 'ż': result += 'z'; continue;//ż
                            case 'ś': result += 's'; continue;//ś
                            case 'Ź': result += 'Z'; continue;//Ź
                            case 'Ż': result += 'Z'; continue;//Ż
                            case 'Ś': result += 'S'; continue;//Ś
                            default:
                                result += sign;
                                continue;
                        }//sw
                    }//for
                }
                else
                {
                    result = source;
                }
            }
            return result;
        }//func

        public static string ReplaceHtmlCharacter(this string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                #region two chars
                // Named entities are rewritten as numeric references, which XElement.Parse
                // accepts. Named ones other than the five XML entities would make parsing fail.
                s = s.Replace("&quot;", "&#34;")
                    .Replace("&amp;", "&#38;")
                    .Replace("&apos;", "&#39;")
                    .Replace("&lt;", "&#60;")
                    .Replace("&gt;", "&#62;")
                    .Replace("&nbsp;", HARD_SPACE_REPLACEMENT)
                    .Replace("&iexcl;", "&#161;")
                    .Replace("&cent;", "&#162;")
                    .Replace("&pound;", "&#163;")
                    .Replace("&curren;", "&#164;")
                    .Replace("&yen;", "&#165;")
                    .Replace("&brvbar;", "&#166;")
                    .Replace("&sect;", "&#167;")
                    .Replace("&copy;", "&#169;")
                    .Replace("&laquo;", "&#171;")
                    .Replace("&reg;", "&#174;")
                    .Replace("&deg;", "&#176;")
                    .Replace("&raquo;", "&#187;")
                    .Replace("&ldquo;", "&#8220;")
                    .Replace("&rdquo;", "&#8221;")
                    .Replace("&bdquo;", "&#8222;")
                    .Replace("&hellip;", "&#8230;")
                    .Replace("&Prime;", "&#8243;")
                    .Replace("&lsaquo;", "&#8249;")
                    .Replace("&rsaquo;", "&#8250;")
                    .Replace("&trade;", "&#8482;")
                    .Trim();
                #endregion
            }//if
            return s;
        }//func

        public static string ReplaceHtmlCharacterExtended(this string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // The base replacements run first, then the dash entities are added.
                s = s.ReplaceHtmlCharacter();
                #region four chars
                s = s.Replace("&ndash;", "&#8211;")
                    .Replace("&mdash;", "&#8212;")
                    .Trim();
                #endregion
            }//if
            return s;
        }//func

        /// <summary>
        /// Convert string to byte[] array in Encoding.UTF8
        /// </summary>
        public static byte[] ToByteArray(this string text)
        {
            if (text != null)
            {
                return Encoding.UTF8.GetBytes(text);
            }
            return null;
        }//func

        /// <summary>
        /// Convert Base64 string to byte[] array
        /// </summary>
        public static byte[] Base64ToByteArray(this string text)
        {
            if (text != null)
            {
                return Convert.FromBase64String(text);
            }
            return null;
        }//func

        /// <summary>
        /// Convert string to byte[] array in given Encoding
        /// </summary>
        public static byte[] ToByteArray(this string text, Encoding e)
        {
            if (text != null)
            {
                return e.GetBytes(text);
            }
            return null;
        }//func

        public static string Remove(this string text, params string[] s)
        {
            if (!string.IsNullOrEmpty(text) && s.Length > 0)
            {
                foreach (string str in s)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        text = text.Replace(str, string.Empty);
                    }
                }
            }
            return text;
        }//func

        /// <summary>
        /// Removes each string as given, then in uppercase, then in lowercase. Other mixed-case
        /// forms, such as "Foo" for "fOO", remain.
        /// </summary>
        public static string RemoveEx(this string text, params string[] s)
        {
            //Remove capitals
            System.Collections.Generic.List<string> upper = new System.Collections.Generic.List<string>();
            foreach (string item in s)
            {
                upper.Add(item.ToUpper());
            }

            System.Collections.Generic.List<string> lower = new System.Collections.Generic.List<string>();
            foreach (string item in s)
            {
                lower.Add(item.ToLower());
            }

            // A null parameter array throws in the loops above before Remove is reached.
            return text.Remove(s).Remove(upper.ToArray()).Remove(lower.ToArray());
        }//func
    }//eoc
}//eons
