/*
 * Static checks for user input. ValidationNumeric tests numeric strings and numeric ranges,
 * returning a formatted error text for out-of-range values. ValidationString tests strings against
 * fixed regular expressions and length limits. Every check returns false for null or empty input
 * before any parsing or pattern is tried.
 */
using PeldeRel.Enums;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PeldeRel.Helpers
{
    public static class ValidationNumeric
    {
        /// <summary>
        /// 数値判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumeric(string s)
        {

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            decimal num;
            // decimal.TryParse uses the current culture and NumberStyles.Number, so leading or
            // trailing spaces, a sign, group separators and a decimal point are accepted. For
            // example, " -1,234.5 " counts as numeric, while an exponent such as "1e5" does not.
            if (!decimal.TryParse(s, out num))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 数値判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumeric(int num)
        {

            // The string form of any int, short, byte or decimal parses back as decimal, so this
            // overload and the following ones return true for every value.
            return IsNumeric(num.ToString());
        }

        /// <summary>
        /// 数値判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumeric(short num)
        {
            return IsNumeric(num.ToString());
        }

        /// <summary>
        /// 数値判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumeric(byte num)
        {
            return IsNumeric(num.ToString());
        }

        /// <summary>
        /// 数値判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumeric(decimal num)
        {
            return IsNumeric(num.ToString());
        }


        /// <summary>
        /// 値の長さを評価します
        /// </summary>
        /// <param name="val"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static string ChkLength(string name, int val, int min = 0, int max = 0)
        {
            // A bound of 0 or less disables that check, and min is tested first. A failure returns
            // the E0068 or E0040 text with the single argument name + "は" + bound, so name "X" and
            // min 5 pass "Xは5". Within range the result is null, so check for null to detect
            // success.
            if (min > 0 && val < min)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0068, new[] { name + "は" + min });
            }

            if (max > 0 && val > max)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0040, new[] { name + "は" + max });
            }

            return null;
        }
    }

    public static class ValidationString
    {

        private static string PATTERN_1 = @"^[0-9a-zA-Z]+$";                // 数値アルファベット
        /// <summary>
        /// Allows printable ASCII from space to tilde plus the half-width katakana range ｦ to ﾟ.
        /// </summary>
        private static string PATTERN_2 = @"^[ -~ｦ-ﾟ]+$";                 // 半角英数記号カナ
        private static string PTN_POST_CODE = @"^[0-9]{3}-[0-9]{4}$";       // 郵便番号
        /// <summary>
        /// The hyphenated form is 0 followed by one to four digits, then one to four digits, then
        /// four digits, for example "03-1234-5678".
        /// </summary>
        private static string PTN_TEL_NO1 = @"^0\d{1,4}-\d{1,4}-\d{4}$";    // 電話番号
        /// <summary>
        /// Without hyphens the value must be 0 followed by nine or ten digits, so ten or eleven
        /// digits in all, for example "0312345678".
        /// </summary>
        private static string PTN_TEL_NO2 = @"^0\d{9,10}$";                 // 電話番号
        /// <summary>
        /// Unlike the anchored patterns above, the mobile, URL and mail patterns have no ^ or $, so
        /// a match anywhere inside s is enough.
        /// </summary>
        private static string PTN_MOBILE_NO = @"\d{3}-\d{4}-\d{4}";          // OR 携帯電話番号
        private static string PTN_URL2 = @"https?://[\w!\?/\+\-_~=;\.,\*&@#\$%\(\)'\[\]]+";   // URL http/httpsのみ
        private static string PTN_MAIL = @"[\w\-\._]+@[\w\-\._]+\.[A-Za-z]+";           // メール
        /// <summary>
        /// Requires at least one lowercase letter, one uppercase letter and one digit, with eight
        /// or more characters in total of any kind except line breaks.
        /// </summary>
        private static string PTN_PASS = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).{8,}$";      // パスワード 半角英数字及び記号

        /// <summary>
        /// 文字列が半角英字数字かどうか判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsAlphaNumChar(string s)
        {

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            return Regex.IsMatch(s, PATTERN_1);
        }

        /// <summary>
        /// 半角英数記号カナかどうか判定を行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsHalfWidthChar(string s)
        {

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            return Regex.IsMatch(s, PATTERN_2);
        }

        /// <summary>
        /// 郵便番号チェックを行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsPostCode(string s)
        {

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            if (s.Length == 7 && !s.Contains("-"))
            {
                // A seven-character value without a hyphen gets one after its third character, so
                // "1234567" is checked as "123-4567"; only the local copy changes.
                s = s.Substring(0, 3) + "-" + s.Substring(3);
            }

            return Regex.IsMatch(s, PTN_POST_CODE);
        }



        /// <summary>
        /// 電話番号チェックを行います
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsPhoneNumber(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            //ハイフンあり
            if (Regex.IsMatch(s, PTN_TEL_NO1))
            {
                return true;

            }
            else //ハイフンなし
            {
                return ValidationNumeric.IsNumeric(s) && Regex.IsMatch(s, PTN_TEL_NO2);
            }



        }

        /// <summary>
        /// 携帯電話番号
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsMobilePhoneNumber(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            return Regex.IsMatch(s, PTN_MOBILE_NO);

        }

        public static bool IsURL(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            return Regex.IsMatch(s, PTN_URL2);

        }

        public static bool IsMail(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            return Regex.IsMatch(s, PTN_MAIL);

        }

        public static bool IsPassword(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            return Regex.IsMatch(s, PTN_PASS);

        }




        /// <summary>
        /// 値が最大値以下最小値以上かを評価します
        /// </summary>
        /// <param name="val"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool ChkLength(string val, int min = 0, int max = 0)
        {
            if (string.IsNullOrEmpty(val))
            {
                return false;
            }
            // An empty string fails even when min is 0, because the emptiness test comes first;
            // the limits are compared against Length, which counts UTF-16 chars.
            if (min > 0 && val.Length < min)
            {
                return false;
            }

            if (max > 0 && val.Length > max)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 文字列がNullだったら""文字を返します。それ以外は渡された文字列を返します
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string NullToEmpty(string s)
        {
            return s ?? string.Empty;
        }

    }
}
