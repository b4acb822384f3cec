using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 顧客抽出条件の検索条件
    /// </summary>
    public class t_customer_condition_basesCondition : t_customer_condition_bases
    {
    }
}
