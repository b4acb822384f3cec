/*
 * Provides list helpers for grid editing: one adds a blank row at either end, the other moves a
 * row up by one position.
 */
using PeldeRel.Models;
using System.Collections.Generic;

namespace PeldeRel.Helpers
{/// <summary>
 /// 空データ埋めなどの汎用的なHelper
 /// </summary>
    public class ToolBarHelper : Livet.NotificationObject
    {
        #region 汎用メソッド(空行の追加・行の移動)

        public static List<T> AddLine<T>(List<T> mod, bool top = false, bool last = false) where T : new()
        {
            List<T> result = new List<T>();
            T item = new T();

            // A null list yields a list holding one new T. Otherwise the result is a new list and
            // mod is untouched; with both top and last set, the same new T instance is added at
            // both ends.
            if (mod == null)
            {
                result.Add(item);
            }
            else
            {
                if (top)
                {
                    result.Add(item);
                }

                result.AddRange(mod);

                if (last)
                {
                    result.Add(item);
                }
            }


            return result;

        }

        public List<T> UpLine<T>(List<T> mod, int targetindex) where T : new()
        {
            List<T> returnmod = new List<T>();


            // An index of 0 or below leaves mod unchanged, and an index past the end throws
            // ArgumentOutOfRangeException. The move happens in mod itself, so index 2 swaps
            // positions 1 and 2, and the returned list is always empty.
            if (targetindex - 1 > -1)
            {
                //上に行かなければならない列(上にいき、入れ替える列)
                T Uobj = mod[targetindex];
                mod.RemoveAt(targetindex);
                mod.Insert(targetindex - 1, Uobj);

            }

            return returnmod;

        }

        #endregion

    }
}
