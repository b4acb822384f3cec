using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// ログインユーザーと自社担当者の紐付け
    /// </summary>
    public class m_login_user_connections
    {
        /// <summary>
        /// 自社担当社員_社員ID
        /// </summary>
        public int? m_own_company_staff_id { get; set; }
    }
}
