/*
 * Turns stored numeric codes into display text. Each property reads one nullable byte code, treats
 * null or zero as "nothing chosen" and returns an empty string, and otherwise casts the byte to an
 * enum and asks EnumDisplayName.GetName for its label. Codes come in groups that share a prefix
 * (Cr, Bb, Pt, Tc, Cf, Ca), and each group reads through its own pair of enums: one for the type
 * code and one for the unit code. No getter stores anything, so each read reflects the code's
 * value at that moment and no call order is needed.
 */
using System.Data.SqlClient;
using PeldeRel.Models;
using PeldeRel.Enums;
using static PeldeRel.Enums.Dlengths;

namespace PeldeRel.Models
{
    /// <summary>
    /// Holds no state of its own: every member is a computed read-only string that pairs one code
    /// with one enum, so adding a code means copying the guard, cast and lookup with the enum pair
    /// of the matching prefix.
    /// </summary>
    public class m_lengths_detail : m_lengths
    {
        //販売見積書 支払区分名
        public string CrSaleTypeName
        { get
            {
                // Folding null into 0 lets one test reject both cases: null gives 0 and 0 gives 0,
                // so both return an empty string, while a stored 2 passes and is looked up. The
                // enum member for 0, if one exists, is therefore never shown through these
                // getters.
                if ((cr_sale_type ?? 0) != 0)
                { 
                    // Reading Value cannot throw here, because the guard has already ruled out
                    // null.
                    byte value = cr_sale_type.Value;
                    // An enum cast from a byte is never checked against the declared members, so
                    // any stored code from 1 to 255 reaches GetName. For example, 3 becomes
                    // (CrCalculatingType)3 whether or not such a member is declared, and the text
                    // returned for an undeclared value depends on GetName.
                    return EnumDisplayName.GetName(((CrCalculatingType)value));
                } else
                {
                    // Returning an empty string rather than null means callers can concatenate or
                    // bind the result without a null check.
                    return string.Empty;
                }
            }
        }
        //販売見積書 支払単位名
        public string CrSaleUnitName
        {
            get
            {
                // The unit code reads through CrCalculatingUnit, not the type enum, so the same
                // byte can name different things. A 1 stored here and a 1 stored in cr_sale_type
                // are looked up in two separate enums.
                if ((cr_sale_unit ?? 0) != 0)
                {
                    byte value = cr_sale_unit.Value;
                    return EnumDisplayName.GetName(((CrCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入見積書 支払区分名
        public string CrPurchaseTypeName
        {
            get
            {
                if ((cr_purchase_type ?? 0) != 0)
                {
                    byte value = cr_purchase_type.Value;
                    // The purchase type code reuses CrCalculatingType, so within the Cr prefix a
                    // given type code yields the same label for sale, purchase and construction.
                    return EnumDisplayName.GetName(((CrCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入見積書 支払単位
        public string CrPurchaseUnitName
        {
            get
            {
                if ((cr_purchase_unit ?? 0) != 0)
                {
                    byte value = cr_purchase_unit.Value;
                    // Same pattern as the sale unit: a null or zero cr_purchase_unit gives an
                    // empty string, and any other byte goes through CrCalculatingUnit.
                    return EnumDisplayName.GetName(((CrCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //工事見積書  支払区分名
        public string CrConstructionTypeName
        {
            get
            {
                if ((cr_construction_type ?? 0) != 0)
                {
                    byte value = cr_construction_type.Value;
                    // The construction type code follows the same rule: 0 or null yields an empty
                    // string, and a nonzero value is shown through CrCalculatingType like the sale
                    // and purchase type codes.
                    return EnumDisplayName.GetName(((CrCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //工事見積書  支払単位名
        public string CrConstructionUnitName
        {
            get
            {
                if ((cr_construction_unit ?? 0) != 0)
                {
                    byte value = cr_construction_unit.Value;
                    return EnumDisplayName.GetName(((CrCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //販売叉請合見積書  支払区分名
        public string BbSaleTypeName
        {
            get
            {
                if ((bb_sale_type ?? 0) != 0)
                {
                    byte value = bb_sale_type.Value;
                    // From here the Bb codes switch to their own enums. A Bb code is never read
                    // through the Cr enums, so the same byte can carry a different label under
                    // each prefix.
                    return EnumDisplayName.GetName(((BbCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //販売叉請合見積書 支払単位名
        public string BbSaleUnitName
        {
            get
            {
                if ((bb_sale_unit ?? 0) != 0)
                {
                    byte value = bb_sale_unit.Value;
                    // Unit codes under Bb use BbCalculatingUnit, following the same split between
                    // type and unit enums as the Cr group.
                    return EnumDisplayName.GetName(((BbCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入叉請合見積書 支払区分名
        public string BbPurchaseTypeName
        {
            get
            {
                if ((bb_purchase_type ?? 0) != 0)
                {
                    byte value = bb_purchase_type.Value;
                    // The purchase type name shares BbCalculatingType with the sale type name, so
                    // the two getters agree whenever their stored bytes match.
                    return EnumDisplayName.GetName(((BbCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入叉請合見積書 支払単位
        public string BbPurchaseUnitName
        {
            get
            {
                if ((bb_purchase_unit ?? 0) != 0)
                {
                    byte value = bb_purchase_unit.Value;
                    return EnumDisplayName.GetName(((BbCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //工事叉請合見積書 支払区分名
        public string BbConstructionTypeName
        {
            get
            {
                if ((bb_construction_type ?? 0) != 0)
                {
                    byte value = bb_construction_type.Value;
                    // The getter recomputes on every read. Changing bb_construction_type and then
                    // reading this property again returns the label for the new code.
                    return EnumDisplayName.GetName(((BbCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //工事叉請合見積書  支払単位名
        public string BbConstructionUnitName
        {
            get
            {
                if ((bb_construction_unit ?? 0) != 0)
                {
                    byte value = bb_construction_unit.Value;
                    return EnumDisplayName.GetName(((BbCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //販売貸し手見積書  支払区分名
        public string PtSaleTypeName
        {
            get
            {
                if ((pt_sale_type ?? 0) != 0)
                {
                    byte value = pt_sale_type.Value;
                    // The Pt codes read through PtCalculatingType and PtCalculatingUnit. Mixing in
                    // another prefix's enum here would cast without error and quietly produce the
                    // wrong label.
                    return EnumDisplayName.GetName(((PtCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //販売貸し手見積書 支払単位名
        public string PtSaleUnitName
        {
            get
            {
                if ((pt_sale_unit ?? 0) != 0)
                {
                    byte value = pt_sale_unit.Value;
                    return EnumDisplayName.GetName(((PtCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入貸し手見積書 支払区分名
        public string PtPurchaseTypeName
        {
            get
            {
                if ((pt_purchase_type ?? 0) != 0)
                {
                    byte value = pt_purchase_type.Value;
                    // Within the Pt group, the purchase type is looked up in the same enum as the
                    // sale and construction types.
                    return EnumDisplayName.GetName(((PtCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入貸し手見積書 支払単位
        public string PtPurchaseUnitName
        {
            get
            {
                if ((pt_purchase_unit ?? 0) != 0)
                {
                    byte value = pt_purchase_unit.Value;
                    return EnumDisplayName.GetName(((PtCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //貸し手工事見積書 支払区分名
        public string PtConstructionTypeName
        {
            get
            {
                if ((pt_construction_type ?? 0) != 0)
                {
                    byte value = pt_construction_type.Value;
                    return EnumDisplayName.GetName(((PtCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //貸し手工事見積書  支払単位名
        public string PtConstructionUnitName
        {
            get
            {
                if ((pt_construction_unit ?? 0) != 0)
                {
                    byte value = pt_construction_unit.Value;
                    // The last Pt unit getter keeps the same zero guard, so an unset construction
                    // unit code appears as blank text, not as a label.
                    return EnumDisplayName.GetName(((PtCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //販売発注書  支払区分名
        public string TcSaleTypeName
        {
            get
            {
                if ((tc_sale_type ?? 0) != 0)
                {
                    byte value = tc_sale_type.Value;
                    // The Tc codes use TcCalculatingType and TcCalculatingUnit, with the same
                    // null-or-zero rule for empty output.
                    return EnumDisplayName.GetName(((TcCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //販売発注書 支払単位名
        public string TcSaleUnitName
        {
            get
            {
                if ((tc_sale_unit ?? 0) != 0)
                {
                    byte value = tc_sale_unit.Value;
                    return EnumDisplayName.GetName(((TcCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入発注書 支払区分名
        public string TcPurchaseTypeName
        {
            get
            {
                if ((tc_purchase_type ?? 0) != 0)
                {
                    byte value = tc_purchase_type.Value;
                    // A stored tc_purchase_type of 0 and one of null give the same result, an
                    // empty string, so callers cannot tell the two apart through this property.
                    return EnumDisplayName.GetName(((TcCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //仕入発注書 支払単位
        public string TcPurchaseUnitName
        {
            get
            {
                if ((tc_purchase_unit ?? 0) != 0)
                {
                    byte value = tc_purchase_unit.Value;
                    return EnumDisplayName.GetName(((TcCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //工事発注書 支払区分名
        public string TcConstructionTypeName
        {
            get
            {
                if ((tc_construction_type ?? 0) != 0)
                {
                    byte value = tc_construction_type.Value;
                    // The construction type code under Tc shares TcCalculatingType with the sale
                    // and purchase getters above.
                    return EnumDisplayName.GetName(((TcCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //工事発注書  支払単位名
        public string TcConstructionUnitName
        {
            get
            {
                if ((tc_construction_unit ?? 0) != 0)
                {
                    byte value = tc_construction_unit.Value;
                    return EnumDisplayName.GetName(((TcCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //建設業専用見積書  支払区分名
        public string CfSaleTypeName
        {
            get
            {
                if ((cf_sale_type ?? 0) != 0)
                {
                    byte value = cf_sale_type.Value;
                    // The Cf codes read through CfCalculatingType and CfCalculatingUnit. Only the
                    // enum pair changes from the earlier groups; the guard and lookup stay the
                    // same.
                    return EnumDisplayName.GetName(((CfCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //建設業専用見積書 支払単位名
        public string CfSaleUnitName
        {
            get
            {
                if ((cf_sale_unit ?? 0) != 0)
                {
                    byte value = cf_sale_unit.Value;
                    return EnumDisplayName.GetName(((CfCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //建設業専用仕入見積書 支払区分名
        public string CfPurchaseTypeName
        {
            get
            {
                if ((cf_purchase_type ?? 0) != 0)
                {
                    byte value = cf_purchase_type.Value;
                    // The purchase type under Cf reuses CfCalculatingType, matching the sale type
                    // getter's lookup.
                    return EnumDisplayName.GetName(((CfCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //建設業専用仕入見積書 支払単位
        public string CfPurchaseUnitName
        {
            get
            {
                if ((cf_purchase_unit ?? 0) != 0)
                {
                    byte value = cf_purchase_unit.Value;
                    return EnumDisplayName.GetName(((CfCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //建設業専用工事見積書 支払区分名
        public string CfConstructionTypeName
        {
            get
            {
                if ((cf_construction_type ?? 0) != 0)
                {
                    byte value = cf_construction_type.Value;
                    // For example, a cf_construction_type of 4 is cast to (CfCalculatingType)4,
                    // and GetName supplies the text; a null code returns an empty string before
                    // any cast.
                    return EnumDisplayName.GetName(((CfCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //建設業専用工事見積書   支払単位名
        public string CfConstructionUnitName
        {
            get
            {
                if ((cf_construction_unit ?? 0) != 0)
                {
                    byte value = cf_construction_unit.Value;
                    return EnumDisplayName.GetName(((CfCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //社会レッスン用見積書  支払区分名
        public string CaSaleTypeName
        {
            get
            {
                if ((ca_sale_type ?? 0) != 0)
                {
                    byte value = ca_sale_type.Value;
                    // The Ca codes are the last group and read through CaCalculatingType and
                    // CaCalculatingUnit.
                    return EnumDisplayName.GetName(((CaCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //社会レッスン用見積書 支払単位名
        public string CaSaleUnitName
        {
            get
            {
                if ((ca_sale_unit ?? 0) != 0)
                {
                    byte value = ca_sale_unit.Value;
                    return EnumDisplayName.GetName(((CaCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //社会レッスン用仕入見積書 支払区分名
        public string CaPurchaseTypeName
        {
            get
            {
                if ((ca_purchase_type ?? 0) != 0)
                {
                    byte value = ca_purchase_type.Value;
                    return EnumDisplayName.GetName(((CaCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //社会レッスン用仕入見積書 支払単位
        public string CaPurchaseUnitName
        {
            get
            {
                if ((ca_purchase_unit ?? 0) != 0)
                {
                    byte value = ca_purchase_unit.Value;
                    // Like every unit getter, this one uses the unit enum of its own prefix, here
                    // CaCalculatingUnit, not the type enum.
                    return EnumDisplayName.GetName(((CaCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }

        //社会レッスン用工事見積書 支払区分名
        public string CaConstructionTypeName
        {
            get
            {
                if ((ca_construction_type ?? 0) != 0)
                {
                    byte value = ca_construction_type.Value;
                    return EnumDisplayName.GetName(((CaCalculatingType)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
        //社会レッスン用工事見積書   支払単位名
        public string CaConstructionUnitName
        {
            get
            {
                if ((ca_construction_unit ?? 0) != 0)
                {
                    byte value = ca_construction_unit.Value;
                    // The final getter follows the same shape as all the others: guard against
                    // null or zero, cast the byte to CaCalculatingUnit, then return GetName's
                    // text.
                    return EnumDisplayName.GetName(((CaCalculatingUnit)value));
                } else
                {
                    return string.Empty;
                }
            }
        }
    }
}
