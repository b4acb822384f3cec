/*
 * Holds the signed-in user's identifiers and related master records in static properties, so the
 * whole process shares one copy. Although the class derives from NotificationObject, these static
 * auto-properties raise no change notifications, so bindings are not refreshed when a property is
 * reassigned. Each property holds 0 or null until assigned.
 */
using PeldeRel.Models;
using System.Collections.Generic;

namespace PeldeRel.Helpers
{/// <summary>
 /// マスター系の保持用クラス
 /// </summary>
    public class LoginInfo : Livet.NotificationObject
    {
        static public int id { get; set; }
        static public int m_contract_id { get; set; }
        static public string login_id { get; set; }
        static public string login_user_name { get; set; }
        static public s_loging_users s_loging_user { get; set; }

        static public m_contracts m_contrant { get; set; }

        /// <summary>
        /// どのOPTION機能がつかわれているかのリスト
        /// </summary>
        static public List<m_licenses> m_license { get; set; }

        /// <summary>
        /// 自社会社(=ユーザーに紐づく会社)情報
        /// </summary>
        static public m_own_companies m_own_company { get; set; }

        static public m_option_settings m_option_setting { get; set; }

        static public List<m_versions> m_versions { get; set; }

        static public m_plans m_plan { get; set; }

        static public m_system_settings m_system_setting { get; set; }

        static public List<m_login_user_connections> m_login_user_connections { get; set; }


    }
}
