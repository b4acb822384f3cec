/*
 * Holds one material variety's measuring and quantity settings as bindable properties, and
 * converts them to and from flat strings. Each setter compares the new value with the stored one
 * and raises a Livet change notification only when the value really changes. VarietyType,
 * IsCushionFloor and IsTileCarpet decide three things: which property group is filled from a
 * master row, which keys the Get methods write, and which ScaleDimension fields make up a
 * dimension row. Setting strings are "Name,value:" pairs and dimension lists join such records
 * with "|". Reading goes through reflection, so each key must match a property name exactly.
 * Callers set VarietyType and the two flags before loading, and assign ScaleDimensionList before a
 * dimension string is read into it.
 */
using PeldeRel.Tools;
using Livet;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PeldeRel.Models
{
    /// <summary>
    /// There are four groups of nullable byte properties, prefixed cr, bb, pt and ca, and each
    /// holds a type and a unit for sale, purchase and construction quantities. The cr group serves
    /// both cloth varieties, bb serves baseboard, pt serves tiles and ca serves carpet. A null in
    /// these properties means no value has been taken yet, and SetModelScaleCalculationSetting
    /// relies on that to decide whether to fill from the master row.
    /// </summary>
    public class ScaleCalculationSetting : NotificationObject
    {
        /// <summary>
        /// The members number ClothA 0, ClothB 1, Baseboard 2, Carpet 3 and Tile 4. The static
        /// GetModelScaleCalculationSetting builds its external code table by adding offsets to
        /// these numbers, so reordering or inserting members changes which code maps to which
        /// variety.
        /// </summary>
        public enum VarietyTypes
        {
            ClothA,
            ClothB,
            Baseboard,
            Carpet,
            Tile
        }

        /// <summary>
        /// Consulted only for ClothA and ClothB. When true, SetModelScaleCalculationSetting reads
        /// the master's cf columns instead of its cr columns, but it stores them in the same
        /// Repeat, CuttingAllowance, BuyUnit, EffectiveWidth and cr_ properties. The saved string
        /// therefore does not record which source was used, and this flag is not written to it
        /// either.
        /// </summary>
        public bool IsCushionFloor
        {
            get
            {
                return _isCushionFloor;
            }
            set
            {
                // An equal value returns early, so no PropertyChanged is raised. Every setter in
                // this class uses the same guard. The literal passed to RaisePropertyChanged has
                // to equal the property name, because that name is also the key used in saved
                // strings and in the reflection lookup.
                if (_isCushionFloor == value)
                {
                    return;
                }
                _isCushionFloor = value;
                RaisePropertyChanged("IsCushionFloor");
            }
        }

        /// <summary>
        /// Used only for the Tile variety. True makes SetModelScaleCalculationSetting read the
        /// master's tc columns and false makes it read the pt columns. Both sources land in
        /// TileDimensions, TileMinimumDimensions, DeemedM2, CaseQuantity and the pt_ type and unit
        /// properties.
        /// </summary>
        public bool IsTileCarpet
        {
            get
            {
                return _isTileCarpet;
            }
            set
            {
                if (_isTileCarpet == value)
                {
                    return;
                }
                _isTileCarpet = value;
                RaisePropertyChanged("IsTileCarpet");
            }
        }

        /// <summary>
        /// VarietyType drives every switch in the instance methods: which master columns are
        /// copied, which keys GetModelScaleCalculationSetting writes and which ScaleDimension
        /// fields GetModelScaleDimensionList writes. It is not written to any of the strings, so it
        /// must be set separately before a saved string is read back or written out.
        /// </summary>
        public VarietyTypes VarietyType
        {
            get
            {
                return _varietyType;
            }
            set
            {
                if (_varietyType == value)
                {
                    return;
                }
                _varietyType = value;
                RaisePropertyChanged("VarietyType");
            }
        }

        /// <summary>
        /// EventPlace, Place, VarietyCode, VarietyName, ProductCd and ProductName are plain
        /// notifying strings. None of the serialization methods here writes them, so they are not
        /// carried in the setting, dimension or result strings.
        /// </summary>
        public string EventPlace
        {
            get
            {
                return _eventPlace;
            }
            set
            {
                if (_eventPlace == value)
                {
                    return;
                }
                _eventPlace = value;
                RaisePropertyChanged("EventPlace");
            }
        }

        public string Place
        {
            get
            {
                return _place;
            }
            set
            {
                if (_place == value)
                {
                    return;
                }
                _place = value;
                RaisePropertyChanged("Place");
            }
        }

        public string VarietyCode
        {
            get
            {
                return _varietyCode;
            }
            set
            {
                if (_varietyCode == value)
                {
                    return;
                }
                _varietyCode = value;
                RaisePropertyChanged("VarietyCode");
            }
        }

        public string VarietyName
        {
            get
            {
                return _varietyName;
            }
            set
            {
                if (_varietyName == value)
                {
                    return;
                }
                _varietyName = value;
                RaisePropertyChanged("VarietyName");
            }
        }

        public string ProductCd
        {
            get
            {
                return _productCd;
            }
            set
            {
                if (_productCd == value)
                {
                    return;
                }
                _productCd = value;
                RaisePropertyChanged("ProductCd");
            }
        }

        public string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                if (_productName == value)
                {
                    return;
                }
                _productName = value;
                RaisePropertyChanged("ProductName");
            }
        }

        public double Repeat
        {
            get
            {
                return _repeat;
            }
            set
            {
                // Doubles are compared exactly with ==, so a recomputed value that differs only in
                // its last bit still counts as a change and raises a notification.
                if (_repeat == value)
                {
                    return;
                }
                _repeat = value;
                RaisePropertyChanged("Repeat");
            }
        }

        public double CuttingAllowance
        {
            get
            {
                return _cuttingAllowance;
            }
            set
            {
                if (_cuttingAllowance == value)
                {
                    return;
                }
                _cuttingAllowance = value;
                RaisePropertyChanged("CuttingAllowance");
            }
        }

        public double BuyUnit
        {
            get
            {
                return _buyUnit;
            }
            set
            {
                if (_buyUnit == value)
                {
                    return;
                }
                _buyUnit = value;
                RaisePropertyChanged("BuyUnit");
            }
        }

        public double EffectiveWidth
        {
            get
            {
                return _effectiveWidth;
            }
            set
            {
                if (_effectiveWidth == value)
                {
                    return;
                }
                _effectiveWidth = value;
                RaisePropertyChanged("EffectiveWidth");
            }
        }

        /// <summary>
        /// GetModelScaleCalculationSetting writes LossRate for every variety, but no branch of
        /// SetModelScaleCalculationSetting copies it from the master row. It changes only through a
        /// parsed string or a direct assignment.
        /// </summary>
        public double LossRate
        {
            get
            {
                return _lossRate;
            }
            set
            {
                if (_lossRate == value)
                {
                    return;
                }
                _lossRate = value;
                RaisePropertyChanged("LossRate");
            }
        }

        /// <summary>
        /// EffectiveLength is written only for Baseboard and is never filled from the master row.
        /// </summary>
        public double EffectiveLength
        {
            get
            {
                return _effectiveLength;
            }
            set
            {
                if (_effectiveLength == value)
                {
                    return;
                }
                _effectiveLength = value;
                RaisePropertyChanged("EffectiveLength");
            }
        }

        /// <summary>
        /// Baseboard and Tile share CaseQuantity. Baseboard fills it from the master's
        /// bb_case_quantity, Tile fills it from tc_ or pt_case_quantity, and both varieties write
        /// it under the same key.
        /// </summary>
        public double CaseQuantity
        {
            get
            {
                return _caseQuantity;
            }
            set
            {
                if (_caseQuantity == value)
                {
                    return;
                }
                _caseQuantity = value;
                RaisePropertyChanged("CaseQuantity");
            }
        }

        /// <summary>
        /// CarpetDimensions is kept opposite to RoomDimensions by writing _roomDimensions directly,
        /// so only CarpetDimensions raises a notification even though RoomDimensions changed as
        /// well. For Carpet only this one is saved. Reading "CarpetDimensions,False" back goes
        /// through this setter and also turns RoomDimensions true. With the initial value of true,
        /// assigning true again does nothing at all.
        /// </summary>
        public bool CarpetDimensions
        {
            get
            {
                return _carpetDimensions;
            }
            set
            {
                if (_carpetDimensions == value)
                {
                    return;
                }
                _carpetDimensions = value;
                _roomDimensions = !value;
                RaisePropertyChanged("CarpetDimensions");
            }
        }

        /// <summary>
        /// RoomDimensions mirrors CarpetDimensions. Setting it true clears _carpetDimensions
        /// without raising a CarpetDimensions notification, and it is never written to the setting
        /// string itself.
        /// </summary>
        public bool RoomDimensions
        {
            get
            {
                return _roomDimensions;
            }
            set
            {
                if (_roomDimensions == value)
                {
                    return;
                }
                _roomDimensions = value;
                _carpetDimensions = !value;
                RaisePropertyChanged("RoomDimensions");
            }
        }

        /// <summary>
        /// TileDimensions is an Int32 property, so a saved value is read with Convert.ToInt32. Text
        /// such as "300.5" fails to convert, and the logging catch in SetNameProperty leaves the
        /// property unchanged.
        /// </summary>
        public int TileDimensions
        {
            get
            {
                return _tileDimensions;
            }
            set
            {
                if (_tileDimensions == value)
                {
                    return;
                }
                _tileDimensions = value;
                RaisePropertyChanged("TileDimensions");
            }
        }

        public int TileMinimumDimensions
        {
            get
            {
                return _tileMinimumDimensions;
            }
            set
            {
                if (_tileMinimumDimensions == value)
                {
                    return;
                }
                _tileMinimumDimensions = value;
                RaisePropertyChanged("TileMinimumDimensions");
            }
        }

        /// <summary>
        /// DeemedM2 is filled from tc_ or pt_deemed_quantity for Tile and is written only for Tile.
        /// </summary>
        public double DeemedM2
        {
            get
            {
                return _deemedM2;
            }
            set
            {
                if (_deemedM2 == value)
                {
                    return;
                }
                _deemedM2 = value;
                RaisePropertyChanged("DeemedM2");
            }
        }

        /// <summary>
        /// IsReuse is paired with IsNotReuse the same way CarpetDimensions is paired with
        /// RoomDimensions. The Tile string stores only IsReuse, as "True" or "False".
        /// Convert.ToBoolean reads that text back, and this setter then rebuilds IsNotReuse.
        /// </summary>
        public bool IsReuse
        {
            get
            {
                return _isReuse;
            }
            set
            {
                if (_isReuse == value)
                {
                    return;
                }
                _isReuse = value;
                _isNotReuse = !value;
                RaisePropertyChanged("IsReuse");
            }
        }

        /// <summary>
        /// IsNotReuse mirrors IsReuse and writes _isReuse directly, so assigning it raises only the
        /// IsNotReuse notification.
        /// </summary>
        public bool IsNotReuse
        {
            get
            {
                return _isNotReuse;
            }
            set
            {
                if (_isNotReuse == value)
                {
                    return;
                }
                _isNotReuse = value;
                _isReuse = !value;
                RaisePropertyChanged("IsNotReuse");
            }
        }

        /// <summary>
        /// The list is compared by reference, so assigning the same instance raises nothing. Rows
        /// appended by SetModelScaleDimensionList also raise no notification for this property. The
        /// backing field starts null, so a list must be assigned before SetModelScaleDimensionList
        /// or GetModelScaleDimensionList runs.
        /// </summary>
        public List<ScaleDimension> ScaleDimensionList
        {
            get
            {
                return _scaleDimensionList;
            }
            set
            {
                if (_scaleDimensionList == value)
                {
                    return;
                }
                _scaleDimensionList = value;
                RaisePropertyChanged("ScaleDimensionList");
            }
        }

        #region 施工計算の項目
        // ①建材タイプ
        public byte? cr_sale_type
        {
            // The cr_ group serves ClothA and ClothB. SetModelScaleCalculationSetting replaces
            // only null values with the master's cf_ or cr_ value, so a value already parsed from
            // a saved string is kept.
            get { return _cr_sale_type; }
            set
            {
                if (_cr_sale_type == value)
                {
                    return;
                }
                _cr_sale_type = value;
                RaisePropertyChanged("cr_sale_type");
            }
        }

        // ②建材タイプの単位
        public byte? cr_sale_unit
        {
            get { return _cr_sale_unit; }
            set
            {
                if (_cr_sale_unit == value)
                {
                    return;
                }
                _cr_sale_unit = value;
                RaisePropertyChanged("cr_sale_unit");
            }
        }

        // ③発注数量タイプ
        public byte? cr_purchase_type
        {
            get { return _cr_purchase_type; }
            set
            {
                if (_cr_purchase_type == value)
                {
                    return;
                }
                _cr_purchase_type = value;
                RaisePropertyChanged("cr_purchase_type");
            }
        }

        // ④発注数量タイプの単位
        public byte? cr_purchase_unit
        {
            get { return _cr_purchase_unit; }
            set
            {
                if (_cr_purchase_unit == value)
                {
                    return;
                }
                _cr_purchase_unit = value;
                RaisePropertyChanged("cr_purchase_unit");
            }
        }

        // ⑤施工数量タイプ
        public byte? cr_construction_type
        {
            get { return _cr_construction_type; }
            set
            {
                if (_cr_construction_type == value)
                {
                    return;
                }
                _cr_construction_type = value;
                RaisePropertyChanged("cr_construction_type");
            }
        }

        // ⑥施工数量タイプの単位
        public byte? cr_construction_unit
        {
            get { return _cr_construction_unit; }
            set
            {
                if (_cr_construction_unit == value)
                {
                    return;
                }
                _cr_construction_unit = value;
                RaisePropertyChanged("cr_construction_unit");
            }
        }

        // ①建材タイプ
        public byte? bb_sale_type
        {
            // Baseboard counterpart of the cr_ group. It is filled from the master's bb_ columns
            // only while null, and written only when VarietyType is Baseboard.
            get { return _bb_sale_type; }
            set
            {
                if (_bb_sale_type == value)
                {
                    return;
                }
                _bb_sale_type = value;
                RaisePropertyChanged("bb_sale_type");
            }
        }

        // ②建材タイプの単位
        public byte? bb_sale_unit
        {
            get { return _bb_sale_unit; }
            set
            {
                if (_bb_sale_unit == value)
                {
                    return;
                }
                _bb_sale_unit = value;
                RaisePropertyChanged("bb_sale_unit");
            }
        }

        // ③発注数量タイプ
        public byte? bb_purchase_type
        {
            get { return _bb_purchase_type; }
            set
            {
                if (_bb_purchase_type == value)
                {
                    return;
                }
                _bb_purchase_type = value;
                RaisePropertyChanged("bb_purchase_type");
            }
        }

        // ④発注数量タイプの単位
        public byte? bb_purchase_unit
        {
            get { return _bb_purchase_unit; }
            set
            {
                if (_bb_purchase_unit == value)
                {
                    return;
                }
                _bb_purchase_unit = value;
                RaisePropertyChanged("bb_purchase_unit");
            }
        }

        // ⑤施工数量タイプ
        public byte? bb_construction_type
        {
            get { return _bb_construction_type; }
            set
            {
                if (_bb_construction_type == value)
                {
                    return;
                }
                _bb_construction_type = value;
                RaisePropertyChanged("bb_construction_type");
            }
        }

        // ⑥施工数量タイプの単位
        public byte? bb_construction_unit
        {
            get { return _bb_construction_unit; }
            set
            {
                if (_bb_construction_unit == value)
                {
                    return;
                }
                _bb_construction_unit = value;
                RaisePropertyChanged("bb_construction_unit");
            }
        }

        // ①建材タイプ
        public byte? pt_sale_type
        {
            // The pt_ group is used for both tile kinds. IsTileCarpet decides whether the fallback
            // comes from the master's tc_ or pt_ columns, but the value is always stored and saved
            // under the pt_ names.
            get { return _pt_sale_type; }
            set
            {
                if (_pt_sale_type == value)
                {
                    return;
                }
                _pt_sale_type = value;
                RaisePropertyChanged("pt_sale_type");
            }
        }

        // ②建材タイプの単位
        public byte? pt_sale_unit
        {
            get { return _pt_sale_unit; }
            set
            {
                if (_pt_sale_unit == value)
                {
                    return;
                }
                _pt_sale_unit = value;
                RaisePropertyChanged("pt_sale_unit");
            }
        }

        // ③発注数量タイプ
        public byte? pt_purchase_type
        {
            get { return _pt_purchase_type; }
            set
            {
                if (_pt_purchase_type == value)
                {
                    return;
                }
                _pt_purchase_type = value;
                RaisePropertyChanged("pt_purchase_type");
            }
        }

        // ④発注数量タイプの単位
        public byte? pt_purchase_unit
        {
            get { return _pt_purchase_unit; }
            set
            {
                if (_pt_purchase_unit == value)
                {
                    return;
                }
                _pt_purchase_unit = value;
                RaisePropertyChanged("pt_purchase_unit");
            }
        }

        // ⑤施工数量タイプ
        public byte? pt_construction_type
        {
            get { return _pt_construction_type; }
            set
            {
                if (_pt_construction_type == value)
                {
                    return;
                }
                _pt_construction_type = value;
                RaisePropertyChanged("pt_construction_type");
            }
        }

        // ⑥施工数量タイプの単位
        public byte? pt_construction_unit
        {
            get { return _pt_construction_unit; }
            set
            {
                if (_pt_construction_unit == value)
                {
                    return;
                }
                _pt_construction_unit = value;
                RaisePropertyChanged("pt_construction_unit");
            }
        }
        // ①建材タイプ
        public byte? ca_sale_type
        {
            // The ca_ group is for Carpet. No branch copies dimension values from the master for
            // Carpet, so these six are the only values Carpet ever takes from the master row.
            get { return _ca_sale_type; }
            set
            {
                if (_ca_sale_type == value)
                {
                    return;
                }
                _ca_sale_type = value;
                RaisePropertyChanged("ca_sale_type");
            }
        }

        // ②建材タイプの単位
        public byte? ca_sale_unit
        {
            get { return _ca_sale_unit; }
            set
            {
                if (_ca_sale_unit == value)
                {
                    return;
                }
                _ca_sale_unit = value;
                RaisePropertyChanged("ca_sale_unit");
            }
        }

        // ③発注数量タイプ
        public byte? ca_purchase_type
        {
            get { return _ca_purchase_type; }
            set
            {
                if (_ca_purchase_type == value)
                {
                    return;
                }
                _ca_purchase_type = value;
                RaisePropertyChanged("ca_purchase_type");
            }
        }

        // ④発注数量タイプの単位
        public byte? ca_purchase_unit
        {
            get { return _ca_purchase_unit; }
            set
            {
                if (_ca_purchase_unit == value)
                {
                    return;
                }
                _ca_purchase_unit = value;
                RaisePropertyChanged("ca_purchase_unit");
            }
        }

        // ⑤施工数量タイプ
        public byte? ca_construction_type
        {
            get { return _ca_construction_type; }
            set
            {
                if (_ca_construction_type == value)
                {
                    return;
                }
                _ca_construction_type = value;
                RaisePropertyChanged("ca_construction_type");
            }
        }

        // ⑥施工数量タイプの単位
        public byte? ca_construction_unit
        {
            get { return _ca_construction_unit; }
            set
            {
                if (_ca_construction_unit == value)
                {
                    return;
                }
                _ca_construction_unit = value;
                RaisePropertyChanged("ca_construction_unit");
            }
        }
        #endregion

        #region 結果タブの項目
        // ラジオボタンの状態
        public int? RadioButtonWork
        {
            // The result-tab values take part in no calculation in this class. GetModelScaleResult
            // writes all nine of them whatever VarietyType is, and a null value is written with an
            // empty value text.
            get { return _radioButtonWork; }
            set
            {
                if (_radioButtonWork == value)
                {
                    return;
                }
                _radioButtonWork = value;
                RaisePropertyChanged("RadioButtonWork");
            }
        }

        // 数量
        public double? Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity == value)
                {
                    return;
                }
                _quantity = value;
                RaisePropertyChanged("Quantity");
            }
        }

        // 単位
        public string Unit
        {
            get { return _unit; }
            set
            {
                if (_unit == value)
                {
                    return;
                }
                _unit = value;
                RaisePropertyChanged("Unit");
            }
        }

        // 建材タイプの数量
        public double? quantity_sale
        {
            // quantity_sale, quantity_purchase and quantity_construction pair with unit_sale,
            // unit_purchase and unit_construction. The reflection lookup is case-sensitive, so
            // these lowercase underscore names must be written in keys exactly as declared.
            get { return _quantity_sale; }
            set
            {
                if (_quantity_sale == value)
                {
                    return;
                }
                _quantity_sale = value;
                RaisePropertyChanged("quantity_sale");
            }
        }

        // 発注数量タイプの数量
        public double? quantity_purchase
        {
            get { return _quantity_purchase; }
            set
            {
                if (_quantity_purchase == value)
                {
                    return;
                }
                _quantity_purchase = value;
                RaisePropertyChanged("quantity_purchase");
            }
        }

        // 施工数量タイプの数量
        public double? quantity_construction
        {
            get { return _quantity_construction; }
            set
            {
                if (_quantity_construction == value)
                {
                    return;
                }
                _quantity_construction = value;
                RaisePropertyChanged("quantity_construction");
            }
        }

        // 建材タイプの単位
        public string unit_sale
        {
            get { return _unit_sale; }
            set
            {
                if (_unit_sale == value)
                {
                    return;
                }
                _unit_sale = value;
                RaisePropertyChanged("unit_sale");
            }
        }

        // 発注数量タイプの単位
        public string unit_purchase
        {
            get { return _unit_purchase; }
            set
            {
                if (_unit_purchase == value)
                {
                    return;
                }
                _unit_purchase = value;
                RaisePropertyChanged("unit_purchase");
            }
        }

        // 施工数量タイプの単位
        public string unit_construction
        {
            get { return _unit_construction; }
            set
            {
                if (_unit_construction == value)
                {
                    return;
                }
                _unit_construction = value;
                RaisePropertyChanged("unit_construction");
            }
        }
        #endregion

        // 設定画面の初期値をセットする
        public void SetModelScaleCalculationSetting(string calculationSetting, m_lengths mMength = null)
        {
            // A non-empty saved string takes precedence: its pairs are applied and the master's
            // dimension columns are ignored. Only when the string is null or empty and a master
            // row is given are dimension defaults copied. In both cases the later block still
            // fills unset type and unit values from the master row. VarietyType and the
            // cushion-floor and tile-carpet flags must already be set, because both blocks switch
            // on them.
            if (!string.IsNullOrEmpty(calculationSetting))
            {
                // Splitting "Repeat,64:LossRate,5:" on ":" yields "Repeat,64", "LossRate,5" and a
                // trailing empty piece, which the check below skips.
                foreach (string parameters in calculationSetting.Split(':'))
                {
                    if (string.IsNullOrEmpty(parameters))
                    {
                        continue;
                    }
                    // Only p[0] and p[1] are used, so "LossRate,5" becomes the name "LossRate" and
                    // the text "5". Anything after a second comma is dropped, which means values
                    // must not contain "," or ":".
                    var p = parameters.Split(',');
                    if (p != null)
                    {
                        // Keys are not checked against VarietyType. Any key naming a public
                        // property of this class is set, so even the pairs from
                        // GetModelScaleResult would be applied here. A key that matches no
                        // property gives null and is skipped.
                        var nameProperty = GetType().GetProperty(string.Format("{0}", p[0]));
                        if (nameProperty != null)
                        {
                            SetNameProperty(nameProperty, this, p[1]);
                        }
                    }
                }
            }
            else if (mMength != null)
            {
                // With no saved string, the master row supplies defaults for the current
                // VarietyType. Cloth copies four values, Baseboard three and Tile four. Carpet
                // falls to the default branch and receives nothing here.
                switch (VarietyType)
                {
                    case VarietyTypes.ClothA:
                    case VarietyTypes.ClothB:
                        // Both sources write the same four properties, so switching IsCushionFloor
                        // and calling again replaces the cloth values in place.
                        if (IsCushionFloor)
                        {
                            Repeat = Convert.ToDouble(mMength.cf_repeat);
                            CuttingAllowance = Convert.ToDouble(mMength.cf_cutting_allowance);
                            BuyUnit = Convert.ToDouble(mMength.cf_buy_unit);
                            EffectiveWidth = Convert.ToDouble(mMength.cf_effective_width);
                        }
                        else
                        {
                            Repeat = Convert.ToDouble(mMength.cr_repeat);
                            CuttingAllowance = Convert.ToDouble(mMength.cr_cutting_allowance);
                            BuyUnit = Convert.ToDouble(mMength.cr_buy_unit);
                            EffectiveWidth = Convert.ToDouble(mMength.cr_effective_width);
                        }
                        break;
                    case VarietyTypes.Baseboard:
                        // Baseboard takes width, cutting allowance and case quantity, while Repeat
                        // and BuyUnit keep whatever they already held.
                        EffectiveWidth = Convert.ToDouble(mMength.bb_effective_width);
                        CuttingAllowance = Convert.ToDouble(mMength.bb_cutting_allowance);
                        CaseQuantity = Convert.ToDouble(mMength.bb_case_quantity);
                        break;
                    case VarietyTypes.Tile:
                        // Tile carpet and the other tiles differ only in which master columns are
                        // read. The four target properties are the same.
                        if (IsTileCarpet)
                        {
                            TileDimensions = Convert.ToInt32(mMength.tc_width);
                            TileMinimumDimensions = Convert.ToInt32(mMength.tc_min_cut_width);
                            DeemedM2 = Convert.ToDouble(mMength.tc_deemed_quantity);
                            CaseQuantity = Convert.ToDouble(mMength.tc_case_quantity);
                        }
                        else
                        {
                            TileDimensions = Convert.ToInt32(mMength.pt_width);
                            TileMinimumDimensions = Convert.ToInt32(mMength.pt_min_cut_width);
                            DeemedM2 = Convert.ToDouble(mMength.pt_deemed_quantity);
                            CaseQuantity = Convert.ToDouble(mMength.pt_case_quantity);
                        }
                        break;
                    default:
                        break;
                }
            }

            // This block runs after both branches above, including after a saved string was
            // parsed. Each "??" keeps a non-null current value and takes the master's value only
            // when the current one is null, so type and unit fields missing from the saved string
            // are completed without overwriting saved ones. For example, a saved "cr_sale_type,3:"
            // leaves cr_sale_type at 3. A saved "cr_sale_unit,:" fails to convert, stays null and
            // is then filled from the master. Assigning an unchanged value raises no notification.
            if (mMength != null)
            {
                switch (VarietyType)
                {
                    case VarietyTypes.ClothA:
                    case VarietyTypes.ClothB:
                        if (IsCushionFloor)
                        {
                            // With IsCushionFloor set, the cf_ master columns fill the cr_
                            // properties that the cr_ columns fill in the else branch.
                            cr_sale_type = cr_sale_type ?? mMength.cf_sale_type;
                            cr_sale_unit = cr_sale_unit ?? mMength.cf_sale_unit;
                            cr_purchase_type = cr_purchase_type ?? mMength.cf_purchase_type;
                            cr_purchase_unit = cr_purchase_unit ?? mMength.cf_purchase_unit;
                            cr_construction_type = cr_construction_type ?? mMength.cf_construction_type;
                            cr_construction_unit = cr_construction_unit ?? mMength.cf_construction_unit;
                        }
                        else
                        {
                            cr_sale_type = cr_sale_type ?? mMength.cr_sale_type;
                            cr_sale_unit = cr_sale_unit ?? mMength.cr_sale_unit;
                            cr_purchase_type = cr_purchase_type ?? mMength.cr_purchase_type;
                            cr_purchase_unit = cr_purchase_unit ?? mMength.cr_purchase_unit;
                            cr_construction_type = cr_construction_type ?? mMength.cr_construction_type;
                            cr_construction_unit = cr_construction_unit ?? mMength.cr_construction_unit;
                        }
                        break;
                    case VarietyTypes.Baseboard:
                        // Baseboard has a single master source, so there is no flag check here.
                        bb_sale_type = bb_sale_type ?? mMength.bb_sale_type;
                        bb_sale_unit = bb_sale_unit ?? mMength.bb_sale_unit;
                        bb_purchase_type = bb_purchase_type ?? mMength.bb_purchase_type;
                        bb_purchase_unit = bb_purchase_unit ?? mMength.bb_purchase_unit;
                        bb_construction_type = bb_construction_type ?? mMength.bb_construction_type;
                        bb_construction_unit = bb_construction_unit ?? mMength.bb_construction_unit;
                        break;
                    case VarietyTypes.Carpet:
                        // Carpet is the only variety whose master values come solely from this
                        // block.
                        ca_sale_type = ca_sale_type ?? mMength.ca_sale_type;
                        ca_sale_unit = ca_sale_unit ?? mMength.ca_sale_unit;
                        ca_purchase_type = ca_purchase_type ?? mMength.ca_purchase_type;
                        ca_purchase_unit = ca_purchase_unit ?? mMength.ca_purchase_unit;
                        ca_construction_type = ca_construction_type ?? mMength.ca_construction_type;
                        ca_construction_unit = ca_construction_unit ?? mMength.ca_construction_unit;
                        break;
                    case VarietyTypes.Tile:
                        if (IsTileCarpet)
                        {
                            // With IsTileCarpet set, the tc_ master columns fill the pt_
                            // properties that the pt_ columns fill in the else branch.
                            pt_sale_type = pt_sale_type ?? mMength.tc_sale_type;
                            pt_sale_unit = pt_sale_unit ?? mMength.tc_sale_unit;
                            pt_purchase_type = pt_purchase_type ?? mMength.tc_purchase_type;
                            pt_purchase_unit = pt_purchase_unit ?? mMength.tc_purchase_unit;
                            pt_construction_type = pt_construction_type ?? mMength.tc_construction_type;
                            pt_construction_unit = pt_construction_unit ?? mMength.tc_construction_unit;
                        }
                        else
                        {
                            pt_sale_type = pt_sale_type ?? mMength.pt_sale_type;
                            pt_sale_unit = pt_sale_unit ?? mMength.pt_sale_unit;
                            pt_purchase_type = pt_purchase_type ?? mMength.pt_purchase_type;
                            pt_purchase_unit = pt_purchase_unit ?? mMength.pt_purchase_unit;
                            pt_construction_type = pt_construction_type ?? mMength.pt_construction_type;
                            pt_construction_unit = pt_construction_unit ?? mMength.pt_construction_unit;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // 名前でプロパティ名を検索して、そのプロパティにobj内容をsetする
        private void SetNameProperty(PropertyInfo nameProperty, object model, string objValue)
        {
            // SetNameProperty converts the text to the property's type and assigns it on the given
            // object, which is either this setting or a ScaleDimension. A null PropertyInfo
            // returns straight away.
            if (nameProperty == null)
            {
                return;
            }

            // valueはNullを許容するパターン
            try
            {
                // For a generic type the name of its first type argument is used. That lets byte?
                // and double? match "Byte" and "Double" and receive a converted plain value, which
                // reflection then stores in the nullable property. A List<ScaleDimension> resolves
                // to "ScaleDimension" and falls to the default branch, so no key can replace the
                // list.
                string typeName = nameProperty.PropertyType.IsGenericType ? nameProperty.PropertyType.GetGenericArguments()[0].Name : nameProperty.PropertyType.Name;
                switch (typeName)
                {
                    case "String":
                        // Each case skips a null text. The text comes from Split, so an empty
                        // value still reaches the converter.
                        if (objValue == null)
                        {
                            break;
                        }
                        // The text is stored as given, so an empty value stores an empty string,
                        // not null.
                        nameProperty.SetValue(model, Convert.ToString(objValue));
                        break;
                    case "Byte":
                        if (objValue == null)
                        {
                            break;
                        }
                        // Convert.ToByte accepts 0 to 255. Larger or negative numbers throw, and
                        // the catch below logs them.
                        nameProperty.SetValue(model, Convert.ToByte(objValue));
                        break;
                    case "Double":
                        if (objValue == null)
                        {
                            break;
                        }
                        nameProperty.SetValue(model, Convert.ToDouble(objValue));
                        break;
                    case "Int32":
                        if (objValue == null)
                        {
                            break;
                        }
                        nameProperty.SetValue(model, Convert.ToInt32(objValue));
                        break;
                    case "Decimal":
                        if (objValue == null)
                        {
                            break;
                        }
                        nameProperty.SetValue(model, Convert.ToDecimal(objValue));
                        break;
                    case "Float":
                        if (objValue == null)
                        {
                            break;
                        }
                        nameProperty.SetValue(model, Convert.ToDouble(objValue));
                        break;
                    case "DateTime":
                        if (objValue == null)
                        {
                            break;
                        }
                        // The text is read as a number and turned into a DateTime with
                        // DateTime.FromOADate, that is, as an OLE Automation date value.
                        nameProperty.SetValue(model, DateTime.FromOADate(Convert.ToDouble(objValue)));
                        break;
                    case "Boolean":
                        if (objValue == null)
                        {
                            break;
                        }
                        // Convert.ToBoolean accepts "True" and "False" in any letter case, which
                        // matches what bool concatenation writes.
                        nameProperty.SetValue(model, Convert.ToBoolean(objValue));
                        break;
                    case "Object":
                        if (objValue != null)
                        {
                            nameProperty.SetValue(model, objValue);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any conversion or assignment failure is logged with its stack trace only and
                // then swallowed. The property keeps its previous value and the caller's loop goes
                // on with the next pair.
                NLog.LogManager.GetCurrentClassLogger().Error(ex.StackTrace);
            }
        }

        // 設定画面の初期値をセットする
        public void SetModelScaleDimensionList(string dimensionListString)
        {
            // Each "|"-separated record becomes one new ScaleDimension appended to
            // ScaleDimensionList. Existing rows are kept, so reading the same string twice doubles
            // the list. For example, "Length,1200:Number,2:|Length,900:Number,1:|" splits into two
            // records and a trailing empty piece, and adds two rows.
            if (!string.IsNullOrEmpty(dimensionListString))
            {
                foreach (string dimensionListStrings in dimensionListString.Split('|'))
                {
                    if (string.IsNullOrEmpty(dimensionListStrings))
                    {
                        continue;
                    }
                    // Fields inside a record use the same "Name,value:" layout as the setting
                    // string. They go through SetNameProperty against ScaleDimension's properties,
                    // so a field that fails to convert leaves that property as the new
                    // ScaleDimension had it.
                    string[] scaleDimensions = dimensionListStrings.Split(':');
                    ScaleDimension scaleDimension = new ScaleDimension();

                    foreach (var scaleDimensionString in scaleDimensions)
                    {
                        if (string.IsNullOrEmpty(scaleDimensionString))
                        {
                            continue;
                        }
                        var p = scaleDimensionString.Split(',');
                        if (p != null)
                        {
                            var nameProperty = scaleDimension.GetType().GetProperty(string.Format("{0}", p[0]));
                            if (nameProperty != null)
                            {
                                SetNameProperty(nameProperty, scaleDimension, p[1]);
                            }
                        }
                    }
                    // A record is added even when none of its keys matched, so a record made only
                    // of unknown keys still produces a row.
                    ScaleDimensionList.Add(scaleDimension);
                }
            }
        }

        // 設定画面の値を取る
        public string GetModelScaleCalculationSetting()
        {
            // Builds the string that SetModelScaleCalculationSetting parses, picking keys by
            // VarietyType, and every pair ends with ":". Doubles and bools are formatted with
            // their current-culture text, and a null byte? writes an empty value. For ClothA with
            // Repeat 64, CuttingAllowance 10, BuyUnit 1, EffectiveWidth 92 and LossRate 5, the
            // string starts
            // "Repeat,64:CuttingAllowance,10:BuyUnit,1:EffectiveWidth,92:LossRate,5:cr_sale_type,"
            // and continues with the cr_ pairs.
            string ModelScaleCalculationSetting = "";
            switch (VarietyType)
            {
                case VarietyTypes.ClothA:
                case VarietyTypes.ClothB:
                    ModelScaleCalculationSetting += "Repeat," + Repeat + ":";
                    ModelScaleCalculationSetting += "CuttingAllowance," + CuttingAllowance + ":";
                    ModelScaleCalculationSetting += "BuyUnit," + BuyUnit + ":";
                    ModelScaleCalculationSetting += "EffectiveWidth," + EffectiveWidth + ":";
                    ModelScaleCalculationSetting += "LossRate," + LossRate + ":";

                    //①建材タイプ
                    ModelScaleCalculationSetting += "cr_sale_type," + cr_sale_type + ":";

                    //②建材タイプの単位
                    ModelScaleCalculationSetting += "cr_sale_unit," + cr_sale_unit + ":";

                    //③発注数量タイプ
                    ModelScaleCalculationSetting += "cr_purchase_type," + cr_purchase_type + ":";

                    //④発注数量タイプの単位
                    ModelScaleCalculationSetting += "cr_purchase_unit," + cr_purchase_unit + ":";

                    //⑤施工数量タイプ
                    ModelScaleCalculationSetting += "cr_construction_type," + cr_construction_type + ":";

                    //⑥施工数量タイプの単位
                    ModelScaleCalculationSetting += "cr_construction_unit," + cr_construction_unit + ":";

                    break;
                case VarietyTypes.Baseboard:
                    // Baseboard writes neither Repeat nor BuyUnit, so after reading this string
                    // back those properties keep whatever the object held before.
                    ModelScaleCalculationSetting += "EffectiveLength," + EffectiveLength + ":";
                    ModelScaleCalculationSetting += "EffectiveWidth," + EffectiveWidth + ":";
                    ModelScaleCalculationSetting += "CuttingAllowance," + CuttingAllowance + ":";
                    ModelScaleCalculationSetting += "CaseQuantity," + CaseQuantity + ":";
                    ModelScaleCalculationSetting += "LossRate," + LossRate + ":";

                    //①建材タイプ
                    ModelScaleCalculationSetting += "bb_sale_type," + bb_sale_type + ":";

                    //②建材タイプの単位
                    ModelScaleCalculationSetting += "bb_sale_unit," + bb_sale_unit + ":";

                    //③発注数量タイプ
                    ModelScaleCalculationSetting += "bb_purchase_type," + bb_purchase_type + ":";

                    //④発注数量タイプの単位
                    ModelScaleCalculationSetting += "bb_purchase_unit," + bb_purchase_unit + ":";

                    //⑤施工数量タイプ
                    ModelScaleCalculationSetting += "bb_construction_type," + bb_construction_type + ":";

                    //⑥施工数量タイプの単位
                    ModelScaleCalculationSetting += "bb_construction_unit," + bb_construction_unit + ":";
                    break;
                case VarietyTypes.Carpet:
                    // Carpet saves only LossRate, CarpetDimensions and its ca_ values.
                    // RoomDimensions is restored through the CarpetDimensions setter.
                    ModelScaleCalculationSetting += "LossRate," + LossRate + ":";
                    ModelScaleCalculationSetting += "CarpetDimensions," + CarpetDimensions + ":";

                    //①建材タイプ
                    ModelScaleCalculationSetting += "ca_sale_type," + ca_sale_type + ":";

                    //②建材タイプの単位
                    ModelScaleCalculationSetting += "ca_sale_unit," + ca_sale_unit + ":";

                    //③発注数量タイプ
                    ModelScaleCalculationSetting += "ca_purchase_type," + ca_purchase_type + ":";

                    //④発注数量タイプの単位
                    ModelScaleCalculationSetting += "ca_purchase_unit," + ca_purchase_unit + ":";

                    //⑤施工数量タイプ
                    ModelScaleCalculationSetting += "ca_construction_type," + ca_construction_type + ":";

                    //⑥施工数量タイプの単位
                    ModelScaleCalculationSetting += "ca_construction_unit," + ca_construction_unit + ":";
                    break;
                case VarietyTypes.Tile:
                    // Tile saves CuttingAllowance even though the Tile master branch never sets
                    // it. It saves IsReuse but not IsNotReuse, which the IsReuse setter rebuilds
                    // on reading.
                    ModelScaleCalculationSetting += "TileDimensions," + TileDimensions + ":";
                    ModelScaleCalculationSetting += "TileMinimumDimensions," + TileMinimumDimensions + ":";
                    ModelScaleCalculationSetting += "CuttingAllowance," + CuttingAllowance + ":";
                    ModelScaleCalculationSetting += "LossRate," + LossRate + ":";
                    ModelScaleCalculationSetting += "DeemedM2," + DeemedM2 + ":";
                    ModelScaleCalculationSetting += "CaseQuantity," + CaseQuantity + ":";
                    ModelScaleCalculationSetting += "IsReuse," + IsReuse + ":";

                    //①建材タイプ
                    ModelScaleCalculationSetting += "pt_sale_type," + pt_sale_type + ":";

                    //②建材タイプの単位
                    ModelScaleCalculationSetting += "pt_sale_unit," + pt_sale_unit + ":";

                    //③発注数量タイプ
                    ModelScaleCalculationSetting += "pt_purchase_type," + pt_purchase_type + ":";

                    //④発注数量タイプの単位
                    ModelScaleCalculationSetting += "pt_purchase_unit," + pt_purchase_unit + ":";

                    //⑤施工数量タイプ
                    ModelScaleCalculationSetting += "pt_construction_type," + pt_construction_type + ":";

                    //⑥施工数量タイプの単位
                    ModelScaleCalculationSetting += "pt_construction_unit," + pt_construction_unit + ":";
                    break;
                default:
                    break;
            }

            return ModelScaleCalculationSetting;
        }

        // 設定画面のデータ値を設定する
        public static string GetModelScaleCalculationSetting(int? variety_type, m_products model)
        {
            // Builds a setting string directly from a product row for an external numeric variety
            // code, without touching any instance state. A null code or a null row returns an
            // empty string.
            string ModelScaleCalculationSetting = "";

            if (variety_type == null)
            {
                return ModelScaleCalculationSetting;
            }

            if (model == null)
            {
                return ModelScaleCalculationSetting;
            }

            VarietyTypes type;
            // The case labels are constants derived from the enum: codes 1 and 3 map to ClothA, 2
            // to ClothB, 4 to Baseboard, 5 and 6 to Carpet, and 7 to Tile. Code 0 and any other
            // code return an empty string. For example, code 4 is Baseboard (2) plus 2.
            switch (variety_type)
            {
                case (int)VarietyTypes.ClothA + 1:
                case (int)VarietyTypes.ClothA + 3:
                    type = VarietyTypes.ClothA;
                    break;
                case (int)VarietyTypes.ClothB + 1:
                    type = VarietyTypes.ClothB;
                    break;
                case (int)VarietyTypes.Baseboard + 2:
                    type = VarietyTypes.Baseboard;
                    break;
                case (int)VarietyTypes.Tile + 3:
                    type = VarietyTypes.Tile;
                    break;
                case (int)VarietyTypes.Tile + 1:
                case (int)VarietyTypes.Tile + 2:
                    type = VarietyTypes.Carpet;
                    break;
                default:
                    return ModelScaleCalculationSetting;
            }

            // Carpet has no case here, so codes 5 and 6 also return an empty string. Cloth always
            // uses the product's cr_ columns and Tile its pt_ columns, because there is no
            // cushion-floor or tile-carpet flag to choose otherwise. No type, unit or LossRate
            // keys are written, so the null-only fill in SetModelScaleCalculationSetting still
            // supplies those.
            switch (type)
            {
                case VarietyTypes.ClothA:
                case VarietyTypes.ClothB:
                    ModelScaleCalculationSetting += "Repeat," + model.cr_repeat + ":";
                    ModelScaleCalculationSetting += "CuttingAllowance," + model.cr_cutting_allowance + ":";
                    ModelScaleCalculationSetting += "BuyUnit," + model.cr_buy_unit + ":";
                    ModelScaleCalculationSetting += "EffectiveWidth," + model.cr_effective_width + ":";
                    break;
                case VarietyTypes.Baseboard:
                    ModelScaleCalculationSetting += "EffectiveWidth," + model.bb_effective_width + ":";
                    ModelScaleCalculationSetting += "CuttingAllowance," + model.bb_cutting_allowance + ":";
                    ModelScaleCalculationSetting += "CaseQuantity," + model.bb_case_quantity + ":";
                    break;
                case VarietyTypes.Tile:
                    ModelScaleCalculationSetting += "TileDimensions," + model.pt_width + ":";
                    ModelScaleCalculationSetting += "TileMinimumDimensions," + model.pt_min_cut_width + ":";
                    ModelScaleCalculationSetting += "DeemedM2," + model.pt_deemed_quantity + ":";
                    ModelScaleCalculationSetting += "CaseQuantity," + model.pt_case_quantity + ":";
                    break;
                default:
                    break;
            }

            return ModelScaleCalculationSetting;
        }

        // 採寸範囲グリッドのデータ値を設定する
        public string GetModelScaleDimensionList()
        {
            // Writes one record per row, each ending in ":|", holding the fields for the current
            // VarietyType in the layout SetModelScaleDimensionList reads. An empty list gives an
            // empty string. For example, a ClothA row with Length 1200 and Number 2 starts
            // "Length,1200:Number,2:".
            string ModelScaleDimensionList = "";

            switch (VarietyType)
            {
                case VarietyTypes.ClothA:
                    // ClothA and ClothB save different ScaleDimension fields, so changing
                    // VarietyType between saving and reading loads a row whose fields for the new
                    // variety are unset.
                    foreach (ScaleDimension scaleDimension in ScaleDimensionList)
                    {
                        ModelScaleDimensionList += "Length," + scaleDimension.Length + ":";
                        ModelScaleDimensionList += "Number," + scaleDimension.Number + ":";
                        ModelScaleDimensionList += "CuttingOff," + scaleDimension.CuttingOff + ":";
                        ModelScaleDimensionList += "CuttingOffDisplay," + scaleDimension.CuttingOffDisplay + ":";
                        ModelScaleDimensionList += "|";
                    }
                    break;
                case VarietyTypes.ClothB:
                    foreach (ScaleDimension scaleDimension in ScaleDimensionList)
                    {
                        // The row's Position is not written as is. It is passed to
                        // ScaleCalculationTool.GetPosition and the Value of the result is saved
                        // under the Position key, so reading back assigns that Value text to
                        // Position.
                        var position = ScaleCalculationTool.GetPosition(scaleDimension.Position);
                        ModelScaleDimensionList += "Position," + position.Value + ":";
                        ModelScaleDimensionList += "CrHeight," + scaleDimension.CrHeight + ":";
                        ModelScaleDimensionList += "CrWidth," + scaleDimension.CrWidth + ":";
                        ModelScaleDimensionList += "CuttingOffB," + scaleDimension.CuttingOffB + ":";
                        ModelScaleDimensionList += "CuttingOffBDisplay," + scaleDimension.CuttingOffBDisplay + ":";
                        ModelScaleDimensionList += "NumberB," + scaleDimension.NumberB + ":";
                        ModelScaleDimensionList += "|";
                    }
                    break;
                case VarietyTypes.Baseboard:
                    foreach (ScaleDimension scaleDimension in ScaleDimensionList)
                    {
                        ModelScaleDimensionList += "LengthBoard," + scaleDimension.LengthBoard + ":";
                        ModelScaleDimensionList += "CuttingOffBoard," + scaleDimension.CuttingOffBoard + ":";
                        ModelScaleDimensionList += "CuttingOffBoardDisplay," + scaleDimension.CuttingOffBoardDisplay + ":";
                        ModelScaleDimensionList += "|";
                    }
                    break;
                case VarietyTypes.Carpet:
                    foreach (ScaleDimension scaleDimension in ScaleDimensionList)
                    {
                        // Carpet rows carry both the piece measurements and the room measurements,
                        // whichever of CarpetDimensions or RoomDimensions is selected.
                        ModelScaleDimensionList += "Sizing," + scaleDimension.Sizing + ":";
                        ModelScaleDimensionList += "FinishWidth," + scaleDimension.FinishWidth + ":";
                        ModelScaleDimensionList += "LengthCarpet," + scaleDimension.LengthCarpet + ":";
                        ModelScaleDimensionList += "NumberCarpet," + scaleDimension.NumberCarpet + ":";
                        ModelScaleDimensionList += "RoomVerticalSunRoom," + scaleDimension.RoomVerticalSunRoom + ":";
                        ModelScaleDimensionList += "RoomHorizontalSunRoom," + scaleDimension.RoomHorizontalSunRoom + ":";
                        ModelScaleDimensionList += "|";
                    }
                    break;
                case VarietyTypes.Tile:
                    foreach (ScaleDimension scaleDimension in ScaleDimensionList)
                    {
                        // As with Position, Kubun is saved as the Value returned by
                        // ScaleCalculationTool.GetKubun for the row's Kubun, not as the field
                        // itself.
                        var kubun = ScaleCalculationTool.GetKubun(scaleDimension.Kubun);
                        ModelScaleDimensionList += "Kubun," + kubun.Value + ":";
                        ModelScaleDimensionList += "RoomHorizontalSun," + scaleDimension.RoomHorizontalSun + ":";
                        ModelScaleDimensionList += "RoomVerticalSun," + scaleDimension.RoomVerticalSun + ":";
                        ModelScaleDimensionList += "HorizontalOffset," + scaleDimension.HorizontalOffset + ":";
                        ModelScaleDimensionList += "VerticalOffset," + scaleDimension.VerticalOffset + ":";
                        ModelScaleDimensionList += "MinimumEdgeLeft," + scaleDimension.MinimumEdgeLeft + ":";
                        ModelScaleDimensionList += "MinimumEdgeRight," + scaleDimension.MinimumEdgeRight + ":";
                        ModelScaleDimensionList += "MinimumEdgeTop," + scaleDimension.MinimumEdgeTop + ":";
                        ModelScaleDimensionList += "MinimumEdgeLower," + scaleDimension.MinimumEdgeLower + ":";
                        ModelScaleDimensionList += "NumberTile," + scaleDimension.NumberTile + ":";
                        ModelScaleDimensionList += "|";
                    }
                    break;
                default:
                    break;
            }

            return ModelScaleDimensionList;
        }

        public string GetModelScaleResult()
        {
            // Writes the nine result-tab values in the same "Name,value:" layout, independent of
            // VarietyType. Null values give empty pairs such as "Quantity,:". Because every key
            // names a property of this class, the reflection path in
            // SetModelScaleCalculationSetting can assign them.
            string ModelScaleResult = "";

            ModelScaleResult += "RadioButtonWork," + RadioButtonWork + ":";
            ModelScaleResult += "Quantity," + Quantity + ":";
            ModelScaleResult += "Unit," + Unit + ":";
            ModelScaleResult += "quantity_sale," + quantity_sale + ":";
            ModelScaleResult += "quantity_purchase," + quantity_purchase + ":";
            ModelScaleResult += "quantity_construction," + quantity_construction + ":";
            ModelScaleResult += "unit_sale," + unit_sale + ":";
            ModelScaleResult += "unit_purchase," + unit_purchase + ":";
            ModelScaleResult += "unit_construction," + unit_construction + ":";

            return ModelScaleResult;
        }

        private bool _isCushionFloor;
        private bool _isTileCarpet;
        private VarietyTypes _varietyType;
        private string _eventPlace;
        private string _place;
        private string _varietyCode;
        private string _varietyName;
        private string _productCd;
        private string _productName;
        private double _repeat;
        private double _cuttingAllowance;
        private double _buyUnit;
        private double _effectiveWidth;
        private double _lossRate;
        private double _effectiveLength;
        private double _caseQuantity;
        /// <summary>
        /// Starts true, so a new setting measures by carpet dimensions and RoomDimensions starts
        /// false, keeping the two opposite from the start.
        /// </summary>
        private bool _carpetDimensions = true;
        private bool _roomDimensions;
        private int _tileDimensions;
        private int _tileMinimumDimensions;
        private double _deemedM2;
        /// <summary>
        /// Starts true, so IsNotReuse starts false and the pair stays opposite.
        /// </summary>
        private bool _isReuse = true;
        private bool _isNotReuse;
        /// <summary>
        /// Has no initial list and stays null until ScaleDimensionList is assigned.
        /// </summary>
        private List<ScaleDimension> _scaleDimensionList;

        #region 施工計算の項目
        // ①建材タイプ
        private byte? _cr_sale_type = null;

        // ②建材タイプの単位
        private byte? _cr_sale_unit = null;

        // ③発注数量タイプ
        private byte? _cr_purchase_type = null;

        // ④発注数量タイプの単位
        private byte? _cr_purchase_unit = null;

        // ⑤施工数量タイプ
        private byte? _cr_construction_type = null;

        // ⑥施工数量タイプの単位
        private byte? _cr_construction_unit = null;

        // ①建材タイプ
        private byte? _bb_sale_type = null;

        // ②建材タイプの単位
        private byte? _bb_sale_unit = null;

        // ③発注数量タイプ
        private byte? _bb_purchase_type = null;

        // ④発注数量タイプの単位
        private byte? _bb_purchase_unit = null;

        // ⑤施工数量タイプ
        private byte? _bb_construction_type = null;

        // ⑥施工数量タイプの単位
        private byte? _bb_construction_unit = null;

        // ①建材タイプ
        private byte? _pt_sale_type = null;

        // ②建材タイプの単位
        private byte? _pt_sale_unit = null;

        // ③発注数量タイプ
        private byte? _pt_purchase_type = null;

        // ④発注数量タイプの単位
        private byte? _pt_purchase_unit = null;

        // ⑤施工数量タイプ
        private byte? _pt_construction_type = null;

        // ⑥施工数量タイプの単位
        private byte? _pt_construction_unit = null;
        // ①建材タイプ
        private byte? _ca_sale_type = null;

        // ②建材タイプの単位
        private byte? _ca_sale_unit = null;

        // ③発注数量タイプ
        private byte? _ca_purchase_type = null;

        // ④発注数量タイプの単位
        private byte? _ca_purchase_unit = null;

        // ⑤施工数量タイプ
        private byte? _ca_construction_type = null;

        // ⑥施工数量タイプの単位
        private byte? _ca_construction_unit = null;
        #endregion

        #region 結果タブの項目
        // ラジオボタンの状態
        private int? _radioButtonWork;

        // 数量
        private double? _quantity;

        // 単位
        private string _unit;

        // 建材タイプの数量
        private double? _quantity_sale;

        // 発注数量タイプの数量
        private double? _quantity_purchase;

        // 施工数量タイプの数量
        private double? _quantity_construction;

        // 建材タイプの単位
        private string _unit_sale;

        // 発注数量タイプの単位
        private string _unit_purchase;

        // 施工数量タイプの単位
        private string _unit_construction;
        #endregion
    }
}
