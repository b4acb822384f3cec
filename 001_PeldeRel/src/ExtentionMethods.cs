using GrapeCity.ActiveReports.SectionReportModel;
using PeldeRel.Enums;
using static PeldeRel.Enums.ClosingEnum;
using Type = System.Type;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeldeRel
{
    /// <summary>
    /// 拡張メッソド
    /// </summary>
    public static class ExtentionMethods
    {
        /// <summary>
        /// inch(インチ)に変換
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ToInch(this double value)
        {
            // Centimetres to inches, since one inch is 2.54 cm; for example 5.08 gives 2.0.
            return value / 2.54;
        }

        /// <summary>
        /// Tagセットしてあるかチェックして返す
        /// </summary>
        /// <param name="value"></param>
        /// <param name="checkText"></param>
        /// <returns></returns>
        public static bool TagConstainsKey(this ARControl value, string checkText)
        {
            // A control with no tag has no keys.
            if (value.Tag == null)
            {
                return false;
            }
            // Keys are matched exactly against the comma-separated tag, so with "a, b" the key "b"
            // does not match because of its leading space.
            return value.Tag.ToString().Split(',').Contains(checkText);
        }

        /// <summary>
        /// 読み仮名返却
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToYomigana(this string value)
        {
            bool flag = (Type.GetTypeFromProgID("Excel.Application") != null);
            if (!flag)
            {
                return value;
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// 禁止文字が含まれているかどうかを取得
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static char? FindCantUseFolderPathChar(this string value)
        {
            var invalidPathChars = new List<char>(System.IO.Path.GetInvalidPathChars());
            invalidPathChars.Add('\\');
            invalidPathChars.Add('?');
            invalidPathChars.Add('/');
            invalidPathChars.Add('*');
            invalidPathChars.Add(':');

            //禁止文字までのインデックスを取得(見つからない場合は-1)
            int index = value.IndexOfAny(invalidPathChars.ToArray());

            //null以上でインデックスが-1以上 => 禁止文字あり
            if (!string.IsNullOrEmpty(value) 
                && value.IndexOfAny(invalidPathChars.ToArray()) >= 0)
            {
                // Returns only the first forbidden character found, for example ':' for "ab:c/d".
                return value[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 締め日が締め日に該当するかチェック
        /// </summary>
        /// <param name="value"></param>
        /// <param name="closingDate"></param>
        /// <returns></returns>
        public static bool VerifyClosingDate(this DateTime value, ClosingDate? closingDate)
        {
            // With no closing day set, no date matches.
            if(!closingDate.HasValue)
            {
                return false;
            }
            //締め日が任意なら、とりあえず通す
            if(closingDate == ClosingDate.Anytime)
            {
                return true;
            }
            //締め日が末日なら、チェック日付の月の末日が現在の日付の日にちと一致しているか判定
            if(closingDate == ClosingDate.LastDay)
            {
                var lastDay = DateTime.DaysInMonth(value.Year, value.Month);
                return value.Day == lastDay;
            }
            // Any other value stands for a day of the month, so 15 matches only the 15th.
            return value.Day == (int)closingDate;
        }

        /// <summary>
        /// 締め日+年月からDateTimeを生成して返却
        /// </summary>
        /// <param name="value"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public static DateTime ToDatetimeFromYM(this ClosingDate value,int year,int month)
        {
            //締め日が月末なら締月を回して日にち減算
            if(value == ClosingDate.LastDay)
            {
                var date = new DateTime(year, month, 1);
                date = date.AddMonths(1);
                // Moving to the first of the next month and stepping back one day gives the
                // month's last day, for example 2024-02-29 for February 2024.
                return date.AddDays(-1);
            }
            //締め日の値が0なら今日の日にちで返す
            else if((int)value == 0)
            {
                // Adds nine hours to UTC to get the day number; if that day does not exist in the
                // given month, for example the 31st in April, the month's last day is used.
                return new DateTime(year, month, Math.Min(DateTime.UtcNow.AddHours(9).Day, DateTime.DaysInMonth(year, month)));
            }
            //締め日が指定されているなら指定した月・日にちのDateTimeを返す
            else
            {
                // Throws an ArgumentOutOfRangeException when the month is shorter than the closing
                // day, for example day 31 in June.
                return new DateTime(year,month, (int)value);
            }
        }

        /// <summary>
        /// コレクションに要素をまとめて追加
        /// </summary>
        /// <param name="value"></param>
        /// <param name="items"></param>
        public static void AddRange<T>(this ObservableCollection<T> value, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                value.Add(item);
            }
        }
    }
}
