/*
 * Holds a fixed list of half-hour time slots from 00:00 to 23:30, keyed by slot number, and
 * converts between slot number, "hh:mm" text and a full date-time. The constructor fills the table
 * once and GetTime reads it, while GetTimeIndex and EditDateTime compute from the interval without
 * looking in the table.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// スケジュールの時刻一覧（0分から24時間を30分間隔、キーは時刻の番号）
    /// </summary>
    public class ScheduleDictionaly
    {
        /// <summary>
        /// 時刻の間隔（分）
        /// </summary>
        private const int IntervalMinutes = 30;

        /// <summary>
        /// 時刻の番号と表示（HH:mm）
        /// </summary>
        private readonly Dictionary<int, string> _timeSchedule = new Dictionary<int, string>();

        public ScheduleDictionaly()
        {
            // 24 * 60 / 30 gives 48 slots, numbered 0 to 47, so 24:00 has no entry.
            for (int i = 0; i < 24 * 60 / IntervalMinutes; i++)
            {
                // Slot 3 is 90 minutes and shows as "01:30"; the colon is escaped because TimeSpan
                // custom formats require it.
                _timeSchedule.Add(i, TimeSpan.FromMinutes(i * IntervalMinutes).ToString(@"hh\:mm"));
            }
        }

        /// <summary>
        /// 時刻一覧を取得します（コンボボックスの選択肢）
        /// </summary>
        public IDictionary<int, string> GetTimeSchedule()
        {
            return _timeSchedule;
        }

        /// <summary>
        /// 時刻の番号から表示（HH:mm）を取得します
        /// </summary>
        public string GetTime(int timeIndex)
        {
            // A number outside 0 to 47 is not a key and throws KeyNotFoundException.
            return _timeSchedule[timeIndex];
        }

        /// <summary>
        /// 表示（HH:mm）から時刻の番号を取得します
        /// </summary>
        public int GetTimeIndex(string time)
        {
            // The division truncates: "01:45" is 105 / 30 = 3.5, which gives slot 3.
            return (int)(TimeSpan.Parse(time).TotalMinutes / IntervalMinutes);
        }

        /// <summary>
        /// 日付と時刻の番号から日時を組み立てます
        /// </summary>
        public DateTime EditDateTime(DateTime? date, int? timeIndex)
        {
            // A null date becomes DateTime.MinValue and a null slot becomes 0, which is midnight.
            // The date's own time of day is dropped, so slot 19 on any date gives 09:30.
            return date.GetValueOrDefault().Date.AddMinutes(timeIndex.GetValueOrDefault() * IntervalMinutes);
        }
    }
}
