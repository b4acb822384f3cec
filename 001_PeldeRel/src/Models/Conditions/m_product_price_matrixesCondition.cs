/*
 * Backs an editable 8 by 8 price grid on top of m_product_price_matrixes. Eight column labels and
 * eight row labels name the grid. Eight row strings hold the grid rows as comma-separated text,
 * and sixty-four nullable decimal cells hold the parsed numbers. Cells get values from the row
 * strings only when SplitPriceMatrxies runs. The IsRowEnabled flags mark a cell as enterable from
 * its row and column labels, IsEmpty looks for content in either form, and DeepCopy clones the
 * object. Every method finds properties by building their names and reading them through
 * reflection, so the property names are part of how the code works.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Models;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 商品価格表の入力条件
    /// </summary>
    public class m_product_price_matrixesCondition : m_product_price_matrixes
    {
        /// <summary>
        /// Label of grid column 1. IsCellEnabled finds it by the name "col_item_name" plus the
        /// column number, so a renamed property makes GetProperty return null and the following
        /// GetValue throw a NullReferenceException.
        /// </summary>
        private string _col_item_name1;
        public string col_item_name1
        {
            get { return _col_item_name1; }
            set
            {
                // Assigning the same text raises nothing. Null and an empty string count as
                // different here, although IsCellEnabled treats both as a missing label.
                if (_col_item_name1 == value) return;
                _col_item_name1 = value;
                // Only this property is announced. Nothing in this class announces the
                // IsRowEnabled flags that read this label, so a bound view sees new enabled states
                // only when it reads them again.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Labels for columns 2 to 8 repeat the column 1 pattern; the suffix is the column number
        /// that IsCellEnabled appends.
        /// </summary>
        private string _col_item_name2;
        public string col_item_name2
        {
            get { return _col_item_name2; }
            set
            {
                if (_col_item_name2 == value) return;
                _col_item_name2 = value;
                RaisePropertyChanged();
            }
        }

        private string _col_item_name3;
        public string col_item_name3
        {
            get { return _col_item_name3; }
            set
            {
                if (_col_item_name3 == value) return;
                _col_item_name3 = value;
                RaisePropertyChanged();
            }
        }

        private string _col_item_name4;
        public string col_item_name4
        {
            get { return _col_item_name4; }
            set
            {
                if (_col_item_name4 == value) return;
                _col_item_name4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Label of column 5; clearing it makes cell 5 in every row read as disabled the next time
        /// the flags are read.
        /// </summary>
        private string _col_item_name5;
        public string col_item_name5
        {
            get { return _col_item_name5; }
            set
            {
                if (_col_item_name5 == value) return;
                _col_item_name5 = value;
                RaisePropertyChanged();
            }
        }

        private string _col_item_name6;
        public string col_item_name6
        {
            get { return _col_item_name6; }
            set
            {
                if (_col_item_name6 == value) return;
                _col_item_name6 = value;
                RaisePropertyChanged();
            }
        }

        private string _col_item_name7;
        public string col_item_name7
        {
            get { return _col_item_name7; }
            set
            {
                if (_col_item_name7 == value) return;
                _col_item_name7 = value;
                RaisePropertyChanged();
            }
        }

        private string _col_item_name8;
        public string col_item_name8
        {
            get { return _col_item_name8; }
            set
            {
                if (_col_item_name8 == value) return;
                _col_item_name8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Raw text of grid row 1, for example "100,,250", which SplitPriceMatrxies turns into
        /// row1_1 to row1_8. Setting this property does not touch the cells, so the row string and
        /// the cells can disagree until the next split.
        /// </summary>
        private string _row1;
        /// <summary>
        /// 価格表行1（カンマ区切り）
        /// </summary>
        public string row1
        {
            get { return _row1; }
            set
            {
                // Any change of text raises a notification, even a change such as "100" to "100,"
                // that parses to the same cells.
                if (_row1 == value) return;
                _row1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Parsed number for row 1, column 1. Null means blank text, text that decimal.TryParse
        /// rejected, or a value never set. SplitPriceMatrxies and IsEmpty reach this property
        /// through the name pattern "row{row}_{col}", so the name must keep that form.
        /// </summary>
        private decimal? _row1_1;
        public decimal? row1_1
        {
            get { return _row1_1; }
            set
            {
                // Decimal equality is numeric. With 1.0 stored, assigning 1.00 compares equal, so
                // the setter returns early and the stored value stays 1.0.
                if (_row1_1 == value) return;
                _row1_1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Columns 2 to 8 of row 1 follow the same pattern as row1_1.
        /// </summary>
        private decimal? _row1_2;
        public decimal? row1_2
        {
            get { return _row1_2; }
            set
            {
                if (_row1_2 == value) return;
                _row1_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row1_3;
        public decimal? row1_3
        {
            get { return _row1_3; }
            set
            {
                if (_row1_3 == value) return;
                _row1_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row1_4;
        public decimal? row1_4
        {
            get { return _row1_4; }
            set
            {
                if (_row1_4 == value) return;
                _row1_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row1_5;
        public decimal? row1_5
        {
            get { return _row1_5; }
            set
            {
                if (_row1_5 == value) return;
                _row1_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row1_6;
        public decimal? row1_6
        {
            get { return _row1_6; }
            set
            {
                if (_row1_6 == value) return;
                _row1_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row1_7;
        public decimal? row1_7
        {
            get { return _row1_7; }
            set
            {
                if (_row1_7 == value) return;
                _row1_7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Last cell of row 1. It gets a number only when row1 has at least eight parts and the
        /// eighth part parses.
        /// </summary>
        private decimal? _row1_8;
        public decimal? row1_8
        {
            get { return _row1_8; }
            set
            {
                if (_row1_8 == value) return;
                _row1_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text of grid row 2, split into row2_1 to row2_8 in the same way as row 1.
        /// </summary>
        private string _row2;
        /// <summary>
        /// 価格表行2（カンマ区切り）
        /// </summary>
        public string row2
        {
            get { return _row2; }
            set
            {
                if (_row2 == value) return;
                _row2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsRowEnabled2_1 reports this cell as enterable only when both row_item_name2 and
        /// col_item_name1 hold text; the property itself accepts any value.
        /// </summary>
        private decimal? _row2_1;
        public decimal? row2_1
        {
            get { return _row2_1; }
            set
            {
                if (_row2_1 == value) return;
                _row2_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row2_2;
        public decimal? row2_2
        {
            get { return _row2_2; }
            set
            {
                if (_row2_2 == value) return;
                _row2_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row2_3;
        public decimal? row2_3
        {
            get { return _row2_3; }
            set
            {
                if (_row2_3 == value) return;
                _row2_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row2_4;
        public decimal? row2_4
        {
            get { return _row2_4; }
            set
            {
                if (_row2_4 == value) return;
                _row2_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row2_5;
        public decimal? row2_5
        {
            get { return _row2_5; }
            set
            {
                if (_row2_5 == value) return;
                _row2_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row2_6;
        public decimal? row2_6
        {
            get { return _row2_6; }
            set
            {
                if (_row2_6 == value) return;
                _row2_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row2_7;
        public decimal? row2_7
        {
            get { return _row2_7; }
            set
            {
                if (_row2_7 == value) return;
                _row2_7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Last cell of row 2; after a split it is null whenever row2 has fewer than eight parts.
        /// </summary>
        private decimal? _row2_8;
        public decimal? row2_8
        {
            get { return _row2_8; }
            set
            {
                if (_row2_8 == value) return;
                _row2_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text of grid row 3, feeding row3_1 to row3_8 through SplitPriceMatrxies.
        /// </summary>
        private string _row3;
        /// <summary>
        /// 価格表行3（カンマ区切り）
        /// </summary>
        public string row3
        {
            get { return _row3; }
            set
            {
                if (_row3 == value) return;
                _row3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_1;
        public decimal? row3_1
        {
            get { return _row3_1; }
            set
            {
                if (_row3_1 == value) return;
                _row3_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_2;
        public decimal? row3_2
        {
            get { return _row3_2; }
            set
            {
                if (_row3_2 == value) return;
                _row3_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_3;
        public decimal? row3_3
        {
            get { return _row3_3; }
            set
            {
                if (_row3_3 == value) return;
                _row3_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_4;
        public decimal? row3_4
        {
            get { return _row3_4; }
            set
            {
                if (_row3_4 == value) return;
                _row3_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_5;
        public decimal? row3_5
        {
            get { return _row3_5; }
            set
            {
                if (_row3_5 == value) return;
                _row3_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_6;
        public decimal? row3_6
        {
            get { return _row3_6; }
            set
            {
                if (_row3_6 == value) return;
                _row3_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_7;
        public decimal? row3_7
        {
            get { return _row3_7; }
            set
            {
                if (_row3_7 == value) return;
                _row3_7 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row3_8;
        public decimal? row3_8
        {
            get { return _row3_8; }
            set
            {
                if (_row3_8 == value) return;
                _row3_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text of grid row 4, feeding row4_1 to row4_8 through SplitPriceMatrxies.
        /// </summary>
        private string _row4;
        /// <summary>
        /// 価格表行4（カンマ区切り）
        /// </summary>
        public string row4
        {
            get { return _row4; }
            set
            {
                if (_row4 == value) return;
                _row4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_1;
        public decimal? row4_1
        {
            get { return _row4_1; }
            set
            {
                if (_row4_1 == value) return;
                _row4_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_2;
        public decimal? row4_2
        {
            get { return _row4_2; }
            set
            {
                if (_row4_2 == value) return;
                _row4_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_3;
        public decimal? row4_3
        {
            get { return _row4_3; }
            set
            {
                if (_row4_3 == value) return;
                _row4_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_4;
        public decimal? row4_4
        {
            get { return _row4_4; }
            set
            {
                if (_row4_4 == value) return;
                _row4_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_5;
        public decimal? row4_5
        {
            get { return _row4_5; }
            set
            {
                if (_row4_5 == value) return;
                _row4_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_6;
        public decimal? row4_6
        {
            get { return _row4_6; }
            set
            {
                if (_row4_6 == value) return;
                _row4_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_7;
        public decimal? row4_7
        {
            get { return _row4_7; }
            set
            {
                if (_row4_7 == value) return;
                _row4_7 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row4_8;
        public decimal? row4_8
        {
            get { return _row4_8; }
            set
            {
                if (_row4_8 == value) return;
                _row4_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text of grid row 5, feeding row5_1 to row5_8 through SplitPriceMatrxies.
        /// </summary>
        private string _row5;
        /// <summary>
        /// 価格表行5（カンマ区切り）
        /// </summary>
        public string row5
        {
            get { return _row5; }
            set
            {
                if (_row5 == value) return;
                _row5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_1;
        public decimal? row5_1
        {
            get { return _row5_1; }
            set
            {
                if (_row5_1 == value) return;
                _row5_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_2;
        public decimal? row5_2
        {
            get { return _row5_2; }
            set
            {
                if (_row5_2 == value) return;
                _row5_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_3;
        public decimal? row5_3
        {
            get { return _row5_3; }
            set
            {
                if (_row5_3 == value) return;
                _row5_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_4;
        public decimal? row5_4
        {
            get { return _row5_4; }
            set
            {
                if (_row5_4 == value) return;
                _row5_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_5;
        public decimal? row5_5
        {
            get { return _row5_5; }
            set
            {
                if (_row5_5 == value) return;
                _row5_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_6;
        public decimal? row5_6
        {
            get { return _row5_6; }
            set
            {
                if (_row5_6 == value) return;
                _row5_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_7;
        public decimal? row5_7
        {
            get { return _row5_7; }
            set
            {
                if (_row5_7 == value) return;
                _row5_7 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row5_8;
        public decimal? row5_8
        {
            get { return _row5_8; }
            set
            {
                if (_row5_8 == value) return;
                _row5_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text of grid row 6, feeding row6_1 to row6_8 through SplitPriceMatrxies.
        /// </summary>
        private string _row6;
        /// <summary>
        /// 価格表行6（カンマ区切り）
        /// </summary>
        public string row6
        {
            get { return _row6; }
            set
            {
                if (_row6 == value) return;
                _row6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_1;
        public decimal? row6_1
        {
            get { return _row6_1; }
            set
            {
                if (_row6_1 == value) return;
                _row6_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_2;
        public decimal? row6_2
        {
            get { return _row6_2; }
            set
            {
                if (_row6_2 == value) return;
                _row6_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_3;
        public decimal? row6_3
        {
            get { return _row6_3; }
            set
            {
                if (_row6_3 == value) return;
                _row6_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_4;
        public decimal? row6_4
        {
            get { return _row6_4; }
            set
            {
                if (_row6_4 == value) return;
                _row6_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_5;
        public decimal? row6_5
        {
            get { return _row6_5; }
            set
            {
                if (_row6_5 == value) return;
                _row6_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_6;
        public decimal? row6_6
        {
            get { return _row6_6; }
            set
            {
                if (_row6_6 == value) return;
                _row6_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_7;
        public decimal? row6_7
        {
            get { return _row6_7; }
            set
            {
                if (_row6_7 == value) return;
                _row6_7 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row6_8;
        public decimal? row6_8
        {
            get { return _row6_8; }
            set
            {
                if (_row6_8 == value) return;
                _row6_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text of grid row 7, feeding row7_1 to row7_8 through SplitPriceMatrxies.
        /// </summary>
        private string _row7;
        /// <summary>
        /// 価格表行7（カンマ区切り）
        /// </summary>
        public string row7
        {
            get { return _row7; }
            set
            {
                if (_row7 == value) return;
                _row7 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_1;
        public decimal? row7_1
        {
            get { return _row7_1; }
            set
            {
                if (_row7_1 == value) return;
                _row7_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_2;
        public decimal? row7_2
        {
            get { return _row7_2; }
            set
            {
                if (_row7_2 == value) return;
                _row7_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_3;
        public decimal? row7_3
        {
            get { return _row7_3; }
            set
            {
                if (_row7_3 == value) return;
                _row7_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_4;
        public decimal? row7_4
        {
            get { return _row7_4; }
            set
            {
                if (_row7_4 == value) return;
                _row7_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_5;
        public decimal? row7_5
        {
            get { return _row7_5; }
            set
            {
                if (_row7_5 == value) return;
                _row7_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_6;
        public decimal? row7_6
        {
            get { return _row7_6; }
            set
            {
                if (_row7_6 == value) return;
                _row7_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_7;
        public decimal? row7_7
        {
            get { return _row7_7; }
            set
            {
                if (_row7_7 == value) return;
                _row7_7 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row7_8;
        public decimal? row7_8
        {
            get { return _row7_8; }
            set
            {
                if (_row7_8 == value) return;
                _row7_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Last row string. SplitPriceMatrxies and IsEmpty loop over rows 1 to 8 only, so a further
        /// row would also need those loop bounds raised and a new set of IsRowEnabled flags.
        /// </summary>
        private string _row8;
        /// <summary>
        /// 価格表行8（カンマ区切り）
        /// </summary>
        public string row8
        {
            get { return _row8; }
            set
            {
                if (_row8 == value) return;
                _row8 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_1;
        public decimal? row8_1
        {
            get { return _row8_1; }
            set
            {
                if (_row8_1 == value) return;
                _row8_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_2;
        public decimal? row8_2
        {
            get { return _row8_2; }
            set
            {
                if (_row8_2 == value) return;
                _row8_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_3;
        public decimal? row8_3
        {
            get { return _row8_3; }
            set
            {
                if (_row8_3 == value) return;
                _row8_3 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_4;
        public decimal? row8_4
        {
            get { return _row8_4; }
            set
            {
                if (_row8_4 == value) return;
                _row8_4 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_5;
        public decimal? row8_5
        {
            get { return _row8_5; }
            set
            {
                if (_row8_5 == value) return;
                _row8_5 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_6;
        public decimal? row8_6
        {
            get { return _row8_6; }
            set
            {
                if (_row8_6 == value) return;
                _row8_6 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _row8_7;
        public decimal? row8_7
        {
            get { return _row8_7; }
            set
            {
                if (_row8_7 == value) return;
                _row8_7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Corner cell where row 8 meets column 8; it is the last cell SplitPriceMatrxies writes
        /// and the last cell IsEmpty checks.
        /// </summary>
        private decimal? _row8_8;
        public decimal? row8_8
        {
            get { return _row8_8; }
            set
            {
                if (_row8_8 == value) return;
                _row8_8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Label of grid row 1. IsCellEnabled reads it by the name "row_item_name" plus the row
        /// number, and together with a column label it decides whether each of the eight cells in
        /// row 1 is enterable.
        /// </summary>
        private string _row_item_name1;
        public string row_item_name1
        {
            get { return _row_item_name1; }
            set
            {
                // Same value check as the column labels: null and empty are distinct values here,
                // yet both leave the cells of this row disabled.
                if (_row_item_name1 == value) return;
                _row_item_name1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Labels for rows 2 to 8 follow the row 1 pattern.
        /// </summary>
        private string _row_item_name2;
        public string row_item_name2
        {
            get { return _row_item_name2; }
            set
            {
                if (_row_item_name2 == value) return;
                _row_item_name2 = value;
                RaisePropertyChanged();
            }
        }

        private string _row_item_name3;
        public string row_item_name3
        {
            get { return _row_item_name3; }
            set
            {
                if (_row_item_name3 == value) return;
                _row_item_name3 = value;
                RaisePropertyChanged();
            }
        }

        private string _row_item_name4;
        public string row_item_name4
        {
            get { return _row_item_name4; }
            set
            {
                if (_row_item_name4 == value) return;
                _row_item_name4 = value;
                RaisePropertyChanged();
            }
        }

        private string _row_item_name5;
        public string row_item_name5
        {
            get { return _row_item_name5; }
            set
            {
                if (_row_item_name5 == value) return;
                _row_item_name5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Label of row 6; clearing it makes IsRowEnabled6_1 to IsRowEnabled6_8 all false at their
        /// next read.
        /// </summary>
        private string _row_item_name6;
        public string row_item_name6
        {
            get { return _row_item_name6; }
            set
            {
                if (_row_item_name6 == value) return;
                _row_item_name6 = value;
                RaisePropertyChanged();
            }
        }

        private string _row_item_name7;
        public string row_item_name7
        {
            get { return _row_item_name7; }
            set
            {
                if (_row_item_name7 == value) return;
                _row_item_name7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Label of the last row; it gates the cells row8_1 to row8_8.
        /// </summary>
        private string _row_item_name8;
        public string row_item_name8
        {
            get { return _row_item_name8; }
            set
            {
                if (_row_item_name8 == value) return;
                _row_item_name8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// セル（行R・列C）の入力可否：行と列の両方に項目名があるセルだけ入力できる（保存時、入力できないセルは空で送る）
        /// </summary>
        private bool IsCellEnabled(int row, int col)
        {
            // Both labels must be non-empty for true. For example, row_item_name2 = "A" and
            // col_item_name5 = "" give false for cell 2,5. A label of only spaces counts as
            // present, because IsNullOrEmpty does not trim. A row or column outside 1 to 8 finds
            // no property, so GetProperty returns null and GetValue throws a
            // NullReferenceException. The && short-circuits, so when the row label is missing the
            // column label is never read.
            return !string.IsNullOrEmpty(GetType().GetProperty("row_item_name" + row).GetValue(this) as string)
                && !string.IsNullOrEmpty(GetType().GetProperty("col_item_name" + col).GetValue(this) as string);
        }
        /// <summary>
        /// Sixty-four flags, one per cell, named by row number and then column number, so
        /// IsRowEnabled1_2 is row 1, column 2. Each read runs IsCellEnabled again with two
        /// reflection lookups. The flags store nothing and raise no change notification of their
        /// own.
        /// </summary>
        public bool IsRowEnabled1_1 => IsCellEnabled(1, 1);
        public bool IsRowEnabled1_2 => IsCellEnabled(1, 2);
        public bool IsRowEnabled1_3 => IsCellEnabled(1, 3);
        public bool IsRowEnabled1_4 => IsCellEnabled(1, 4);
        public bool IsRowEnabled1_5 => IsCellEnabled(1, 5);
        public bool IsRowEnabled1_6 => IsCellEnabled(1, 6);
        public bool IsRowEnabled1_7 => IsCellEnabled(1, 7);
        public bool IsRowEnabled1_8 => IsCellEnabled(1, 8);
        public bool IsRowEnabled2_1 => IsCellEnabled(2, 1);
        public bool IsRowEnabled2_2 => IsCellEnabled(2, 2);
        public bool IsRowEnabled2_3 => IsCellEnabled(2, 3);
        public bool IsRowEnabled2_4 => IsCellEnabled(2, 4);
        public bool IsRowEnabled2_5 => IsCellEnabled(2, 5);
        public bool IsRowEnabled2_6 => IsCellEnabled(2, 6);
        public bool IsRowEnabled2_7 => IsCellEnabled(2, 7);
        public bool IsRowEnabled2_8 => IsCellEnabled(2, 8);
        public bool IsRowEnabled3_1 => IsCellEnabled(3, 1);
        public bool IsRowEnabled3_2 => IsCellEnabled(3, 2);
        public bool IsRowEnabled3_3 => IsCellEnabled(3, 3);
        public bool IsRowEnabled3_4 => IsCellEnabled(3, 4);
        public bool IsRowEnabled3_5 => IsCellEnabled(3, 5);
        public bool IsRowEnabled3_6 => IsCellEnabled(3, 6);
        public bool IsRowEnabled3_7 => IsCellEnabled(3, 7);
        public bool IsRowEnabled3_8 => IsCellEnabled(3, 8);
        public bool IsRowEnabled4_1 => IsCellEnabled(4, 1);
        public bool IsRowEnabled4_2 => IsCellEnabled(4, 2);
        public bool IsRowEnabled4_3 => IsCellEnabled(4, 3);
        public bool IsRowEnabled4_4 => IsCellEnabled(4, 4);
        public bool IsRowEnabled4_5 => IsCellEnabled(4, 5);
        public bool IsRowEnabled4_6 => IsCellEnabled(4, 6);
        public bool IsRowEnabled4_7 => IsCellEnabled(4, 7);
        public bool IsRowEnabled4_8 => IsCellEnabled(4, 8);
        /// <summary>
        /// Row 5 starts here. All flags in one row share the row label and differ only in the
        /// column label.
        /// </summary>
        public bool IsRowEnabled5_1 => IsCellEnabled(5, 1);
        public bool IsRowEnabled5_2 => IsCellEnabled(5, 2);
        public bool IsRowEnabled5_3 => IsCellEnabled(5, 3);
        public bool IsRowEnabled5_4 => IsCellEnabled(5, 4);
        public bool IsRowEnabled5_5 => IsCellEnabled(5, 5);
        public bool IsRowEnabled5_6 => IsCellEnabled(5, 6);
        public bool IsRowEnabled5_7 => IsCellEnabled(5, 7);
        public bool IsRowEnabled5_8 => IsCellEnabled(5, 8);
        public bool IsRowEnabled6_1 => IsCellEnabled(6, 1);
        public bool IsRowEnabled6_2 => IsCellEnabled(6, 2);
        public bool IsRowEnabled6_3 => IsCellEnabled(6, 3);
        public bool IsRowEnabled6_4 => IsCellEnabled(6, 4);
        public bool IsRowEnabled6_5 => IsCellEnabled(6, 5);
        public bool IsRowEnabled6_6 => IsCellEnabled(6, 6);
        public bool IsRowEnabled6_7 => IsCellEnabled(6, 7);
        public bool IsRowEnabled6_8 => IsCellEnabled(6, 8);
        public bool IsRowEnabled7_1 => IsCellEnabled(7, 1);
        public bool IsRowEnabled7_2 => IsCellEnabled(7, 2);
        public bool IsRowEnabled7_3 => IsCellEnabled(7, 3);
        public bool IsRowEnabled7_4 => IsCellEnabled(7, 4);
        public bool IsRowEnabled7_5 => IsCellEnabled(7, 5);
        public bool IsRowEnabled7_6 => IsCellEnabled(7, 6);
        public bool IsRowEnabled7_7 => IsCellEnabled(7, 7);
        public bool IsRowEnabled7_8 => IsCellEnabled(7, 8);
        public bool IsRowEnabled8_1 => IsCellEnabled(8, 1);
        public bool IsRowEnabled8_2 => IsCellEnabled(8, 2);
        public bool IsRowEnabled8_3 => IsCellEnabled(8, 3);
        public bool IsRowEnabled8_4 => IsCellEnabled(8, 4);
        public bool IsRowEnabled8_5 => IsCellEnabled(8, 5);
        public bool IsRowEnabled8_6 => IsCellEnabled(8, 6);
        public bool IsRowEnabled8_7 => IsCellEnabled(8, 7);
        /// <summary>
        /// Last flag. Together the flags cover rows 1 to 8 by columns 1 to 8, each cell once.
        /// </summary>
        public bool IsRowEnabled8_8 => IsCellEnabled(8, 8);

        /// <summary>
        /// 価格表行を各セルに分割します（行N はカンマ区切りの8列）
        /// </summary>
        public void SplitPriceMatrxies()
        {
            // Rows are handled one at a time from 1 to 8, so a bad value in one row affects only
            // the cells of that row.
            for (int row = 1; row <= 8; row++)
            {
                // Reads the row text through reflection under the name "row" plus the row number.
                var rowValue = GetType().GetProperty("row" + row).GetValue(this) as string;
                // A null row is skipped, so its eight cells keep whatever values they had. An
                // empty string is not skipped: Split gives one empty part, which fails TryParse,
                // so all eight cells become null.
                if (rowValue == null)
                {
                    continue;
                }
                // For example, "100, 250,abc" gives three parts. Parts after the eighth are never
                // read, so "1,2,3,4,5,6,7,8,9" drops the 9.
                var values = rowValue.Split(',');
                // Always visits all eight columns, so a short row resets its trailing cells to
                // null instead of leaving old values in place.
                for (int col = 1; col <= 8; col++)
                {
                    // Holds the parsed number; it is read only on the branch where TryParse
                    // succeeded.
                    decimal cell;
                    // The col <= values.Length test runs first and short-circuits, which keeps
                    // values[col - 1] in range: with three parts, columns 4 to 8 get null without
                    // any indexing. decimal.TryParse uses the current culture and allows
                    // surrounding spaces, so " 250" becomes 250 and "abc" becomes null. SetValue
                    // goes through each cell's setter, so every cell whose value changes raises
                    // its own PropertyChanged.
                    GetType().GetProperty($"row{row}_{col}").SetValue(this, col <= values.Length && decimal.TryParse(values[col - 1], out cell) ? (decimal?)cell : null);
                }
            }
        }

        /// <summary>
        /// 価格表に値が1つもないかどうか
        /// </summary>
        public bool IsEmpty()
        {
            // Returns false at the first row with any content. A true result needs all eight rows
            // and all their cells to be blank.
            for (int row = 1; row <= 8; row++)
            {
                var rowValue = GetType().GetProperty("row" + row).GetValue(this) as string;
                // Commas are removed before the blank test, so ",,," or " , " counts as blank.
                // "abc" counts as content, even though SplitPriceMatrxies would turn it into null
                // cells. A null row string becomes null through ?. and also counts as blank.
                if (!string.IsNullOrWhiteSpace(rowValue?.Replace(",", "")))
                {
                    // Early exit: once row text is found, neither the cells of this row nor any
                    // later row are inspected.
                    return false;
                }
                // Cells are checked as well, because they can hold numbers set directly or kept
                // from an earlier split while the row string is now null or blank.
                for (int col = 1; col <= 8; col++)
                {
                    // Any non-null cell counts, including zero, so a grid holding only a 0 is not
                    // empty.
                    if (GetType().GetProperty($"row{row}_{col}").GetValue(this) != null)
                    {
                        // Early exit on the first filled cell, scanning column by column within
                        // each row.
                        return false;
                    }
                }
            }
            // Reached only when all eight row strings are blank after comma removal and all
            // sixty-four cells are null.
            return true;
        }

        /// <summary>
        /// 複製を返します
        /// </summary>
        public m_product_price_matrixesCondition DeepCopy()
        {
            // MemberwiseClone copies every field into a new object of the same runtime type
            // without running setters, so no PropertyChanged is raised. The copy is shallow. The
            // strings and nullable decimals declared here cannot be changed in place, so editing
            // the copy's grid leaves the original alone. Any reference-type field, including
            // inherited ones, is shared by both objects.
            return (m_product_price_matrixesCondition)MemberwiseClone();
        }
    }
}
