/*
 * Static, stateless string helpers for building quoted text fields and for cutting substrings by
 * Shift-JIS byte positions. EncloseDoubleQuotesIfNeed uses the value's runtime type code to choose
 * between three outputs: the value bare, the value quoted through EncloseDoubleQuotes, or an empty
 * string. ByteSubstring counts bytes per character with the Shift-JIS encoding, so a two-byte
 * character is never split.
 */
using PeldeRel.Common;
using System;
using System.Text;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// CommonStringUtil
    /// </summary>
    public static class CommonStringUtil
    {
        /// <summary>
        /// Encloses the double quotes.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        public static string EncloseDoubleQuotes(string field)
        {
            // Precondition: field is not null, or IndexOf throws. Each embedded quote is doubled,
            // so ab"c becomes "ab""c" after enclosing.
            if (field.IndexOf('"') > -1)
            {
                // 文字列中にダブルクォーテーションが含まれている場合、
                // ダブルクォーテーションをエスケープする。
                // （""と重ねることでダブルクォーテーションをエスケープすることができる。）
                field = field.Replace("\"", "\"\"");
            }

            return "\"" + field + "\"";
        }

        /// <summary>
        /// Encloses the double quotes if need.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public static string EncloseDoubleQuotesIfNeed(object o)
        {
            string strReturn = string.Empty;
            // Null yields an empty string, not a quoted empty field.
            if (o == null)
            {
                return strReturn;
            }

            TypeCode type = Type.GetTypeCode(o.GetType());
            switch (type)
            {
                // shortとintとlong
                case TypeCode.Int16:
                // Short, int and long values, like the double and decimal values below, are
                // emitted unquoted via ToString, which formats with the current culture.
                case TypeCode.Int32:
                case TypeCode.Int64:

                // doubleとdecimal
                case TypeCode.Double:
                case TypeCode.Decimal:
                    strReturn = o == null ? string.Empty : o.ToString();
                    break;

                // object
                case TypeCode.Object:
                // char
                case TypeCode.Char:
                // DateTime
                case TypeCode.DateTime:
                //string
                case TypeCode.String:
                    // Any value reporting TypeCode.Object, plus char, DateTime and string, is
                    // quoted using its ToString output, so a DateTime follows the current
                    // culture's format.
                    strReturn = EncloseDoubleQuotes(o.ToString());
                    break;

                // bool -> 空文字を返す
                case TypeCode.Boolean:
                    // Booleans leave the result empty, so true and false are both written as an
                    // empty field.
                    break;
                // Remaining type codes, such as Byte, Single, unsigned integers and DBNull, land
                // here; for a non-generic type like these the result stays empty.
                default:
                    Type t = o.GetType();
                    if (t.IsGenericType)
                    {
                        if (t.GetGenericTypeDefinition() == typeof(Nullable<int>) ||
                            t.GetGenericTypeDefinition() == typeof(Nullable<decimal>) ||
                            t.GetGenericTypeDefinition() == typeof(Nullable<byte>) ||
                            t.GetGenericTypeDefinition() == typeof(Nullable<short>))
                        {
                            //nbyte,nshortも追加
                            strReturn = o == null ? string.Empty : o.ToString();
                        }
                    }
                    break;
            }
            return strReturn;
        }

        /// <summary>
        /// バイト指定部分文字列
        /// </summary>
        /// <param name="value">文字列</param>
        /// <param name="startindex">開始Indexバイト</param>
        /// <param name="length">取得バイト</param>
        /// <returns></returns>
        public static string ByteSubstring(string value, int startindex, int length)
        {
            string s = "";
            int ss = 0;

            // Byte counts come from Shift-JIS, where ASCII characters count 1 byte and typical
            // full-width characters count 2.
            System.Text.Encoding getbite = System.Text.Encoding.GetEncoding("Shift-JIS");

            // Negative arguments are clamped to 0. A length of 0 later means no limit, so
            // everything from the start position is returned.
            if (startindex < 0) startindex = 0;
            if (length < 0) length = 0;
            //Substring開始位置を出す。
            if (startindex == 0)
            {
                ss = 0;
            }
            else
            {
                // Walks the characters, summing byte counts until the running total reaches
                // startindex; ss is then the index just after that character. If startindex
                // exceeds the total byte count, ss stays at value.Length and the result is empty.
                int ii = 0;
                ss = value.Length;
                for (int i = 0; i < value.Length; i++)
                {
                    ii = ii + getbite.GetByteCount(value.Substring(i, 1));
                    if (ii >= startindex)
                    {
                        ss = i + 1;
                        break;
                    }
                }
                // When the prefix up to ss holds more bytes than startindex, a two-byte character
                // straddled the start boundary and is skipped, so one byte is taken off length.
                // For "aあb" with startindex 2 and length 2, ss is 2, the prefix "aあ" has 3 bytes,
                // length becomes 1 and the result is "b".
                if (length >0 && (getbite.GetByteCount(value.Substring(0, ss)) > startindex))
                {//開始位置の文字が欠ける場合、length-1をする。
                    length = length - 1;
                }
            }
            // Precondition: value is not null. Characters from ss are appended while the total
            // stays within length bytes. The first character that would exceed it stops the loop,
            // so a trailing two-byte character is dropped rather than split. With startindex 1 and
            // length 2 on "aあb", the result is "あ".
            for (int i = 0; i < value.Length; i++)
            {//切り取り文字列処理。
                if (i >= ss)
                {
                    if (getbite.GetByteCount(s + value.Substring(i, 1)) > length && length != 0)
                    {
                        break;
                    }
                    s += value.Substring(i, 1);
                }
            }

            return s;
        }
    }
}
