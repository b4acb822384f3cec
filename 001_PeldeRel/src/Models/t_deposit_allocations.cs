using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 入金の引当
    /// </summary>
    public class t_deposit_allocations
    {
    }
}
