/*
 * Converts schedule background colors between the value kept in the database and the value used on
 * screen, through an EnumDisplayNameConverter over ScheduleEnum.BackGround. Both methods overwrite
 * event_bg_color in place instead of returning a value, and a value they cannot convert falls back
 * rather than throwing: to white for the screen, to the unchanged text for the database.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// スケジュールヘルパークラス
/// </summary>
/// 
namespace PeldeRel.Helpers
{
    class ScheduleHelper
    {
        /// <summary>
        /// スケジュール背景色変換
        /// (画面表示用)
        /// </summary>
        /// <param name="events">スケジュール検索結果</param>
        public static void ConvertEventBgColorForScreen(List<Models.EventsSchedules> events)
        {
            var converter = new Enums.EnumDisplayNameConverter(typeof(Enums.ScheduleEnum.BackGround));
            
            foreach (var row in events)
            {
                string convertValue = string.Empty;
                // A blank color is shown as white.
                if (string.IsNullOrWhiteSpace(row.event_bg_color))
                {
                    convertValue = converter.ConvertToString(Enums.ScheduleEnum.BackGround.white);
                }
                else    
                {
                    try
                    {
                        // Values already starting with "#" are shown unchanged.
                        if (row.event_bg_color.StartsWith("#"))
                        {
                            convertValue = row.event_bg_color;
                        }
                        else
                        {
                            // DBから取得した背景色を表示名に変換
                            try
                            {
                                // Enum.Parse accepts a member name or a number string, so either
                                // stored form reaches the display conversion; text that fails to
                                // parse is shown as white.
                                convertValue = converter.ConvertToString(System.Enum.Parse(typeof(Enums.ScheduleEnum.BackGround), row.event_bg_color));
                            }
                            catch
                            {
                                convertValue = converter.ConvertToString(Enums.ScheduleEnum.BackGround.white);
                            }
                        }
                    }
                    catch
                    {
                        convertValue = converter.ConvertToString(Enums.ScheduleEnum.BackGround.white);
                    }
                }
                row.event_bg_color = convertValue;
            }
        }

        /// <summary>
        /// スケジュール背景色変換
        /// (DB保存用)
        /// </summary>
        /// <param name="events">スケジュール</param>
        public static void ConvertEventBgColorForDb(Models.t_events events)
        {
            var converter = new Enums.EnumDisplayNameConverter(typeof(Enums.ScheduleEnum.BackGround));

            string convertValue = null;
            // Blank input is saved as null, not as white.
            if (string.IsNullOrWhiteSpace(events.event_bg_color))
            {
                convertValue = null;
            }
            else
            {
                try
                {
                    if (events.event_bg_color.StartsWith("#"))
                    {
                        // Values starting with "#" go back through the converter to a BackGround
                        // member and are saved as its number, so a member with value 2 is saved as
                        // "2"; if the conversion fails the catch keeps the original text.
                        Enums.ScheduleEnum.BackGround backGround = (Enums.ScheduleEnum.BackGround)converter.ConvertFrom(events.event_bg_color);
                        convertValue = ((int)backGround).ToString();
                    }
                    else
                    {
                        // Any other non-blank text, such as a number or member name, is saved as
                        // it is.
                        convertValue = events.event_bg_color;
                    }
                }
                catch
                {
                    convertValue = events.event_bg_color;
                }
            }
            events.event_bg_color = convertValue;
        }
    }
}
