/*
 * Builds bindable lists and dictionaries that pair each value of an enum type with the string
 * EnumDisplayNameConverter produces for it, optionally preceded by a blank entry whose key differs
 * per method. The methods that read values with Enum.GetValues apply Distinct, so members sharing
 * a numeric value appear once. Every method except the EnumHolder and sorted-list variants casts
 * each value to int, which requires an int-based enum. The dictionary and key-pair variants show a
 * WPF error MessageBox with the exception and inner exception messages and then rethrow, so the
 * caller still receives the exception.
 */
using PeldeRel.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// Enumの値とフィールド名のMappingを行います。
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// 変換タイプから表示名/値のリストに詰めて返却します。<br />
        /// </summary>
        /// <param name="t">変換Type</param>
        /// <returns>表示名/Valueのリスト</returns>
        public static IEnumerable ToCollection(Type t, bool isInsertBlankFirst = false)
        {
            // Delegates with an empty exclusion array, so every value is kept.
            return ToCollection(t, new int[] { }, isInsertBlankFirst);
        }
        /// <summary>
        /// 変換タイプから表示名/値のリストに詰めて返却します。<br />
        /// Excludesに指定している値は除外します。<br />
        /// </summary>
        /// <param name="t">変換Type</param>
        /// <param name="excludes">除外タイプ配列</param>
        /// <returns>表示名/Valueのリスト</returns>
        public static IEnumerable ToCollection(Type t, int[] excludes, bool isInsertBlankFirst = false)
        {
            List<KeyValuePair<string, int?>> result = new List<KeyValuePair<string, int?>>();
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(t);

            // Enum.GetValues throws ArgumentException when t is not an enum type; this method has
            // no handler, so the exception reaches the caller without a message box.
            foreach (var item in Enum.GetValues(t).Cast<object>().Distinct())
            {
                // Exclusions compare by int value, so passing 1 drops whichever member has the
                // value 1.
                if (!excludes.Any(s => (int)item == s))
                {
                    result.Add(new KeyValuePair<string, int?>(converter.ConvertTo(item, typeof(string)).ToString(), (int)item));
                }
            }

            if (isInsertBlankFirst)
            {
                // The blank entry has an empty display string and a null value, which is why the
                // value type is int? rather than int.
                result.Insert(0, new KeyValuePair<string, int?>(string.Empty, null));
            }

            return result;
        }

        /// <summary>
        /// 変換タイプからEnumHolderのIEnumerableに詰めて返却します。
        /// </summary>
        /// <typeparam name="T">Enumタイプ</typeparam>
        /// <returns>EnumHolder&lt;T&gt;のIEnumerable</returns>
        public static IEnumerable<EnumHolder<T>> ToCollection<T>()
        {
            List<EnumHolder<T>> source = new List<EnumHolder<T>>();
            foreach (var val in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
            {
                // T has no constraint, so a non-enum T fails in Enum.GetValues; each holder gets
                // its display string later through its own Key property.
                source.Add(new EnumHolder<T>((T)val));
            }
            return source;
        }

        /// <summary>
        /// Enumクラスから値（Object）と表示の紐付けを行います。
        /// </summary>
        /// <typeparam name="T">該当Enumクラス</typeparam>
        /// <param name="append_empty">先頭から空行を挿入するかどうか</param>
        /// <returns>Enum値の列挙（戻り値はDictionaryです。）</returns>
        /// <exception cref="Exception">TypeはEnumクラス限定です。</exception>
        public static object ToCollection<T>(bool append_empty = false)
        {
            try
            {
                var res = new Dictionary<string, string>();
                var con = new EnumDisplayNameConverter(typeof(T));
                if (append_empty)
                {
                    // The blank entry uses an empty key, which cannot clash with the
                    // numeric-string keys added below.
                    res.Add("", "");
                }
                foreach (var e in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
                {
                    // Keys are the numeric value as a string, so a member with value 3 becomes key
                    // "3".
                    res.Add(((int)e).ToString(), con.ConvertToString(e));
                }
                return res;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }

        /// <summary>
        /// Enumクラスから値（Object）と表示の紐付けを行います。
        /// </summary>
        /// <typeparam name="T">該当Enumクラス</typeparam>
        /// <param name="append_empty">先頭から空行を挿入するかどうか</param>
        /// <returns>Enum値の列挙（戻り値はDictionaryです。）</returns>
        /// <exception cref="Exception">TypeはEnumクラス限定です。</exception>
        public static object ToCollection<T>(List<T> sortedList, bool append_empty = false)
        {
            try
            {
                var res = new Dictionary<string, string>();
                var con = new EnumDisplayNameConverter(typeof(T));
                if (append_empty)
                {
                    res.Add("", "");
                }
                // The caller's list sets the order and is not deduplicated, so listing the same
                // member twice makes Dictionary.Add throw ArgumentException, which is shown and
                // rethrown.
                foreach (var e in sortedList)
                {
                    // GetHashCode of an int-based enum equals its numeric value, so these keys
                    // match the "3"-style keys of the other overloads.
                    res.Add(e.GetHashCode().ToString(), con.ConvertToString(e));
                }
                return res;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }

        /// <summary>
        /// Enumクラスから値（Object）と表示の紐付けを行います。
        /// </summary>
        /// <typeparam name="T">該当Enumクラス</typeparam>
        /// <param name="isBlankFirst">先頭から空行を挿入するかどうか</param>
        /// <returns>Enum値の列挙（戻り値はDictionaryです。）</returns>
        /// <exception cref="Exception">TypeはEnumクラス限定です。</exception>
        public static object ToCollectionForXamComboEditor<T>(bool isBlankFirst = false)
        {
            try
            {
                var res = new Dictionary<string, string>();
                var con = new EnumDisplayNameConverter(typeof(T));
                if (isBlankFirst)
                {
                    // Unlike ToCollection<T>, the blank entry is keyed "0". If T also has a member
                    // with value 0, the loop's Add for it throws ArgumentException, which is shown
                    // and rethrown.
                    res.Add("0", "");
                }
                foreach (var e in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
                {
                    res.Add(((int)e).ToString(), con.ConvertToString(e));
                }
                return res;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }

        public static List<KeyValuePair<int, string>> ToCollectionByKeyPair<T>(bool isBlankFirst = false)
        {
            try
            {
                var res = new List<KeyValuePair<int, string>>();

                var con = new EnumDisplayNameConverter(typeof(T));

                if (isBlankFirst)
                {
                    // The blank entry uses -1 as its key. Because the result is a list, a member
                    // whose value is also -1 adds a second entry instead of throwing.
                    res.Add(new KeyValuePair<int, string>(-1, string.Empty));
                }

                foreach (var e in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
                {
                    res.Add(new KeyValuePair<int, string>((int)e, con.ConvertToString(e)));
                }

                return res;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }
        public static List<KeyValuePair<string, string>> ToCollectionByKeyPairString<T>(bool isBlankFirst = false)
        {
            try
            {
                var res = new List<KeyValuePair<string, string>>();

                var con = new EnumDisplayNameConverter(typeof(T));

                if (isBlankFirst)
                {
                    // Same as ToCollectionByKeyPair but with string keys, and the blank key is
                    // empty text instead of -1.
                    res.Add(new KeyValuePair<string, string>("", string.Empty));
                }

                foreach (var e in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
                {
                    res.Add(new KeyValuePair<string, string>(((int)e).ToString(), con.ConvertToString(e)));
                }

                return res;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }

        /// <summary>
        /// Enumクラスから値（Object）と表示の紐付けを行います。
        /// </summary>
        /// <typeparam name="T">該当Enumクラス</typeparam>
        /// <param name="key">KEYになる値</param>
        /// <param name="value">Valueになる値</param>
        /// <returns>Enum値の列挙（戻り値はDictionaryです。）</returns>
        /// <exception cref="Exception">TypeはEnumクラス限定です。</exception>        
        public static object ToCollection<T>(string key, string value)
        {
            try
            {
                var res = new Dictionary<string, string>();
                var con = new EnumDisplayNameConverter(typeof(T));
                // The caller supplies the first entry, and a null or empty key or value becomes an
                // empty string. A key equal to a member's numeric string, such as "1", makes the
                // later Add throw ArgumentException.
                res.Add(string.IsNullOrEmpty(key) ? "" : key, string.IsNullOrEmpty(value) ? "" : value);
                foreach (var e in Enum.GetValues(typeof(T)).Cast<object>().Distinct())
                {
                    res.Add(((int)e).ToString(), con.ConvertToString(e));
                }
                return res;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }


    }
}
