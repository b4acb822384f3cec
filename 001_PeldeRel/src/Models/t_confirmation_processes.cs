using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 確定処理
    /// </summary>
    public class t_confirmation_processes
    {
        public DateTime closing_date { get; set; }

        public int id { get; set; }
    }
}
