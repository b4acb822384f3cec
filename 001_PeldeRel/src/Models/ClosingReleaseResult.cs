/*
 * Plain data holder with no change notification; both lists start null until a caller assigns
 * them.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 締め・締消し処理の結果
    /// </summary>
    public class ClosingReleaseResult
    {
        public List<int> id { get; set; }

        public int error_count { get; set; }

        public List<string> error_message { get; set; }

        public int success_count { get; set; }
    }
}
