/*
 * Groups the schedule enums inside one static class, so callers write ScheduleEnum.Status and the
 * like. Each enum attaches EnumDisplayNameConverter as its type converter and gives every member a
 * display text. For BackGround that text is a colour code, for BackGroundPalleteOrder it is a
 * BackGround number, and for the rest it is a Japanese label. BackGroundPalleteOrder and
 * EventStatus depend on the numbers in other enums here, so renumbering BackGround or Status
 * changes what they refer to.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Enums
{
    public static class ScheduleEnum
    {
        /// <summary>
        /// スケジュールの背景色
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BackGround
        {
            /// <summary>
            /// Values run from white at 0 to tomato at 11, with every member after lavender taking
            /// the next integer implicitly. The display text is eight hex digits with alpha first;
            /// every entry here starts with FF, so every colour is fully opaque.
            /// </summary>
            [EnumDisplayNameAttribute("#FFFFFFFF")]
            white = 0,
            [EnumDisplayNameAttribute("#FF7986CB")]
            lavender = 1,
            [EnumDisplayNameAttribute("#FF33B679")]
            sage,
            [EnumDisplayNameAttribute("#FF8E24AA")]
            grapes,
            [EnumDisplayNameAttribute("#FFE67C73")]
            flamingo,
            [EnumDisplayNameAttribute("#FFF6BF26")]
            banana,
            [EnumDisplayNameAttribute("#FFF4511E")]
            mandarin,
            [EnumDisplayNameAttribute("#FF039BE5")]
            peacock,
            [EnumDisplayNameAttribute("#FF616161")]
            graphite,
            [EnumDisplayNameAttribute("#FF3F51B5")]
            blueberry,
            [EnumDisplayNameAttribute("#FF0B8043")]
            basil,
            [EnumDisplayNameAttribute("#FFD50000")]
            tomato
        }


        /// <summary>
        /// スケジュールの並び順 DB保存する正の値
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BackGroundPalleteOrder
        {
            /// <summary>
            /// The declaration order sets the palette position, and the display text is the
            /// BackGround value of the same-named colour. For example, tomato has position 1 and
            /// text 11, which matches BackGround.tomato = 11; grapes has position 11 and text 3,
            /// which matches BackGround.grapes. Reordering members here changes positions only, but
            /// renumbering BackGround makes these texts stale.
            /// </summary>
            [EnumDisplayNameAttribute("0")]
            white = 0,
            [EnumDisplayNameAttribute("11")]
            tomato,
            [EnumDisplayNameAttribute("6")]
            mandarin,
            [EnumDisplayNameAttribute("2")]
            sage,
            [EnumDisplayNameAttribute("7")]
            peacock,
            [EnumDisplayNameAttribute("1")]
            lavender,
            [EnumDisplayNameAttribute("8")]
            graphite,
            [EnumDisplayNameAttribute("4")]
            flamingo,
            [EnumDisplayNameAttribute("5")]
            banana,
            [EnumDisplayNameAttribute("10")]
            basil,
            [EnumDisplayNameAttribute("9")]
            blueberry,
            [EnumDisplayNameAttribute("3")]
            grapes
        }



        /// <summary>
        /// カレンダー表示区分
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CalendarType
        {
            /// <summary>
            /// Values start at 1, so default(CalendarType), which is 0, is not a named member.
            /// </summary>
            [EnumDisplayNameAttribute("日別")]
            Daily = 1,
            [EnumDisplayNameAttribute("週別")]
            ByWeeks = 2,
            [EnumDisplayNameAttribute("月別")]
            Monthly = 3,
            [EnumDisplayNameAttribute("リスト")]
            List = 4
        }

        /// <summary>
        /// スケジュールの状態
        /// データベース出力値
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Status
        {
            /// <summary>
            /// The jump from 1 to 9 leaves values 2 through 8 unnamed. Casting a stored number in
            /// that range yields an unnamed Status.
            /// </summary>
            [EnumDisplayNameAttribute("未処理")]
            unprocessed = 0,
            [EnumDisplayNameAttribute("進行中")]
            in_progress = 1,
            [EnumDisplayNameAttribute("完了")]
            completed = 9
        }

        /// <summary>
        /// 工程イベントの状態（Statusと同じ値。1:通常 9:終了）
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum EventStatus
        {
            /// <summary>
            /// Both values are taken from Status by cast, so an int read as Status 1 or 9 means the
            /// same state here. Status.unprocessed (0) has no counterpart, and default(EventStatus)
            /// is unnamed.
            /// </summary>
            [EnumDisplayNameAttribute("通常")]
            ordinary = (int)Status.in_progress,
            [EnumDisplayNameAttribute("終了")]
            expired = (int)Status.completed
        }

        /// <summary>
        /// イベント区分
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum EventType
        {
            /// <summary>
            /// Numbering starts at 1, so 0 is not a named event type.
            /// </summary>
            [EnumDisplayNameAttribute("案件イベント")]
            project_event = 1,
            [EnumDisplayNameAttribute("工程イベント")]
            process_event = 2,
            [EnumDisplayNameAttribute("通常イベント")]
            normal_event = 3
        }

    }
}
