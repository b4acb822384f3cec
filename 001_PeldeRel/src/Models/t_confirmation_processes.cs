/*
 * Plain data holder for an integer id and a closing date, with no change notification or logic.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 確定処理
    /// </summary>
    public class t_confirmation_processes
    {
        public int id { get; set; }

        public DateTime closing_date { get; set; }
    }
}
