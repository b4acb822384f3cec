using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// ログイン中のユーザー
    /// </summary>
    public class s_loging_users
    {
    }
}
