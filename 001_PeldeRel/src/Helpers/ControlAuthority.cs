/*
 * Decides which screens, menus and new-data buttons the client shows for the logged-in user.
 * Nearly every check re-reads the m_login_users object stored under "LoginInfo" in
 * PeldeRelWindow.CurrentProperties, so results change as soon as that entry changes, and the only
 * per-user state kept here is IsNewDataMakeControl. Plan-flag methods read single 0/1 columns of
 * m_plan. IsValidityControl and IsReadOnlyControl instead look up an m_screen_permissions row by
 * screen code, and IsScreenControl takes that row's column for the plan id through getJudgeValue.
 * The composite management methods and the IsNewData properties chain these checks, and a contract
 * whose count_creatable_project is -1 makes every check that calls IsRestrictedUsers return false.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// Static gate for screen and feature visibility; every check reads the login info from
    /// PeldeRelWindow.CurrentProperties["LoginInfo"] on each call, so results follow whichever user
    /// is stored there at the time.
    /// </summary>
    public class ControlAuthority
    {
        #region Enums
        /// <summary>
        /// Plan ids as stored in m_plan.id. getJudgeValue casts the id to this enum to choose a
        /// permission column, so the numeric values 1 to 4 must match the plan records. The
        /// attributes carry each plan's display label.
        /// </summary>
        public enum PlanType
        {
            [EnumDisplayName("ミニマム")]
            MinimumPlan = 1,
            [EnumDisplayName("ベーシック")]
            BasicPlan = 2,
            [EnumDisplayName("スタンダード")]
            BusinessPlan = 3,
            [EnumDisplayName("プレミアム")]
            ProfessionalPlan = 4
        }
        #endregion

        // ロガー
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts true and is ANDed into every IsNewData property. IsUsageLimit sets it to false
        /// when the contract's usage_limit is 9, and this class has no statement that sets it back
        /// to true, so once cleared the new-data buttons stay hidden.
        /// </summary>
        public static bool IsNewDataMakeControl = true;

        #region function

        /// <summary>
        /// 売上管理の表示制御
        /// </summary>
        public static bool IsSalestManagement()
        {
            var salestManagement = IsAccountsReceivableBillingClosing();

            // Whenever either project management or the receivable-billing flag is on, the result
            // becomes visibility of screen C or D. With both off it stays false and no screen
            // permission is read. Example: project management on, receivable flag off, C permitted
            // gives true.
            if (IsProjectManagement() || salestManagement)
            {
                salestManagement = IsValidityControl("C") || IsValidityControl("D");
            }

            return salestManagement;
        }

        /// <summary>
        /// 仕入管理の表示制御
        /// </summary>
        public static bool IsPurchasingManagement()
        {
            // All three screen checks run before the test, so F, G and H are each evaluated even
            // when F already passes; any one of them is enough.
            var quotation = IsValidityControl("F");
            var order = IsValidityControl("G");
            var wit = IsValidityControl("H");

            if (quotation || order || wit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 売掛管理の表示制御
        /// </summary>
        public static bool IsBillingManagement()
        {
            var billingManagement = IsAccountsReceivableBillingClosing();

            if (billingManagement)
            {
                // Billing needs both the receivable-billing plan flag and screen D; with the flag
                // off, D is never consulted.
                billingManagement = IsValidityControl("D");
            }

            return billingManagement;
        }

        /// <summary>
        /// 入金管理の表示制御
        /// </summary>
        public static bool IsDepositManagement()
        {
            var depositManagement = IsAccountsReceivableBillingClosing();

            if (depositManagement)
            {
                // Same two-step gate as billing, but decided by screen E.
                depositManagement = IsValidityControl("E");
            }
            return depositManagement;
        }

        /// <summary>
        /// ミニマムプランのみの判定
        /// </summary>
        public static bool IsMinimumPlanOnly()
        {
            bool result = false;

            // プラン情報取得

            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;

            // Unlike the other plan checks, a missing login or plan gives false here, because a
            // null id never equals 1.
            if (plan?.id == (int)PlanType.MinimumPlan)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        ///  ベーシックプラン以上の判定
        /// </summary>
        public static bool IsBasicPlanOver()
        {
            // Plan tiers are checked through pseudo screen codes, so a permissions row whose
            // screen_code is "BasicPlan" decides this through the same per-plan columns as real
            // screens. A login with no permission list gives true.
            return IsValidityControl("BasicPlan");
        }

        /// <summary>
        /// スタンダードプラン以上の判定
        /// </summary>
        public static bool IsStandardPlanOver()
        {
            return IsValidityControl("StandardPlan");
        }

        /// <summary>
        /// Same pseudo-screen lookup as the two methods above, using the "ProfessionalPlan" row.
        /// </summary>
        public static bool IsProfessionalPlan()
        {
            return IsValidityControl("ProfessionalPlan");
        }

        /// <summary>
        /// プロジェクト管理可能プランの場合にTrue
        /// </summary>
        public static bool IsProjectManagement()
        {
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            // A missing login or plan counts as allowed, as in the single-flag checks below.
            if (plan == null)
            {
                return true;
            }

            bool flg = plan?.project_management == 1;
            // Cost management also grants project management, so a plan with project_management 0
            // but cost_management 1 returns true.
            bool cost = IsCostManagement();

            if (flg || cost) return true;

            return false;
        }

        /// <summary>
        /// 物件管理可能プランの場合にTrue
        /// </summary>
        public static bool IsPropertyManagement()
        {
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            // Only the value 1 enables the feature; 0 or any other value disables it.
            if (plan?.property_management != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 合伝票起票可能プランの場合にTrue
        /// </summary>
        public static bool IsSlipCreation()
        {
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan?.slip_creation != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 顧客管理可能プランの場合にTrue
        /// </summary>
        public static bool IsCustomerManagement()
        {
            // The contract restriction runs first, so count_creatable_project -1 hides customer
            // management even when the plan allows it or no plan is loaded.
            if (!IsRestrictedUsers()) return false;

            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }
            if (plan?.customer_management != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// プランが 売掛から伝票確定までの機能を利用できる時にTrue
        /// </summary>
        /// <returns></returns>
        public static bool IsAccountsReceivableBillingClosing()
        {
            // This flag is the base gate for the sales, billing and deposit checks above.
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan.accounts_receivable_billing_closing != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 売上概要表を表示できるプランの場合にTrue
        /// </summary>
        public static bool IsSalesAggregateTable()
        {
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan?.sales_aggregate_table != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 原価管理可能プランの場合にTrue
        /// </summary>
        public static bool IsCostManagement()
        {
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan?.cost_management != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// スケジュール管理可能プランの場合にTrue
        /// </summary>
        public static bool IsScheduleManagement()
        {
            // As in customer management, the contract restriction outranks the plan flag.
            if (!IsRestrictedUsers()) return false;

            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan?.schedule_management != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 法定福利費機能利用可能プランの場合にTrue
        /// </summary>
        public static bool IsLegalWelfareExpensesFeature()
        {
            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan?.legal_welfare_expenses_feature != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 予算管理可能プランの場合にTrue
        /// </summary>
        public static bool IsBudgetControlFeature()
        {
            // The same contract restriction precedes the budget plan flag.
            if (!IsRestrictedUsers()) return false;

            var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
            if (plan == null)
            {
                return true;
            }

            if (plan?.budget_control_feature != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 実績管理可能プランの場合にTrue
        /// </summary>
        public static bool IsAchievementControl()
        {
            // Has no flag of its own and follows the "BasicPlan" pseudo-screen row.
            return IsBasicPlanOver();
        }


        /// <summary>
        /// 現金利用可能プランの場合にTrue
        /// </summary>
        public static bool IsLedgerControl()
        {
            // Always true, with no login or plan lookup.
            return true;
        }
        #endregion

        /// <summary>
        /// m_screen_permissions共通化判定処理
        /// </summary>
        /// <param name="screenCode"></param>
        /// <returns></returns>
        public static bool IsValidityControl(string screenCode)
        {
            // The order decides the result. The contract restriction is checked first. Then a
            // login with no permission list, or no login at all, allows everything. Only after
            // that is the row for screenCode consulted.
            if (!IsRestrictedUsers()) return false;

            bool result = true;
            if (((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_screen_permissions == null)
            {
                return result;
            }
            result = IsScreenControl(screenCode);
            // When ViewModelBase.IsAllIndustryVisible is set, a permitted screen is still hidden
            // if it is one of the codes excluded in IsAllIndustry.
            if (ViewModelBase.IsAllIndustryVisible)
            {
                if (result)
                {
                    result = IsAllIndustry(screenCode);
                }
            }
            return result;
        }

        /// <summary>
        /// m_screen_permissions読み取り専用化判定処理
        /// </summary>
        /// <param name="screenCode"></param>
        /// <returns></returns>
        public static bool IsReadOnlyControl(string screenCode)
        {
            // Returns false only when the resolved judge value is 2; a missing permission list or
            // row gives true. Unlike IsValidityControl, it skips the contract restriction and the
            // all-industry exclusion.
            bool result = true;
            if (((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_screen_permissions == null)
            {
                return result;
            }
            result = IsScreenControl(screenCode, false);
            return result;
        }

        /// <summary>
        /// パーミッションの共通化処理
        /// </summary>
        /// <param name="screenCode"></param>
        /// <returns></returns>
        private static bool IsScreenControl(string screenCode, bool isVisible = true)
        {
            // Resolves one judge value for screenCode and maps it to a bool. Without a
            // screen_group the judge is the plan column from getJudgeValue. With a group, it is
            // the largest group setting times that column, and it is set only when both are
            // positive. Visibility mode accepts 1 or 2, and the other mode rejects only 2.
            // Example: group values 1 and 2 with plan column 1 give judge 2, which is visible but
            // rejected in the other mode. Plan column 2 would give 4 and hide the screen.
            bool result = true;
            int judge = 0;
            try
            {
                // A missing row leaves judge 0 but result true in both modes, because the
                // visibility test only applies when a row exists.
                var screenPermission = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_screen_permissions?.Find(x => x.screen_code == screenCode);
                if (screenPermission != null)
                {
                    // 画面グループ制御の読み込み
                    string group;
                    // settingValue is declared outside the loop, so a group key with no matching
                    // m_login_users property reuses the value read for the previous key.
                    object settingValue = null;
                    int tmp = 0;
                    group = screenPermission.screen_group;
                    if (!string.IsNullOrEmpty(group))
                    {
                        // Each comma-separated entry is taken as a property name of m_login_users
                        // and read by reflection from the current login object. Entries are not
                        // trimmed, so a space next to a comma makes that lookup find no property.
                        string[] groupArray = group.Split(',');
                        List<string> groupKeys = new List<string>();
                        groupKeys.AddRange(groupArray);
                        int? groupFlg = null;
                        foreach (string key in groupKeys)
                        {
                            // 内容取得
                            System.Reflection.PropertyInfo info = typeof(m_login_users).GetProperty(key);

                            if (info != null && PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
                            {
                                settingValue = info.GetValue(PeldeRelWindow.CurrentProperties["LoginInfo"]);
                            }
                            // 値を数値型へ
                            int? nSettingValue = null;
                            if (settingValue != null)
                            {
                                // ChangeType throws for values that cannot become an int; the
                                // outer catch then logs the error and the method returns true.
                                nSettingValue = Convert.ChangeType(settingValue, typeof(int)) as int?;
                            }

                            // 設定値が大きくなったら保持
                            if (!groupFlg.HasValue)
                            {
                                // The first value, even a null, seeds the maximum; a null seed is
                                // replaced by the next key's value because HasValue is still
                                // false.
                                groupFlg = nSettingValue;
                            }
                            else
                            {
                                // Later nulls are ignored, and only a strictly larger value
                                // replaces the maximum.
                                if (groupFlg is int a && nSettingValue is int b)
                                {
                                    if (a < b)
                                    {
                                        groupFlg = nSettingValue;
                                    }
                                }
                            }
                        }

                        tmp = getJudgeValue(screenPermission);
                        // A null, zero or negative maximum or plan column leaves judge 0, which
                        // hides the screen in visibility mode and leaves the result true in the
                        // other mode.
                        if (groupFlg > 0 && tmp > 0)
                        {
                            judge = (int)groupFlg.Value * tmp;
                        }
                    }
                    else
                    {
                        // Without a group, the non-visibility mode never reads the plan column, so
                        // judge stays 0 and the result is true.
                        if (isVisible)
                        {
                            judge = getJudgeValue(screenPermission);
                        }
                    }
                }

                if (isVisible)
                {
                    if (screenPermission != null)
                    {
                        if (judge != 1
                        && judge != 2)
                        {
                            result = false;
                        }
                    }
                }
                else
                {
                    if (judge == 2)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed; result keeps whatever it held, true unless
                // already set to false.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns false for the four listed codes and whenever the flag is off; IsValidityControl
        /// only calls it with the flag already set.
        /// </summary>
        private static bool IsAllIndustry(string screenCode)
        {
            var result = ViewModelBase.IsAllIndustryVisible;
            if (result)
            {
                if (screenCode == "Y_3" || screenCode == "Y_4_4" || screenCode == "Y_4_5_1" || screenCode == "Z_1_4")
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 料金プランのみの制御
        /// </summary>
        /// <param name="screenCode"></param>
        /// <returns></returns>
        public static bool IsScreenControlOnlyPlan(string screenCode)
        {
            bool result = true;
            try
            {
                // Uses only the plan column: any non-zero permission value gives true, while 0, a
                // missing row or a missing permission list gives false. It ignores screen_group
                // and the contract restriction, and an exception leaves the initial true.
                var screenPermission = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_screen_permissions?.Find(x => x.screen_code == screenCode);
                if (screenPermission != null)
                {
                    result = Convert.ToBoolean(getJudgeValue(screenPermission));
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }

            return result;
        }

        /// <summary>
        /// スクリーンパーミッションアクセスメソッド
        /// </summary>
        /// <param name="screenPermission"></param>
        /// <returns></returns>
        private static int getJudgeValue(m_screen_permissions screenPermission)
        {
            int result = 0;
            try
            {
                if (screenPermission != null)
                {
                    // Reads the permission column matching the login's plan id; a missing plan, an
                    // id outside 1 to 4, or an exception returns 0.
                    var plan = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_plan;
                    var planId = plan?.id;
                    if (planId.HasValue)
                    {
                        // Casting an id with no named member does not throw; it falls through to
                        // the default branch.
                        var planType = (PlanType)planId.Value;

                        switch (planType)
                        {
                            case PlanType.MinimumPlan:
                                result = screenPermission.minimum_plan_permission;
                                break;
                            case PlanType.BasicPlan:
                                result = screenPermission.basic_plan_permission;
                                break;
                            case PlanType.BusinessPlan:
                                result = screenPermission.business_plan_permission;
                                break;
                            case PlanType.ProfessionalPlan:
                                result = screenPermission.professional_plan_permission;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// 制限とパーミッション
        /// </summary>
        /// <returns></returns>
        public static bool? IsUsageLimit()
        {
            // Maps usage_limit to three states: 8 gives true, and 9 gives false and also clears
            // IsNewDataMakeControl. Anything else, including a missing contract, gives null.
            // Merely calling this method with a limit of 9 hides all new-data buttons.
            var contract = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_contract;
            var limitValue = contract?.usage_limit;
            switch (limitValue)
            {
                case 8:
                    return true;
                case 9:
                    IsNewDataMakeControl = false;
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 利用制限ユーザーであり アカウント管理の上限機能 制限をかける
        /// </summary>
        /// <returns></returns>
        public static bool IsRestrictedUsers()
        {
            var contract = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_contract;

            // Only the exact value -1 returns false; a missing login or contract returns true, so
            // the other checks go on.
            if (contract?.count_creatable_project == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 売上管理画面 新規データ作成ボタン visible制御
        /// </summary>
        public static bool IsNewDataProject
        {
            get
            {
                // All four conditions must hold, and && stops at the first one that fails.
                return IsValidityControl("C_1") && IsSalestManagement() && IsProjectManagement() && IsNewDataMakeControl;
            }
        }
        /// <summary>
        /// 売上管理画面 新規データ作成ボタン visible制御
        /// </summary>
        public static bool IsNewDataPayment
        {
            get
            {
                // The payment button needs only screen E_2 and the shared new-data switch.
                return IsValidityControl("E_2") && IsNewDataMakeControl;
            }
        }

        /// <summary>
        /// 仕入管理画面 新規データ作成ボタン visible制御
        /// </summary>
        public static bool IsNewDataPurchase
        {
            get
            {
                // Requires screen F_1 and screen F itself, in addition to the any-of F/G/H
                // purchasing test.
                return IsValidityControl("F_1") && IsPurchasingManagement() && IsValidityControl("F") && IsNewDataMakeControl;
            }
        }
        /// <summary>
        /// 仕入管理画面 取引むすび 新規データ作成ボタン visible制御
        /// </summary>
        public static bool IsNewDataWithdrawal
        {
            get
            {
                // Same pattern as purchase, keyed on screens H_2 and H.
                return IsValidityControl("H_2") && IsPurchasingManagement() && IsValidityControl("H") && IsNewDataMakeControl;
            }
        }
    }
}
