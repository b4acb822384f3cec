/*
 * Holds one row of per-material length and unit settings, exposes each column as a
 * change-notifying property, and checks the row before it is registered. The material columns fall
 * into six prefixed groups (cr, bb, pt, tc, cf, ca), and each has a private validator that returns
 * string.Empty on success or a message from ShowMessage.GetErrorMessage on failure. The
 * IDataErrorInfo indexer routes a column name to its validator so a binding can ask about one
 * field at a time. RegistValid runs every validator in a fixed order and keeps only the failures,
 * and IsRegistValid reduces that list to a boolean. Setters of the material columns also set
 * IsChanged to true, while id, m_contract_id and the created, updated and deleted columns are
 * stored and notified but neither validated nor counted as changes.
 */
using PeldeRel.Enums;
using static PeldeRel.Enums.Dlengths;
using PeldeRel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// M明細（M_LENGTHS）に接続するためのクラス
    /// </summary>
    public class m_lengths : Prism.Mvvm.BindableBase, IDataErrorInfo
    {
        #region メンバー



        #region IDataErrorInfoの要素


        #region member

        /// <summary>
        /// エラー判定用
        /// </summary>
        private string _errors = string.Empty;

        #endregion

        /// <summary>
        /// エラーメッセージを返す（エラー文をどのように表示するかは、VMで決める）
        /// </summary>
        public string Error
        {
            // Returns the text last stored through the setter. The field starts as string.Empty
            // and no member of this class assigns it, so the object-level error stays empty unless
            // a caller sets it from outside.
            get
            {
                return _errors;
            }
            // Assignment is skipped when the text is unchanged. Unlike the column properties, this
            // setter raises no PropertyChanged, so a bound view is not told when the object-level
            // error changes.
            set
            {
                if (this._errors != value)
                {
                    this._errors = value;
                }
            }
        }

        /// <summary>
        /// プロパティごとのEntity設定値に出来ていない事をチェック
        /// </summary>
        public string this[string columnName]
        {
            // Consumers call this with a property name. The switch keys are the same strings the
            // setters pass to RaisePropertyChanged, so a notification for cr_repeat leads a
            // binding to ask for cr_repeat and receive CrRepeatValidation's result. Renaming a
            // property means changing both its notification string and its case label here, or the
            // field silently loses per-field validation.
            get
            {
                // Starts as null, so names outside the switch come back as null: id,
                // m_contract_id, the audit columns, IsChanged or a misspelled name. A known column
                // that passes comes back as string.Empty, so callers should treat null and empty
                // alike as no error.
                string reslut = null;
                // String switch labels compare ordinally and case-sensitively, so "CR_REPEAT" or
                // "cr_repeat " with a trailing space falls through to the default branch and
                // reports no error.
                switch (columnName)
                {
                    // Each case runs its validator at the moment of the query against the current
                    // property value, with nothing cached, so the answer reflects the latest
                    // assignment even if no notification was raised for it.
                    case "cr_effective_width":
                        reslut = CrEffectiveWidthValidation();
                        break;
                    case "cr_buy_unit":
                        reslut = CrBuyUnitValidation();
                        break;
                    case "cr_repeat":
                        reslut = CrRepeatValidation();
                        break;
                    case "cr_cutting_allowance":
                        reslut = CrCuttingAllowanceValidation();
                        break;
                    case "cr_sale_type":
                        reslut = CrSaleTypeValidation();
                        break;
                    case "cr_sale_unit":
                        reslut = CrSaleUnitValidation();
                        break;
                    case "cr_purchase_type":
                        reslut = CrPurchaseTypeValidation();
                        break;
                    case "cr_purchase_unit":
                        reslut = CrPurchaseUnitValidation();
                        break;
                    case "cr_construction_type":
                        reslut = CrConstructionTypeValidation();
                        break;
                    case "cr_construction_unit":
                        reslut = CrConstructionUnitValidation();
                        break;
                    case "bb_effective_width":
                        reslut = BbEffectiveWidthValidation();
                        break;
                    case "bb_cutting_allowance":
                        reslut = BbCuttingAllowanceValidation();
                        break;
                    case "bb_case_quantity":
                        reslut = BbCaseQuantityValidation();
                        break;
                    case "bb_sale_type":
                        reslut = BbSaleTypeValidation();
                        break;
                    case "bb_sale_unit":
                        reslut = BbSaleUnitValidation();
                        break;
                    case "bb_purchase_type":
                        reslut = BbPurchaseTypeValidation();
                        break;
                    case "bb_purchase_unit":
                        reslut = BbPurchaseUnitValidation();
                        break;
                    case "bb_construction_type":
                        reslut = BbConstructionTypeValidation();
                        break;
                    case "bb_construction_unit":
                        reslut = BbConstructionUnitValidation();
                        break;
                    // The pt and tc groups are keyed by width and length names rather than
                    // effective_width, because their underlying properties are integer dimensions.
                    // The cr and cf groups are the ones with buy_unit and repeat columns.
                    case "pt_width":
                        reslut = PtWidthValidation();
                        break;
                    case "pt_length":
                        reslut = PtLengthValidation();
                        break;
                    case "pt_min_cut_width":
                        reslut = PtMinCutWidthValidation();
                        break;
                    case "pt_case_quantity":
                        reslut = PtCaseQuantityValidation();
                        break;
                    case "pt_deemed_quantity":
                        reslut = PtDeemedQuantityValidation();
                        break;
                    case "pt_sale_type":
                        reslut = PtSaleTypeValidation();
                        break;
                    case "pt_sale_unit":
                        reslut = PtSaleUnitValidation();
                        break;
                    case "pt_purchase_type":
                        reslut = PtPurchaseTypeValidation();
                        break;
                    case "pt_purchase_unit":
                        reslut = PtPurchaseUnitValidation();
                        break;
                    case "pt_construction_type":
                        reslut = PtConstructionTypeValidation();
                        break;
                    case "pt_construction_unit":
                        reslut = PtConstructionUnitValidation();
                        break;
                    case "tc_width":
                        reslut = TcWidthValidation();
                        break;
                    case "tc_length":
                        reslut = TcLengthValidation();
                        break;
                    case "tc_min_cut_width":
                        reslut = TcMinCutWidthValidation();
                        break;
                    case "tc_case_quantity":
                        reslut = TcCaseQuantityValidation();
                        break;
                    case "tc_deemed_quantity":
                        reslut = TcDeemedQuantityValidation();
                        break;
                    case "tc_sale_type":
                        reslut = TcSaleTypeValidation();
                        break;
                    case "tc_sale_unit":
                        reslut = TcSaleUnitValidation();
                        break;
                    case "tc_purchase_type":
                        reslut = TcPurchaseTypeValidation();
                        break;
                    case "tc_purchase_unit":
                        reslut = TcPurchaseUnitValidation();
                        break;
                    case "tc_construction_type":
                        reslut = TcConstructionTypeValidation();
                        break;
                    case "tc_construction_unit":
                        reslut = TcConstructionUnitValidation();
                        break;
                    case "cf_effective_width":
                        reslut = CfEffectiveWidthValidation();
                        break;
                    case "cf_buy_unit":
                        reslut = CfBuyUnitValidation();
                        break;
                    case "cf_repeat":
                        reslut = CfRepeatValidation();
                        break;
                    case "cf_cutting_allowance":
                        reslut = CfCuttingAllowanceValidation();
                        break;
                    case "cf_sale_type":
                        reslut = CfSaleTypeValidation();
                        break;
                    case "cf_sale_unit":
                        reslut = CfSaleUnitValidation();
                        break;
                    case "cf_purchase_type":
                        reslut = CfPurchaseTypeValidation();
                        break;
                    case "cf_purchase_unit":
                        reslut = CfPurchaseUnitValidation();
                        break;
                    case "cf_construction_type":
                        reslut = CfConstructionTypeValidation();
                        break;
                    case "cf_construction_unit":
                        reslut = CfConstructionUnitValidation();
                        break;
                    // The ca group has only the six type and unit columns, so no numeric dimension
                    // of that group is ever checked here or in RegistValid.
                    case "ca_sale_type":
                        reslut = CaSaleTypeValidation();
                        break;
                    case "ca_sale_unit":
                        reslut = CaSaleUnitValidation();
                        break;
                    case "ca_purchase_type":
                        reslut = CaPurchaseTypeValidation();
                        break;
                    case "ca_purchase_unit":
                        reslut = CaPurchaseUnitValidation();
                        break;
                    case "ca_construction_type":
                        reslut = CaConstructionTypeValidation();
                        break;
                    case "ca_construction_unit":
                        reslut = CaConstructionUnitValidation();
                        break;

                    // Column names that are not listed are not validated and leave reslut at null.
                    default:
                        break;
                }
                // At most one message is returned per column, because every validator returns on
                // its first failing check. A null numeric field reports only the missing-value
                // message, never the negative-value message as well.
                return reslut;
            }
        }
        #endregion
        #region db

        /// <summary>
        /// ID
        /// </summary>
        private int? _id = default(int?);

        /// <summary>
        /// マスタ契約ID
        /// </summary>
        private int _m_contract_id = default;

        /// <summary>
        /// クロス-有効巾
        /// </summary>
        private decimal? _cr_effective_width = default(decimal?);

        /// <summary>
        /// クロス-購入単位
        /// </summary>
        private decimal? _cr_buy_unit = default(decimal?);

        /// <summary>
        /// クロス-リピート
        /// </summary>
        private decimal? _cr_repeat = default(decimal?);

        /// <summary>
        /// クロス-切り代
        /// </summary>
        private decimal? _cr_cutting_allowance = default(decimal?);

        /// <summary>
        /// クロス-販売種別
        /// </summary>
        private byte? _cr_sale_type = default(byte?);

        /// <summary>
        /// クロス-販売単位
        /// </summary>
        private byte? _cr_sale_unit = default(byte?);

        /// <summary>
        /// クロス-材料種別
        /// </summary>
        private byte? _cr_purchase_type = default(byte?);

        /// <summary>
        /// クロス-材料単位
        /// </summary>
        private byte? _cr_purchase_unit = default(byte?);

        /// <summary>
        /// クロス-作業種別
        /// </summary>
        private byte? _cr_construction_type = default(byte?);

        /// <summary>
        /// クロス-作業単位
        /// </summary>
        private byte? _cr_construction_unit = default(byte?);

        /// <summary>
        /// 巾木-有効巾
        /// </summary>
        private decimal? _bb_effective_width = default(decimal?);

        /// <summary>
        /// 巾木-切り代
        /// </summary>
        private decimal? _bb_cutting_allowance = default(decimal?);

        /// <summary>
        /// 巾木-ケ-ス入り数（枚/ケース）
        /// </summary>
        private decimal? _bb_case_quantity = default(decimal?);

        /// <summary>
        /// 巾木-販売種別
        /// </summary>
        private byte? _bb_sale_type = default(byte?);

        /// <summary>
        /// 巾木-販売単位
        /// </summary>
        private byte? _bb_sale_unit = default(byte?);

        /// <summary>
        /// 巾木-材料種別
        /// </summary>
        private byte? _bb_purchase_type = default(byte?);

        /// <summary>
        /// 巾木-材料単位
        /// </summary>
        private byte? _bb_purchase_unit = default(byte?);

        /// <summary>
        /// 巾木-作業種別
        /// </summary>
        private byte? _bb_construction_type = default(byte?);

        /// <summary>
        /// 巾木-作業単位
        /// </summary>
        private byte? _bb_construction_unit = default(byte?);

        /// <summary>
        /// Pタイル-巾
        /// </summary>
        private int? _pt_width = default(int?);

        /// <summary>
        /// Pタイル-長さ
        /// </summary>
        private int? _pt_length = default(int?);

        /// <summary>
        /// Pタイル-最小カット巾
        /// </summary>
        private int? _pt_min_cut_width = default(int?);

        /// <summary>
        /// Pタイル-ケース入り数
        /// </summary>
        private decimal? _pt_case_quantity = default(decimal?);

        /// <summary>
        /// Pタイル-みなし枚数/㎡
        /// </summary>
        private decimal? _pt_deemed_quantity = default(decimal?);

        /// <summary>
        /// Pタイル-販売種別
        /// </summary>
        private byte? _pt_sale_type = default(byte?);

        /// <summary>
        /// Pタイル-販売単位
        /// </summary>
        private byte? _pt_sale_unit = default(byte?);

        /// <summary>
        /// Pタイル-材料種別
        /// </summary>
        private byte? _pt_purchase_type = default(byte?);

        /// <summary>
        /// Pタイル-材料単位
        /// </summary>
        private byte? _pt_purchase_unit = default(byte?);

        /// <summary>
        /// Pタイル-作業種別
        /// </summary>
        private byte? _pt_construction_type = default(byte?);

        /// <summary>
        /// Pタイル-作業単位
        /// </summary>
        private byte? _pt_construction_unit = default(byte?);

        /// <summary>
        /// タイルカーペット-巾
        /// </summary>
        private int? _tc_width = default(int?);

        /// <summary>
        /// タイルカーペット-長さ
        /// </summary>
        private int? _tc_length = default(int?);

        /// <summary>
        /// タイルカーペット-最小カット巾
        /// </summary>
        private int? _tc_min_cut_width = default(int?);

        /// <summary>
        /// タイルカーペット-ケース入り数
        /// </summary>
        private decimal? _tc_case_quantity = default(decimal?);

        /// <summary>
        /// タイルカーペット-みなし枚数/㎡
        /// </summary>
        private decimal? _tc_deemed_quantity = default(decimal?);

        /// <summary>
        /// タイルカーペット-販売種別
        /// </summary>
        private byte? _tc_sale_type = default(byte?);

        /// <summary>
        /// タイルカーペット-販売単位
        /// </summary>
        private byte? _tc_sale_unit = default(byte?);

        /// <summary>
        /// タイルカーペット-材料種別
        /// </summary>
        private byte? _tc_purchase_type = default(byte?);

        /// <summary>
        /// タイルカーペット-材料単位
        /// </summary>
        private byte? _tc_purchase_unit = default(byte?);

        /// <summary>
        /// タイルカーペット-作業種別
        /// </summary>
        private byte? _tc_construction_type = default(byte?);

        /// <summary>
        /// タイルカーペット-作業単位
        /// </summary>
        private byte? _tc_construction_unit = default(byte?);

        /// <summary>
        /// クッションフロア-有効巾
        /// </summary>
        private decimal? _cf_effective_width = default(decimal?);

        /// <summary>
        /// クッションフロア-購入単位
        /// </summary>
        private decimal? _cf_buy_unit = default(decimal?);

        /// <summary>
        /// クッションフロア-リピート
        /// </summary>
        private decimal? _cf_repeat = default(decimal?);

        /// <summary>
        /// クッションフロア-切り代
        /// </summary>
        private decimal? _cf_cutting_allowance = default(decimal?);

        /// <summary>
        /// クッションフロア-販売種別
        /// </summary>
        private byte? _cf_sale_type = default(byte?);

        /// <summary>
        /// クッションフロア-販売単位
        /// </summary>
        private byte? _cf_sale_unit = default(byte?);

        /// <summary>
        /// クッションフロア-材料種別
        /// </summary>
        private byte? _cf_purchase_type = default(byte?);

        /// <summary>
        /// クッションフロア-材料単位
        /// </summary>
        private byte? _cf_purchase_unit = default(byte?);

        /// <summary>
        /// クッションフロア-作業種別
        /// </summary>
        private byte? _cf_construction_type = default(byte?);

        /// <summary>
        /// クッションフロア-作業単位
        /// </summary>
        private byte? _cf_construction_unit = default(byte?);

        /// <summary>
        /// カーペット-販売種別
        /// </summary>
        private byte? _ca_sale_type = default(byte?);

        /// <summary>
        /// カーペット-販売単位
        /// </summary>
        private byte? _ca_sale_unit = default(byte?);

        /// <summary>
        /// カーペット-材料種別
        /// </summary>
        private byte? _ca_purchase_type = default(byte?);

        /// <summary>
        /// カーペット-材料単位
        /// </summary>
        private byte? _ca_purchase_unit = default(byte?);

        /// <summary>
        /// カーペット-作業種別
        /// </summary>
        private byte? _ca_construction_type = default(byte?);

        /// <summary>
        /// カーペット-作業単位
        /// </summary>
        private byte? _ca_construction_unit = default(byte?);


        /// <summary>
        /// 登録者ID
        /// </summary>
        private int? _created_user = default(int?);

        /// <summary>
        /// 登録ï
        /// </summary>
        private DateTime? _created_at = default(DateTime?);

        /// <summary>
        /// 更新者ID
        /// </summary>
        private int? _updated_user = default(int?);

        /// <summary>
        /// 更新ï
        /// </summary>
        private DateTime? _updated_at = default(DateTime?);

        /// <summary>
        /// 削除
        /// </summary>
        private DateTime? _deleted_at = default(DateTime?);


        #endregion
        #region Gridのスタイル管理



        /// <summary>
        /// データが変更されているかのチェック
        /// </summary>
        private bool _IsChanged = false;
        #endregion
        #endregion
        #region プロパティ
        #region IDataErrorInfo関係


        /// <summary>
        /// EntityのEntity設定値の確認 全て出来たらTrueを返します
        /// </summary>
        /// <returns>Bool</returns>
        public bool IsRegistValid()
        {
            // Builds the full message list on every call and compares only its size, so all 57
            // validators run each time. A freshly constructed instance has every validated field
            // null, so each validator takes its failure branch.
            return this.RegistValid().Count == 0;
        }


        /// <summary>
        /// EntityのEntity設定値の確認 結果のリストを表示
        /// </summary>
        /// <returns>Bool</returns>
        public List<string> RegistValid()
        {
            // Collects one entry per validator, grouped by the prefixes cr, bb, pt, tc, cf and ca
            // in the same order as the indexer's cases. Passing validators contribute string.Empty
            // placeholders that the next step removes. A validator added to the indexer but not to
            // this list would be checked per field in the view, yet ignored by IsRegistValid.
            List<string> result = new List<string>()
            {
                CrEffectiveWidthValidation(),
                CrBuyUnitValidation(),
                CrRepeatValidation(),
                CrCuttingAllowanceValidation(),
                CrSaleTypeValidation(),
                CrSaleUnitValidation(),
                CrPurchaseTypeValidation(),
                CrPurchaseUnitValidation(),
                CrConstructionTypeValidation(),
                CrConstructionUnitValidation(),
                BbEffectiveWidthValidation(),
                BbCuttingAllowanceValidation(),
                BbCaseQuantityValidation(),
                BbSaleTypeValidation(),
                BbSaleUnitValidation(),
                BbPurchaseTypeValidation(),
                BbPurchaseUnitValidation(),
                BbConstructionTypeValidation(),
                BbConstructionUnitValidation(),
                PtWidthValidation(),
                PtLengthValidation(),
                PtMinCutWidthValidation(),
                PtCaseQuantityValidation(),
                PtDeemedQuantityValidation(),
                PtSaleTypeValidation(),
                PtSaleUnitValidation(),
                PtPurchaseTypeValidation(),
                PtPurchaseUnitValidation(),
                PtConstructionTypeValidation(),
                PtConstructionUnitValidation(),
                TcWidthValidation(),
                TcLengthValidation(),
                TcMinCutWidthValidation(),
                TcCaseQuantityValidation(),
                TcDeemedQuantityValidation(),
                TcSaleTypeValidation(),
                TcSaleUnitValidation(),
                TcPurchaseTypeValidation(),
                TcPurchaseUnitValidation(),
                TcConstructionTypeValidation(),
                TcConstructionUnitValidation(),
                CfEffectiveWidthValidation(),
                CfBuyUnitValidation(),
                CfRepeatValidation(),
                CfCuttingAllowanceValidation(),
                CfSaleTypeValidation(),
                CfSaleUnitValidation(),
                CfPurchaseTypeValidation(),
                CfPurchaseUnitValidation(),
                CfConstructionTypeValidation(),
                CfConstructionUnitValidation(),
                CaSaleTypeValidation(),
                CaSaleUnitValidation(),
                CaPurchaseTypeValidation(),
                CaPurchaseUnitValidation(),
                CaConstructionTypeValidation(),
                CaConstructionUnitValidation(),
            };

            // Only entries exactly equal to string.Empty are removed, so the survivors are the
            // failure messages in list order. For example, a row where only cr_repeat is null and
            // pt_width is -5 keeps two messages, with the cr_repeat message first because the cr
            // group is listed before pt.
            result.RemoveAll(s => s == string.Empty);

            // An empty list means every validated column passed. A new list is built per call, so
            // a caller that edits it does not affect later results.
            return result;
        }
        #region プロパティごとのValidation

        /// <summary>
        /// Checks the decimal cr_effective_width in two steps, presence first and then sign. null
        /// gives the E0001 message labelled クロス-有効巾, -0.5 gives the E0068 message with the label
        /// extended by は0, and 0 or any positive value gives string.Empty, so zero is accepted.
        /// </summary>
        private string CrEffectiveWidthValidation()
        {
            string validationName = "クロス-有効巾";
            // Nullable<decimal>.ToString() returns an empty string when there is no value, so this
            // test is true only for null. A present decimal never formats as empty or whitespace,
            // whatever the culture.
            if (string.IsNullOrWhiteSpace(this.cr_effective_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                // The label is replaced rather than appended to, and is used only by the negative
                // branch below, so the missing-value message never carries the は0 suffix.
                validationName = "クロス-有効巾は0";
                // A lifted < comparison would be false for null, but null has already returned
                // above, so this branch only ever sees real values.
                if (this.cr_effective_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies the same presence-then-sign rule to cr_buy_unit. null yields the E0001 message
        /// and -1 yields the E0068 message with the は0 label, while 0 and 2.5 both pass. There is
        /// no upper bound or step check, so any non-negative decimal is accepted.
        /// </summary>
        private string CrBuyUnitValidation()
        {
            string validationName = "クロス-購入単位";
            if (string.IsNullOrWhiteSpace(this.cr_buy_unit.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クロス-購入単位は0";
                if (this.cr_buy_unit < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// cr_repeat gets the same two checks. null fails with E0001, a value such as -0.1 fails
        /// with E0068, and 0 passes, so a zero repeat counts as a valid entry for registration.
        /// </summary>
        private string CrRepeatValidation()
        {
            string validationName = "クロス-リピート";
            if (string.IsNullOrWhiteSpace(this.cr_repeat.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クロス-リピートは0";
                if (this.cr_repeat < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// cr_cutting_allowance uses the same pattern. Because the sign test is strictly less than
        /// zero, an allowance of exactly 0 is valid, while -0.01 is rejected with the E0068 message
        /// labelled クロス-切り代は0.
        /// </summary>
        private string CrCuttingAllowanceValidation()
        {
            string validationName = "クロス-切り代";
            if (string.IsNullOrWhiteSpace(this.cr_cutting_allowance.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クロス-切り代は0";
                if (this.cr_cutting_allowance < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Accepts cr_sale_type only when it is present and its numeric value names a member of
        /// CrCalculatingType. null and an undefined value such as 200 both return the same E0003
        /// message labelled クロス-販売種別, so the message code does not tell the two cases apart.
        /// </summary>
        private string CrSaleTypeValidation()
        {
            string validationName = "クロス-販売種別";
            // The byte is widened to int before Enum.IsDefined, which throws ArgumentException
            // when a numeric argument's type differs from the enum's underlying type, so this cast
            // and the underlying type of CrCalculatingType have to agree. The || short-circuits,
            // so .Value is read only after HasValue is true and cannot throw on null.
            if (!this.cr_sale_type.HasValue || !Enum.IsDefined(typeof(CrCalculatingType), (int)this.cr_sale_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs the same presence-and-membership check against CrCalculatingUnit. The sale,
        /// purchase and construction units of the cr group all share this one unit enum, just as
        /// their types share CrCalculatingType, so adding a member to either enum widens all three
        /// columns at once.
        /// </summary>
        private string CrSaleUnitValidation()
        {
            string validationName = "クロス-販売単位";
            if (!this.cr_sale_unit.HasValue || !Enum.IsDefined(typeof(CrCalculatingUnit), (int)this.cr_sale_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cr_purchase_type is checked against CrCalculatingType, the same enum as the sale type. A
        /// value defined for sale is therefore accepted for purchase too; the two columns cannot be
        /// restricted to different subsets here.
        /// </summary>
        private string CrPurchaseTypeValidation()
        {
            string validationName = "クロス-材料種別";
            if (!this.cr_purchase_type.HasValue || !Enum.IsDefined(typeof(CrCalculatingType), (int)this.cr_purchase_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cr_purchase_unit must be non-null and defined in CrCalculatingUnit, or the E0003 message
        /// labelled クロス-材料単位 is returned.
        /// </summary>
        private string CrPurchaseUnitValidation()
        {
            string validationName = "クロス-材料単位";
            if (!this.cr_purchase_unit.HasValue || !Enum.IsDefined(typeof(CrCalculatingUnit), (int)this.cr_purchase_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cr_construction_type is the third column validated against CrCalculatingType. Like the
        /// others, a null value and an undefined value produce the identical E0003 message.
        /// </summary>
        private string CrConstructionTypeValidation()
        {
            string validationName = "クロス-作業種別";
            if (!this.cr_construction_type.HasValue || !Enum.IsDefined(typeof(CrCalculatingType), (int)this.cr_construction_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cr_construction_unit completes the cr group's type and unit checks against
        /// CrCalculatingUnit. It is also the last cr entry in both the indexer and RegistValid.
        /// </summary>
        private string CrConstructionUnitValidation()
        {
            string validationName = "クロス-作業単位";
            if (!this.cr_construction_unit.HasValue || !Enum.IsDefined(typeof(CrCalculatingUnit), (int)this.cr_construction_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// The bb group starts with bb_effective_width, which uses the same decimal rule as the cr
        /// width. null gives E0001 labelled 巾木-有効巾, a value such as -3 gives E0068 labelled
        /// 巾木-有効巾は0, and 0 passes.
        /// </summary>
        private string BbEffectiveWidthValidation()
        {
            string validationName = "巾木-有効巾";
            if (string.IsNullOrWhiteSpace(this.bb_effective_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "巾木-有効巾は0";
                if (this.bb_effective_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_cutting_allowance follows the null-then-negative pattern. For example, 5 passes, 0
        /// passes and -5 fails with the は0-suffixed label.
        /// </summary>
        private string BbCuttingAllowanceValidation()
        {
            string validationName = "巾木-切り代";
            if (string.IsNullOrWhiteSpace(this.bb_cutting_allowance.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "巾木-切り代は0";
                if (this.bb_cutting_allowance < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_case_quantity is stored as a decimal, so a fractional count such as 12.5 passes this
        /// check, as does 0. Only null, which gives E0001, and negative values, which give E0068,
        /// are rejected.
        /// </summary>
        private string BbCaseQuantityValidation()
        {
            string validationName = "巾木-ケ-ス入り数（枚/ケース）";
            if (string.IsNullOrWhiteSpace(this.bb_case_quantity.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "巾木-ケ-ス入り数（枚/ケース）は0";
                if (this.bb_case_quantity < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_sale_type must be present and defined in BbCalculatingType. Each material group
        /// validates against its own pair of enums, so a value valid for the cr group is not
        /// necessarily valid here.
        /// </summary>
        private string BbSaleTypeValidation()
        {
            string validationName = "巾木-販売種別";
            if (!this.bb_sale_type.HasValue || !Enum.IsDefined(typeof(BbCalculatingType), (int)this.bb_sale_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_sale_unit is checked against BbCalculatingUnit, and the byte is widened to int for
        /// Enum.IsDefined just as in the cr group.
        /// </summary>
        private string BbSaleUnitValidation()
        {
            string validationName = "巾木-販売単位";
            if (!this.bb_sale_unit.HasValue || !Enum.IsDefined(typeof(BbCalculatingUnit), (int)this.bb_sale_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_purchase_type shares BbCalculatingType with the sale and construction type columns of
        /// this group.
        /// </summary>
        private string BbPurchaseTypeValidation()
        {
            string validationName = "巾木-材料種別";
            if (!this.bb_purchase_type.HasValue || !Enum.IsDefined(typeof(BbCalculatingType), (int)this.bb_purchase_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_purchase_unit fails with the E0003 message labelled 巾木-材料単位 when it is null or not a
        /// BbCalculatingUnit member.
        /// </summary>
        private string BbPurchaseUnitValidation()
        {
            string validationName = "巾木-材料単位";
            if (!this.bb_purchase_unit.HasValue || !Enum.IsDefined(typeof(BbCalculatingUnit), (int)this.bb_purchase_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_construction_type is validated against BbCalculatingType like the other two bb type
        /// columns.
        /// </summary>
        private string BbConstructionTypeValidation()
        {
            string validationName = "巾木-作業種別";
            if (!this.bb_construction_type.HasValue || !Enum.IsDefined(typeof(BbCalculatingType), (int)this.bb_construction_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// bb_construction_unit is the last bb check, against BbCalculatingUnit. The bb group has
        /// no buy_unit or repeat column, so it has nine validators instead of ten.
        /// </summary>
        private string BbConstructionUnitValidation()
        {
            string validationName = "巾木-作業単位";
            if (!this.bb_construction_unit.HasValue || !Enum.IsDefined(typeof(BbCalculatingUnit), (int)this.bb_construction_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_width is an int?, so the same two-step rule works on whole numbers. null gives E0001
        /// labelled Pタイル-巾, -1 gives E0068, and 0 passes.
        /// </summary>
        private string PtWidthValidation()
        {
            string validationName = "Pタイル-巾";
            if (string.IsNullOrWhiteSpace(this.pt_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "Pタイル-巾は0";
                if (this.pt_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_length uses the same rule. No validator compares it with pt_width, so any pair of
        /// non-negative integers, such as a width of 300 and a length of 0, passes.
        /// </summary>
        private string PtLengthValidation()
        {
            string validationName = "Pタイル-長さ";
            if (string.IsNullOrWhiteSpace(this.pt_length.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "Pタイル-長さは0";
                if (this.pt_length < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_min_cut_width is checked only for presence and sign. A minimum cut of 500 alongside a
        /// width of 300 still passes, because no validator relates the two fields.
        /// </summary>
        private string PtMinCutWidthValidation()
        {
            string validationName = "Pタイル-最小カット巾";
            if (string.IsNullOrWhiteSpace(this.pt_min_cut_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "Pタイル-最小カット巾は0";
                if (this.pt_min_cut_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_case_quantity is a decimal, unlike the integer pt dimensions, so 10.5 is accepted
        /// here. Only null and negative values fail.
        /// </summary>
        private string PtCaseQuantityValidation()
        {
            string validationName = "Pタイル-ケース入り数";
            if (string.IsNullOrWhiteSpace(this.pt_case_quantity.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "Pタイル-ケース入り数は0";
                if (this.pt_case_quantity < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_deemed_quantity follows the same null-then-negative rule. The message label here is
        /// Pタイル-㎡当みなし枚数, which is the text a user sees, so a search for the field's summary wording
        /// will not find this label.
        /// </summary>
        private string PtDeemedQuantityValidation()
        {
            string validationName = "Pタイル-㎡当みなし枚数";
            if (string.IsNullOrWhiteSpace(this.pt_deemed_quantity.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "Pタイル-㎡当みなし枚数は0";
                if (this.pt_deemed_quantity < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_sale_type must be non-null and defined in PtCalculatingType. Otherwise the E0003
        /// message labelled Pタイル-販売種別 is returned.
        /// </summary>
        private string PtSaleTypeValidation()
        {
            string validationName = "Pタイル-販売種別";
            if (!this.pt_sale_type.HasValue || !Enum.IsDefined(typeof(PtCalculatingType), (int)this.pt_sale_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_sale_unit is checked against PtCalculatingUnit with the same short-circuit null test
        /// before .Value is read.
        /// </summary>
        private string PtSaleUnitValidation()
        {
            string validationName = "Pタイル-販売単位";
            if (!this.pt_sale_unit.HasValue || !Enum.IsDefined(typeof(PtCalculatingUnit), (int)this.pt_sale_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_purchase_type uses PtCalculatingType, the same enum as the pt sale and construction
        /// types.
        /// </summary>
        private string PtPurchaseTypeValidation()
        {
            string validationName = "Pタイル-材料種別";
            if (!this.pt_purchase_type.HasValue || !Enum.IsDefined(typeof(PtCalculatingType), (int)this.pt_purchase_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_purchase_unit must be a defined PtCalculatingUnit value. For example, 0 is accepted
        /// only if some member of that enum has the value 0.
        /// </summary>
        private string PtPurchaseUnitValidation()
        {
            string validationName = "Pタイル-材料単位";
            if (!this.pt_purchase_unit.HasValue || !Enum.IsDefined(typeof(PtCalculatingUnit), (int)this.pt_purchase_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_construction_type is checked against PtCalculatingType like its two sibling type
        /// columns.
        /// </summary>
        private string PtConstructionTypeValidation()
        {
            string validationName = "Pタイル-作業種別";
            if (!this.pt_construction_type.HasValue || !Enum.IsDefined(typeof(PtCalculatingType), (int)this.pt_construction_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// pt_construction_unit closes the pt group, giving eleven pt validators in both the
        /// indexer and RegistValid.
        /// </summary>
        private string PtConstructionUnitValidation()
        {
            string validationName = "Pタイル-作業単位";
            if (!this.pt_construction_unit.HasValue || !Enum.IsDefined(typeof(PtCalculatingUnit), (int)this.pt_construction_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// The tc group mirrors the pt group field for field. tc_width is an int? where null gives
        /// E0001 labelled タイルカーペット-巾, -2 gives E0068, and 0 passes.
        /// </summary>
        private string TcWidthValidation()
        {
            string validationName = "タイルカーペット-巾";
            if (string.IsNullOrWhiteSpace(this.tc_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "タイルカーペット-巾は0";
                if (this.tc_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_length is only required to be present and non-negative. It is not compared with
        /// tc_width.
        /// </summary>
        private string TcLengthValidation()
        {
            string validationName = "タイルカーペット-長さ";
            if (string.IsNullOrWhiteSpace(this.tc_length.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "タイルカーペット-長さは0";
                if (this.tc_length < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_min_cut_width is checked in isolation, so it may exceed tc_width or tc_length without
        /// any message.
        /// </summary>
        private string TcMinCutWidthValidation()
        {
            string validationName = "タイルカーペット-最小カット巾";
            if (string.IsNullOrWhiteSpace(this.tc_min_cut_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "タイルカーペット-最小カット巾は0";
                if (this.tc_min_cut_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_case_quantity is decimal, so a count such as 0.5 passes. null and negatives are the
        /// only failures.
        /// </summary>
        private string TcCaseQuantityValidation()
        {
            string validationName = "タイルカーペット-ケース入り数";
            if (string.IsNullOrWhiteSpace(this.tc_case_quantity.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "タイルカーペット-ケース入り数は0";
                if (this.tc_case_quantity < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_deemed_quantity uses the label タイルカーペット-㎡当みなし枚数 in its messages and accepts 0 and
        /// every positive decimal.
        /// </summary>
        private string TcDeemedQuantityValidation()
        {
            string validationName = "タイルカーペット-㎡当みなし枚数";
            if (string.IsNullOrWhiteSpace(this.tc_deemed_quantity.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "タイルカーペット-㎡当みなし枚数は0";
                if (this.tc_deemed_quantity < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_sale_type must be present and defined in TcCalculatingType.
        /// </summary>
        private string TcSaleTypeValidation()
        {
            string validationName = "タイルカーペット-販売種別";
            if (!this.tc_sale_type.HasValue || !Enum.IsDefined(typeof(TcCalculatingType), (int)this.tc_sale_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_sale_unit is checked against TcCalculatingUnit. An undefined byte such as 99 returns
        /// the same E0003 message as null.
        /// </summary>
        private string TcSaleUnitValidation()
        {
            string validationName = "タイルカーペット-販売単位";
            if (!this.tc_sale_unit.HasValue || !Enum.IsDefined(typeof(TcCalculatingUnit), (int)this.tc_sale_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_purchase_type shares TcCalculatingType with the other tc type columns.
        /// </summary>
        private string TcPurchaseTypeValidation()
        {
            string validationName = "タイルカーペット-材料種別";
            if (!this.tc_purchase_type.HasValue || !Enum.IsDefined(typeof(TcCalculatingType), (int)this.tc_purchase_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_purchase_unit must be a defined TcCalculatingUnit value, or the message labelled
        /// タイルカーペット-材料単位 is returned.
        /// </summary>
        private string TcPurchaseUnitValidation()
        {
            string validationName = "タイルカーペット-材料単位";
            if (!this.tc_purchase_unit.HasValue || !Enum.IsDefined(typeof(TcCalculatingUnit), (int)this.tc_purchase_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_construction_type is validated against TcCalculatingType.
        /// </summary>
        private string TcConstructionTypeValidation()
        {
            string validationName = "タイルカーペット-作業種別";
            if (!this.tc_construction_type.HasValue || !Enum.IsDefined(typeof(TcCalculatingType), (int)this.tc_construction_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// tc_construction_unit completes the tc group's eleven checks, against TcCalculatingUnit.
        /// </summary>
        private string TcConstructionUnitValidation()
        {
            string validationName = "タイルカーペット-作業単位";
            if (!this.tc_construction_unit.HasValue || !Enum.IsDefined(typeof(TcCalculatingUnit), (int)this.tc_construction_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// The cf group repeats the cr group's layout. cf_effective_width null gives E0001 labelled
        /// クッションフロア-有効巾, -1.5 gives E0068, and 0 passes.
        /// </summary>
        private string CfEffectiveWidthValidation()
        {
            string validationName = "クッションフロア-有効巾";
            if (string.IsNullOrWhiteSpace(this.cf_effective_width.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クッションフロア-有効巾は0";
                if (this.cf_effective_width < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_buy_unit accepts any non-negative decimal, including 0. Only a missing or negative
        /// value produces a message.
        /// </summary>
        private string CfBuyUnitValidation()
        {
            string validationName = "クッションフロア-購入単位";
            if (string.IsNullOrWhiteSpace(this.cf_buy_unit.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クッションフロア-購入単位は0";
                if (this.cf_buy_unit < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_repeat uses the same two checks as cr_repeat, so a repeat of 0 is valid for
        /// registration.
        /// </summary>
        private string CfRepeatValidation()
        {
            string validationName = "クッションフロア-リピート";
            if (string.IsNullOrWhiteSpace(this.cf_repeat.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クッションフロア-リピートは0";
                if (this.cf_repeat < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_cutting_allowance rejects values such as -0.1 with the は0-suffixed label and accepts
        /// 0 upward.
        /// </summary>
        private string CfCuttingAllowanceValidation()
        {
            string validationName = "クッションフロア-切り代";
            if (string.IsNullOrWhiteSpace(this.cf_cutting_allowance.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, validationName);
            }
            else
            {
                validationName = "クッションフロア-切り代は0";
                if (this.cf_cutting_allowance < 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0068, validationName);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_sale_type must be present and defined in CfCalculatingType.
        /// </summary>
        private string CfSaleTypeValidation()
        {
            string validationName = "クッションフロア-販売種別";
            if (!this.cf_sale_type.HasValue || !Enum.IsDefined(typeof(CfCalculatingType), (int)this.cf_sale_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_sale_unit is checked against CfCalculatingUnit. The int cast must match that enum's
        /// underlying type, or Enum.IsDefined throws instead of returning a message.
        /// </summary>
        private string CfSaleUnitValidation()
        {
            string validationName = "クッションフロア-販売単位";
            if (!this.cf_sale_unit.HasValue || !Enum.IsDefined(typeof(CfCalculatingUnit), (int)this.cf_sale_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_purchase_type shares CfCalculatingType with the cf sale and construction types.
        /// </summary>
        private string CfPurchaseTypeValidation()
        {
            string validationName = "クッションフロア-材料種別";
            if (!this.cf_purchase_type.HasValue || !Enum.IsDefined(typeof(CfCalculatingType), (int)this.cf_purchase_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_purchase_unit must be a defined CfCalculatingUnit value.
        /// </summary>
        private string CfPurchaseUnitValidation()
        {
            string validationName = "クッションフロア-材料単位";
            if (!this.cf_purchase_unit.HasValue || !Enum.IsDefined(typeof(CfCalculatingUnit), (int)this.cf_purchase_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_construction_type is validated against CfCalculatingType.
        /// </summary>
        private string CfConstructionTypeValidation()
        {
            string validationName = "クッションフロア-作業種別";
            if (!this.cf_construction_type.HasValue || !Enum.IsDefined(typeof(CfCalculatingType), (int)this.cf_construction_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// cf_construction_unit is the last of the ten cf checks, against CfCalculatingUnit.
        /// </summary>
        private string CfConstructionUnitValidation()
        {
            string validationName = "クッションフロア-作業単位";
            if (!this.cf_construction_unit.HasValue || !Enum.IsDefined(typeof(CfCalculatingUnit), (int)this.cf_construction_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// The ca group has no numeric columns, so its six validators are all type or unit
        /// membership checks. This one requires ca_sale_type to be defined in CaCalculatingType.
        /// </summary>
        private string CaSaleTypeValidation()
        {
            string validationName = "カーペット-販売種別";
            if (!this.ca_sale_type.HasValue || !Enum.IsDefined(typeof(CaCalculatingType), (int)this.ca_sale_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// ca_sale_unit must be non-null and defined in CaCalculatingUnit.
        /// </summary>
        private string CaSaleUnitValidation()
        {
            string validationName = "カーペット-販売単位";
            if (!this.ca_sale_unit.HasValue || !Enum.IsDefined(typeof(CaCalculatingUnit), (int)this.ca_sale_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// ca_purchase_type uses CaCalculatingType, like the sale and construction type columns of
        /// this group.
        /// </summary>
        private string CaPurchaseTypeValidation()
        {
            string validationName = "カーペット-材料種別";
            if (!this.ca_purchase_type.HasValue || !Enum.IsDefined(typeof(CaCalculatingType), (int)this.ca_purchase_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// ca_purchase_unit fails with the E0003 message labelled カーペット-材料単位 when it is null or
        /// undefined.
        /// </summary>
        private string CaPurchaseUnitValidation()
        {
            string validationName = "カーペット-材料単位";
            if (!this.ca_purchase_unit.HasValue || !Enum.IsDefined(typeof(CaCalculatingUnit), (int)this.ca_purchase_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// ca_construction_type is checked against CaCalculatingType.
        /// </summary>
        private string CaConstructionTypeValidation()
        {
            string validationName = "カーペット-作業種別";
            if (!this.ca_construction_type.HasValue || !Enum.IsDefined(typeof(CaCalculatingType), (int)this.ca_construction_type.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }

        /// <summary>
        /// ca_construction_unit is the final validator in both the indexer and RegistValid. Its
        /// failure message is therefore always the last entry of a RegistValid result that contains
        /// it.
        /// </summary>
        private string CaConstructionUnitValidation()
        {
            string validationName = "カーペット-作業単位";
            if (!this.ca_construction_unit.HasValue || !Enum.IsDefined(typeof(CaCalculatingUnit), (int)this.ca_construction_unit.Value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, validationName);
            }

            return string.Empty;
        }
        #endregion
        #endregion
        #region dbプロパティ

        /// <summary>
        /// ID
        /// </summary>
        public int? id
        {
            get
            {
                return this._id;
            }   // get

            // Only raises PropertyChanged and leaves IsChanged untouched, so assigning a key does
            // not mark the row as edited. Assigning null over null, or the same number again, is
            // skipped by the lifted != comparison.
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                    this.RaisePropertyChanged("id");
                }
            }   // set
        } // プロパティ（ID

        /// <summary>
        /// マスタ契約ID
        /// </summary>
        public int m_contract_id
        {
            get
            {
                return this._m_contract_id;
            }   // get

            // Non-nullable, so a new instance holds 0 rather than null. Like id, it notifies but
            // does not set IsChanged, and no validator looks at it.
            set
            {
                if (this._m_contract_id != value)
                {
                    this._m_contract_id = value;
                    this.RaisePropertyChanged("m_contract_id");
                }
            }   // set
        } // プロパティ（マスタ契Č

        /// <summary>
        /// クロス-有効巾
        /// </summary>
        public decimal? cr_effective_width
        {
            get
            {
                return this._cr_effective_width;
            }   // get

            set
            {
                if (this._cr_effective_width != value)
                {
                    this._cr_effective_width = value;
                    // Marks the row changed before notifying, so handlers of the
                    // cr_effective_width notification already see IsChanged as true. The IsChanged
                    // setter raises its own notification first, and only when the flag was false.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_effective_width");
                }
            }   // set
        } // プロパティ（クロス-有効巾

        /// <summary>
        /// クロス-購入単位
        /// </summary>
        public decimal? cr_buy_unit
        {
            get
            {
                return this._cr_buy_unit;
            }   // get

            set
            {
                // Decimal equality ignores scale, so setting 1.0 when 1.00 is stored counts as
                // unchanged. Nothing is assigned or raised, and the stored scale stays 1.00.
                if (this._cr_buy_unit != value)
                {
                    this._cr_buy_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_buy_unit");
                }
            }   // set
        } // プロパティ（クロス-購入単位

        /// <summary>
        /// クロス-リピート
        /// </summary>
        public decimal? cr_repeat
        {
            get
            {
                return this._cr_repeat;
            }   // get

            set
            {
                if (this._cr_repeat != value)
                {
                    this._cr_repeat = value;
                    // Setting cr_repeat back to a value it held earlier still counts as a change:
                    // IsChanged stays true, because nothing in this class resets it.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_repeat");
                }
            }   // set
        } // プロパティ（クロス-リピ

        /// <summary>
        /// クロス-切り代
        /// </summary>
        public decimal? cr_cutting_allowance
        {
            get
            {
                return this._cr_cutting_allowance;
            }   // get

            set
            {
                // Assigning null to a stored value, for example null over 3, is a change. It sets
                // IsChanged and notifies, and the next query for this column returns the E0001
                // message.
                if (this._cr_cutting_allowance != value)
                {
                    this._cr_cutting_allowance = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_cutting_allowance");
                }
            }   // set
        } // プロパティ（クロス-切り代

        /// <summary>
        /// クロス-販売種別
        /// </summary>
        public byte? cr_sale_type
        {
            get
            {
                return this._cr_sale_type;
            }   // get

            set
            {
                if (this._cr_sale_type != value)
                {
                    this._cr_sale_type = value;
                    // Any byte from 0 to 255 is stored here, including values outside
                    // CrCalculatingType. Rejection happens only through the validator, so an
                    // invalid choice still marks the row as changed.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_sale_type");
                }
            }   // set
        } // プロパティ（クロス-販売種Ę

        /// <summary>
        /// クロス-販売単位
        /// </summary>
        public byte? cr_sale_unit
        {
            get
            {
                return this._cr_sale_unit;
            }   // get

            set
            {
                // The string passed to RaisePropertyChanged below must match the indexer's case
                // label, so that a binding re-queries validation for this exact column after each
                // change.
                if (this._cr_sale_unit != value)
                {
                    this._cr_sale_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_sale_unit");
                }
            }   // set
        } // プロパティ（クロス-販売単ę

        /// <summary>
        /// クロス-材料種別
        /// </summary>
        public byte? cr_purchase_type
        {
            get
            {
                return this._cr_purchase_type;
            }   // get

            set
            {
                if (this._cr_purchase_type != value)
                {
                    this._cr_purchase_type = value;
                    // Only this column's name is raised. Because every validator reads a single
                    // field, no other column's validation result can change when this one does.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_purchase_type");
                }
            }   // set
        } // プロパティ（クロス-材料種뗐

        /// <summary>
        /// クロス-材料単位
        /// </summary>
        public byte? cr_purchase_unit
        {
            get
            {
                return this._cr_purchase_unit;
            }   // get

            set
            {
                // An unchanged assignment returns without touching IsChanged, so re-selecting the
                // same unit in a list does not mark the row as edited.
                if (this._cr_purchase_unit != value)
                {
                    this._cr_purchase_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_purchase_unit");
                }
            }   // set
        } // プロパティ（クロス-材料単óµ

        /// <summary>
        /// クロス-作業種別
        /// </summary>
        public byte? cr_construction_type
        {
            get
            {
                return this._cr_construction_type;
            }   // get

            set
            {
                if (this._cr_construction_type != value)
                {
                    this._cr_construction_type = value;
                    // Same pattern as the other cr type setters: store, flag, then notify, in that
                    // order.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_construction_type");
                }
            }   // set
        } // プロパティ（クロス-作業種Ę

        /// <summary>
        /// クロス-作業単位
        /// </summary>
        public byte? cr_construction_unit
        {
            get
            {
                return this._cr_construction_unit;
            }   // get

            set
            {
                // Last cr setter. Like the others, it does not re-raise validation for any related
                // column.
                if (this._cr_construction_unit != value)
                {
                    this._cr_construction_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cr_construction_unit");
                }
            }   // set
        } // プロパティ（クロス-作業単ę

        /// <summary>
        /// 巾木-有効巾
        /// </summary>
        public decimal? bb_effective_width
        {
            get
            {
                return this._bb_effective_width;
            }   // get

            set
            {
                if (this._bb_effective_width != value)
                {
                    this._bb_effective_width = value;
                    // bb_effective_width setters follow the cr pattern. Setting -3 stores it,
                    // flags the row and notifies; the indexer then reports the E0068 message for
                    // this column.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_effective_width");
                }
            }   // set
        } // プロパティ（巾木-有効巾

        /// <summary>
        /// 巾木-切り代
        /// </summary>
        public decimal? bb_cutting_allowance
        {
            get
            {
                return this._bb_cutting_allowance;
            }   // get

            set
            {
                // Negative or zero allowances are stored without a check, because validation is
                // separate from assignment.
                if (this._bb_cutting_allowance != value)
                {
                    this._bb_cutting_allowance = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_cutting_allowance");
                }
            }   // set
        } // プロパティ（巾木-切り代

        /// <summary>
        /// 巾木-ケ-ス入り数（枚/ケース）
        /// </summary>
        public decimal? bb_case_quantity
        {
            get
            {
                return this._bb_case_quantity;
            }   // get

            set
            {
                if (this._bb_case_quantity != value)
                {
                    this._bb_case_quantity = value;
                    // A fractional case quantity such as 12.5 is stored as given, with no rounding
                    // applied.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_case_quantity");
                }
            }   // set
        } // プロパティ（巾木-ケ-ス入り數Ô／ケース）

        /// <summary>
        /// 巾木-販売種別
        /// </summary>
        public byte? bb_sale_type
        {
            get
            {
                return this._bb_sale_type;
            }   // get

            set
            {
                // Stores bb_sale_type without checking BbCalculatingType membership, so the value
                // may be undefined until the validator reports it.
                if (this._bb_sale_type != value)
                {
                    this._bb_sale_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_sale_type");
                }
            }   // set
        } // プロパティ（巾木-販売種Ę

        /// <summary>
        /// 巾木-販売単位
        /// </summary>
        public byte? bb_sale_unit
        {
            get
            {
                return this._bb_sale_unit;
            }   // get

            set
            {
                if (this._bb_sale_unit != value)
                {
                    this._bb_sale_unit = value;
                    // Equal values are skipped, so neither IsChanged nor PropertyChanged fires for
                    // a repeat assignment.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_sale_unit");
                }
            }   // set
        } // プロパティ（巾木-販売単ę

        /// <summary>
        /// 巾木-材料種別
        /// </summary>
        public byte? bb_purchase_type
        {
            get
            {
                return this._bb_purchase_type;
            }   // get

            set
            {
                // Store, flag and notify, in the same order as every material column.
                if (this._bb_purchase_type != value)
                {
                    this._bb_purchase_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_purchase_type");
                }
            }   // set
        } // プロパティ（巾木-材料種뗐

        /// <summary>
        /// 巾木-材料単位
        /// </summary>
        public byte? bb_purchase_unit
        {
            get
            {
                return this._bb_purchase_unit;
            }   // get

            set
            {
                if (this._bb_purchase_unit != value)
                {
                    this._bb_purchase_unit = value;
                    // Raising bb_purchase_unit lets a binding re-ask the indexer for this column
                    // only.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_purchase_unit");
                }
            }   // set
        } // プロパティ（巾木-材料単óµ

        /// <summary>
        /// 巾木-作業種別
        /// </summary>
        public byte? bb_construction_type
        {
            get
            {
                return this._bb_construction_type;
            }   // get

            set
            {
                // Setting null here marks the row changed, and the indexer then returns E0003 for
                // the column.
                if (this._bb_construction_type != value)
                {
                    this._bb_construction_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_construction_type");
                }
            }   // set
        } // プロパティ（巾木-作業種Ę

        /// <summary>
        /// 巾木-作業単位
        /// </summary>
        public byte? bb_construction_unit
        {
            get
            {
                return this._bb_construction_unit;
            }   // get

            set
            {
                if (this._bb_construction_unit != value)
                {
                    this._bb_construction_unit = value;
                    // Last bb setter. The next group switches from decimal widths to int
                    // dimensions.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("bb_construction_unit");
                }
            }   // set
        } // プロパティ（巾木-作業単ę

        /// <summary>
        /// Pタイル-巾
        /// </summary>
        public int? pt_width
        {
            get
            {
                return this._pt_width;
            }   // get

            set
            {
                // pt_width is an int?, so fractional input is not representable here. An
                // assignment of 0 is stored and passes validation.
                if (this._pt_width != value)
                {
                    this._pt_width = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_width");
                }
            }   // set
        } // プロパティ（Pタイル-巾

        /// <summary>
        /// Pタイル-長さ
        /// </summary>
        public int? pt_length
        {
            get
            {
                return this._pt_length;
            }   // get

            set
            {
                if (this._pt_length != value)
                {
                    this._pt_length = value;
                    // Changing pt_length notifies only pt_length, and no other pt column is
                    // revalidated as a result.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_length");
                }
            }   // set
        } // プロパティ（Pタイル-長さ

        /// <summary>
        /// Pタイル-最小カット巾
        /// </summary>
        public int? pt_min_cut_width
        {
            get
            {
                return this._pt_min_cut_width;
            }   // get

            set
            {
                // pt_min_cut_width is stored even if it exceeds pt_width, because neither the
                // setter nor the validator compares the two.
                if (this._pt_min_cut_width != value)
                {
                    this._pt_min_cut_width = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_min_cut_width");
                }
            }   // set
        } // プロパティ（Pタイル-最小カット巾

        /// <summary>
        /// Pタイル-ケース入り数
        /// </summary>
        public decimal? pt_case_quantity
        {
            get
            {
                return this._pt_case_quantity;
            }   // get

            set
            {
                if (this._pt_case_quantity != value)
                {
                    this._pt_case_quantity = value;
                    // pt_case_quantity is decimal, unlike the int pt dimensions, so the same kind
                    // of count can carry a fraction here.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_case_quantity");
                }
            }   // set
        } // プロパティ（Pタイル-ケース入り數Ô

        /// <summary>
        /// Pタイル-みなし枚数/㎡
        /// </summary>
        public decimal? pt_deemed_quantity
        {
            get
            {
                return this._pt_deemed_quantity;
            }   // get

            set
            {
                // A zero deemed quantity is stored, flagged and later accepted by validation.
                if (this._pt_deemed_quantity != value)
                {
                    this._pt_deemed_quantity = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_deemed_quantity");
                }
            }   // set
        } // プロパティ（Pタイル-みなし枚數Ô／㎡

        /// <summary>
        /// Pタイル-販売種別
        /// </summary>
        public byte? pt_sale_type
        {
            get
            {
                return this._pt_sale_type;
            }   // get

            set
            {
                if (this._pt_sale_type != value)
                {
                    this._pt_sale_type = value;
                    // Out-of-range bytes are stored and flagged here; only validation rejects
                    // them.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_sale_type");
                }
            }   // set
        } // プロパティ（Pタイル-販売種Ę

        /// <summary>
        /// Pタイル-販売単位
        /// </summary>
        public byte? pt_sale_unit
        {
            get
            {
                return this._pt_sale_unit;
            }   // get

            set
            {
                // Notifies pt_sale_unit after IsChanged has already been set to true.
                if (this._pt_sale_unit != value)
                {
                    this._pt_sale_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_sale_unit");
                }
            }   // set
        } // プロパティ（Pタイル-販売単ę

        /// <summary>
        /// Pタイル-材料種別
        /// </summary>
        public byte? pt_purchase_type
        {
            get
            {
                return this._pt_purchase_type;
            }   // get

            set
            {
                if (this._pt_purchase_type != value)
                {
                    this._pt_purchase_type = value;
                    // Same-value assignments are skipped by the lifted != comparison, which treats
                    // null and null as equal.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_purchase_type");
                }
            }   // set
        } // プロパティ（Pタイル-材料種뗐

        /// <summary>
        /// Pタイル-材料単位
        /// </summary>
        public byte? pt_purchase_unit
        {
            get
            {
                return this._pt_purchase_unit;
            }   // get

            set
            {
                // Store, flag and notify, as in the rest of the material group.
                if (this._pt_purchase_unit != value)
                {
                    this._pt_purchase_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_purchase_unit");
                }
            }   // set
        } // プロパティ（Pタイル-材料単óµ

        /// <summary>
        /// Pタイル-作業種別
        /// </summary>
        public byte? pt_construction_type
        {
            get
            {
                return this._pt_construction_type;
            }   // get

            set
            {
                if (this._pt_construction_type != value)
                {
                    this._pt_construction_type = value;
                    // Assigning null is a change that the validator later reports with E0003.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_construction_type");
                }
            }   // set
        } // プロパティ（Pタイル-作業種Ę

        /// <summary>
        /// Pタイル-作業単位
        /// </summary>
        public byte? pt_construction_unit
        {
            get
            {
                return this._pt_construction_unit;
            }   // get

            set
            {
                // Last pt setter; eleven pt columns mark the row changed on assignment.
                if (this._pt_construction_unit != value)
                {
                    this._pt_construction_unit = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("pt_construction_unit");
                }
            }   // set
        } // プロパティ（Pタイル-作業単ę

        /// <summary>
        /// タイルカーペット-巾
        /// </summary>
        public int? tc_width
        {
            get
            {
                return this._tc_width;
            }   // get

            set
            {
                if (this._tc_width != value)
                {
                    this._tc_width = value;
                    // tc_width mirrors pt_width: an int? that is stored, flagged and notified on
                    // any real change.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_width");
                }
            }   // set
        } // プロパティ（タイルカーペット-巾

        /// <summary>
        /// タイルカーペット-長さ
        /// </summary>
        public int? tc_length
        {
            get
            {
                return this._tc_length;
            }   // get

            set
            {
                // tc_length is not related to tc_width by any check at assignment or in
                // validation.
                if (this._tc_length != value)
                {
                    this._tc_length = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_length");
                }
            }   // set
        } // プロパティ（タイルカーペット-長さ

        /// <summary>
        /// タイルカーペット-最小カット巾
        /// </summary>
        public int? tc_min_cut_width
        {
            get
            {
                return this._tc_min_cut_width;
            }   // get

            set
            {
                if (this._tc_min_cut_width != value)
                {
                    this._tc_min_cut_width = value;
                    // tc_min_cut_width may be set above tc_width without complaint, here or in its
                    // validator.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_min_cut_width");
                }
            }   // set
        } // プロパティ（タイルカーペット-最小カット巾

        /// <summary>
        /// タイルカーペット-ケース入り数
        /// </summary>
        public decimal? tc_case_quantity
        {
            get
            {
                return this._tc_case_quantity;
            }   // get

            set
            {
                // A decimal case quantity such as 0.5 is stored as given.
                if (this._tc_case_quantity != value)
                {
                    this._tc_case_quantity = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_case_quantity");
                }
            }   // set
        } // プロパティ（タイルカーペット-ケース入り數Ô

        /// <summary>
        /// タイルカーペット-みなし枚数/㎡
        /// </summary>
        public decimal? tc_deemed_quantity
        {
            get
            {
                return this._tc_deemed_quantity;
            }   // get

            set
            {
                if (this._tc_deemed_quantity != value)
                {
                    this._tc_deemed_quantity = value;
                    // Zero is stored and passes validation, while null and negatives are reported
                    // only when validation runs.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_deemed_quantity");
                }
            }   // set
        } // プロパティ（タイルカーペット-みなし枚數Ô／㎡

        /// <summary>
        /// タイルカーペット-販売種別
        /// </summary>
        public byte? tc_sale_type
        {
            get
            {
                return this._tc_sale_type;
            }   // get

            set
            {
                // Any byte value is stored, and TcCalculatingType membership is checked only by
                // the validator.
                if (this._tc_sale_type != value)
                {
                    this._tc_sale_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_sale_type");
                }
            }   // set
        } // プロパティ（タイルカーペット-販売種Ę

        /// <summary>
        /// タイルカーペット-販売単位
        /// </summary>
        public byte? tc_sale_unit
        {
            get
            {
                return this._tc_sale_unit;
            }   // get

            set
            {
                if (this._tc_sale_unit != value)
                {
                    this._tc_sale_unit = value;
                    // Equal assignments do nothing, so the row is not marked changed by a
                    // redundant set.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_sale_unit");
                }
            }   // set
        } // プロパティ（タイルカーペット-販売単ę

        /// <summary>
        /// タイルカーペット-材料種別
        /// </summary>
        public byte? tc_purchase_type
        {
            get
            {
                return this._tc_purchase_type;
            }   // get

            set
            {
                // Store, flag and notify.
                if (this._tc_purchase_type != value)
                {
                    this._tc_purchase_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_purchase_type");
                }
            }   // set
        } // プロパティ（タイルカーペット-材料種뗐

        /// <summary>
        /// タイルカーペット-材料単位
        /// </summary>
        public byte? tc_purchase_unit
        {
            get
            {
                return this._tc_purchase_unit;
            }   // get

            set
            {
                if (this._tc_purchase_unit != value)
                {
                    this._tc_purchase_unit = value;
                    // Raising tc_purchase_unit prompts re-validation of this column only.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_purchase_unit");
                }
            }   // set
        } // プロパティ（タイルカーペット-材料単óµ

        /// <summary>
        /// タイルカーペット-作業種別
        /// </summary>
        public byte? tc_construction_type
        {
            get
            {
                return this._tc_construction_type;
            }   // get

            set
            {
                // Null is stored and flagged, then reported with E0003 on the next query.
                if (this._tc_construction_type != value)
                {
                    this._tc_construction_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_construction_type");
                }
            }   // set
        } // プロパティ（タイルカーペット-作業種Ę

        /// <summary>
        /// タイルカーペット-作業単位
        /// </summary>
        public byte? tc_construction_unit
        {
            get
            {
                return this._tc_construction_unit;
            }   // get

            set
            {
                if (this._tc_construction_unit != value)
                {
                    this._tc_construction_unit = value;
                    // Last tc setter. Its notification name matches the indexer's
                    // tc_construction_unit case.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("tc_construction_unit");
                }
            }   // set
        } // プロパティ（タイルカーペット-作業単ę

        /// <summary>
        /// クッションフロア-有効巾
        /// </summary>
        public decimal? cf_effective_width
        {
            get
            {
                return this._cf_effective_width;
            }   // get

            set
            {
                // cf_effective_width uses decimal equality, so 2.0 over 2 is not a change.
                if (this._cf_effective_width != value)
                {
                    this._cf_effective_width = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_effective_width");
                }
            }   // set
        } // プロパティ（クッションフロア-有効巾

        /// <summary>
        /// クッションフロア-購入単位
        /// </summary>
        public decimal? cf_buy_unit
        {
            get
            {
                return this._cf_buy_unit;
            }   // get

            set
            {
                if (this._cf_buy_unit != value)
                {
                    this._cf_buy_unit = value;
                    // Any decimal, including negatives, is stored here; the sign rule lives only
                    // in the validator.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_buy_unit");
                }
            }   // set
        } // プロパティ（クッションフロア-購入単位

        /// <summary>
        /// クッションフロア-リピート
        /// </summary>
        public decimal? cf_repeat
        {
            get
            {
                return this._cf_repeat;
            }   // get

            set
            {
                // A repeat of 0 is stored and passes validation.
                if (this._cf_repeat != value)
                {
                    this._cf_repeat = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_repeat");
                }
            }   // set
        } // プロパティ（クッションフロア-リピ

        /// <summary>
        /// クッションフロア-切り代
        /// </summary>
        public decimal? cf_cutting_allowance
        {
            get
            {
                return this._cf_cutting_allowance;
            }   // get

            set
            {
                if (this._cf_cutting_allowance != value)
                {
                    this._cf_cutting_allowance = value;
                    // Reverting the allowance to an earlier value leaves IsChanged true.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_cutting_allowance");
                }
            }   // set
        } // プロパティ（クッションフロア-切り代

        /// <summary>
        /// クッションフロア-販売種別
        /// </summary>
        public byte? cf_sale_type
        {
            get
            {
                return this._cf_sale_type;
            }   // get

            set
            {
                // Undefined type bytes are stored and flagged, and then reported by the validator.
                if (this._cf_sale_type != value)
                {
                    this._cf_sale_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_sale_type");
                }
            }   // set
        } // プロパティ（クッションフロア-販売種Ę

        /// <summary>
        /// クッションフロア-販売単位
        /// </summary>
        public byte? cf_sale_unit
        {
            get
            {
                return this._cf_sale_unit;
            }   // get

            set
            {
                if (this._cf_sale_unit != value)
                {
                    this._cf_sale_unit = value;
                    // Redundant assignments raise nothing.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_sale_unit");
                }
            }   // set
        } // プロパティ（クッションフロア-販売単ę

        /// <summary>
        /// クッションフロア-材料種別
        /// </summary>
        public byte? cf_purchase_type
        {
            get
            {
                return this._cf_purchase_type;
            }   // get

            set
            {
                // Store, flag and notify, in that order.
                if (this._cf_purchase_type != value)
                {
                    this._cf_purchase_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_purchase_type");
                }
            }   // set
        } // プロパティ（クッションフロア-材料種뗐

        /// <summary>
        /// クッションフロア-材料単位
        /// </summary>
        public byte? cf_purchase_unit
        {
            get
            {
                return this._cf_purchase_unit;
            }   // get

            set
            {
                if (this._cf_purchase_unit != value)
                {
                    this._cf_purchase_unit = value;
                    // Notifies cf_purchase_unit so a binding re-queries the indexer for it.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_purchase_unit");
                }
            }   // set
        } // プロパティ（クッションフロア-材料単óµ

        /// <summary>
        /// クッションフロア-作業種別
        /// </summary>
        public byte? cf_construction_type
        {
            get
            {
                return this._cf_construction_type;
            }   // get

            set
            {
                // Null over a value is a change and is flagged.
                if (this._cf_construction_type != value)
                {
                    this._cf_construction_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_construction_type");
                }
            }   // set
        } // プロパティ（クッションフロア-作業種Ę

        /// <summary>
        /// クッションフロア-作業単位
        /// </summary>
        public byte? cf_construction_unit
        {
            get
            {
                return this._cf_construction_unit;
            }   // get

            set
            {
                if (this._cf_construction_unit != value)
                {
                    this._cf_construction_unit = value;
                    // Last cf setter. The ca group that follows has only type and unit columns.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("cf_construction_unit");
                }
            }   // set
        } // プロパティ（クッションフロア-作業単ę

        /// <summary>
        /// カーペット-販売種別
        /// </summary>
        public byte? ca_sale_type
        {
            get
            {
                return this._ca_sale_type;
            }   // get

            set
            {
                // ca_sale_type stores any byte and flags the row, with membership in
                // CaCalculatingType checked only by validation.
                if (this._ca_sale_type != value)
                {
                    this._ca_sale_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("ca_sale_type");
                }
            }   // set
        } // プロパティ（カーペット-販売種Ę

        /// <summary>
        /// カーペット-販売単位
        /// </summary>
        public byte? ca_sale_unit
        {
            get
            {
                return this._ca_sale_unit;
            }   // get

            set
            {
                if (this._ca_sale_unit != value)
                {
                    this._ca_sale_unit = value;
                    // Equal values are skipped without notification.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("ca_sale_unit");
                }
            }   // set
        } // プロパティ（カーペット-販売単ę

        /// <summary>
        /// カーペット-材料種別
        /// </summary>
        public byte? ca_purchase_type
        {
            get
            {
                return this._ca_purchase_type;
            }   // get

            set
            {
                // Store, flag and notify.
                if (this._ca_purchase_type != value)
                {
                    this._ca_purchase_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("ca_purchase_type");
                }
            }   // set
        } // プロパティ（カーペット-材料種뗐

        /// <summary>
        /// カーペット-材料単位
        /// </summary>
        public byte? ca_purchase_unit
        {
            get
            {
                return this._ca_purchase_unit;
            }   // get

            set
            {
                if (this._ca_purchase_unit != value)
                {
                    this._ca_purchase_unit = value;
                    // Raising ca_purchase_unit lets a binding refresh that one column's error.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("ca_purchase_unit");
                }
            }   // set
        } // プロパティ（カーペット-材料単óµ

        /// <summary>
        /// カーペット-作業種別
        /// </summary>
        public byte? ca_construction_type
        {
            get
            {
                return this._ca_construction_type;
            }   // get

            set
            {
                // Null is accepted here, marks the row changed, and is reported with E0003 when
                // validated.
                if (this._ca_construction_type != value)
                {
                    this._ca_construction_type = value;
                    this.IsChanged = true;
                    this.RaisePropertyChanged("ca_construction_type");
                }
            }   // set
        } // プロパティ（カーペット-作業種Ę

        /// <summary>
        /// カーペット-作業単位
        /// </summary>
        public byte? ca_construction_unit
        {
            get
            {
                return this._ca_construction_unit;
            }   // get

            set
            {
                if (this._ca_construction_unit != value)
                {
                    this._ca_construction_unit = value;
                    // Last setter that sets IsChanged. The audit columns below notify but never
                    // mark the row changed.
                    this.IsChanged = true;
                    this.RaisePropertyChanged("ca_construction_unit");
                }
            }   // set
        } // プロパティ（カーペット-作業単ę

        /// <summary>
        /// 登録者ID
        /// </summary>
        public int? created_user
        {
            get
            {
                return this._created_user;
            }   // get

            // Audit columns do not set IsChanged, so filling them in does not count as an edit of
            // the row.
            set
            {
                if (this._created_user != value)
                {
                    this._created_user = value;
                    this.RaisePropertyChanged("created_user");
                }
            }   // set
        } // プロパティ（登録者I

        /// <summary>
        /// 登録ï
        /// </summary>
        public DateTime? created_at
        {
            get
            {
                return this._created_at;
            }   // get

            set
            {
                // Nullable DateTime comparison is lifted, so two equal timestamps, or null over
                // null, skip the assignment and notification.
                if (this._created_at != value)
                {
                    this._created_at = value;
                    this.RaisePropertyChanged("created_at");
                }
            }   // set
        } // プロパティ（登録

        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get
            {
                return this._updated_user;
            }   // get

            // Like created_user, this only notifies and is not validated.
            set
            {
                if (this._updated_user != value)
                {
                    this._updated_user = value;
                    this.RaisePropertyChanged("updated_user");
                }
            }   // set
        } // プロパティ（更新者I

        /// <summary>
        /// 更新ï
        /// </summary>
        public DateTime? updated_at
        {
            get
            {
                return this._updated_at;
            }   // get

            set
            {
                // A different timestamp raises updated_at only, and leaves IsChanged as it was.
                if (this._updated_at != value)
                {
                    this._updated_at = value;
                    this.RaisePropertyChanged("updated_at");
                }
            }   // set
        } // プロパティ（更新

        /// <summary>
        /// 削除
        /// </summary>
        public DateTime? deleted_at
        {
            get
            {
                return this._deleted_at;
            }   // get

            set
            {
                // Setting deleted_at notifies but changes neither IsChanged nor any validation
                // result, since no validator reads it.
                if (this._deleted_at != value)
                {
                    this._deleted_at = value;
                    this.RaisePropertyChanged("deleted_at");
                }
            }   // set
        } // プロパティ（削除
        #endregion
        #region Gridのスタイル管理

        /// <summary>
        /// Public so a grid or view model can read, bind or reset the flag. Inside this class it is
        /// only ever set to true, by the material-column setters, and never by id, m_contract_id or
        /// the audit columns.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return this._IsChanged;
            }   // get

            set
            {
                // Assigning the current value raises nothing. A material setter therefore triggers
                // an IsChanged notification only on the first edit after the flag was false.
                if (this._IsChanged != value)
                {
                    this._IsChanged = value;
                    // The name string must match the property name for bindings on IsChanged to
                    // refresh.
                    this.RaisePropertyChanged("IsChanged");
                }
            }   // set
        }

        #endregion
        #endregion
    }
}
