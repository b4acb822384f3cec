/*
 * Turns a grid of measured dimension rows into sale, purchase and construction quantities for one
 * product variety, and returns the chosen quantity and unit through ReturnModel. The one-argument
 * constructor keeps the caller's ScaleCalculationSetting and its rows. Initialize fills the enum
 * combos, restores saved choices and quantities, then wires listeners. Grid cell edits and setting
 * changes flow through _changedEvent into per-variety routines that recompute each row's derived
 * columns in place. The calculate command passes the checked rows to ScaleCalculationTool, and
 * DialogClose writes the selections back into the same setting object. _radioButtonVarietyType
 * picks the branch at every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldeRel.Enums;
using static PeldeRel.Enums.Dlengths;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.Data;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// スケールの計算 ビューモデル
    /// </summary>
    public class Z_7_1ViewModel : DialogViewModelBase
    {
        #region Function
        /// <summary>
        /// スケールの計算 ボタン／メニュークリックイベント
        /// </summary>
        private ViewModelCommand _scaleCalculationCommand;

        /// <summary>
        /// スケールの計算
        /// </summary>
        public ViewModelCommand ScaleCalculationCommand
        {
            // The command is created on the first read and cached in the backing field, so every
            // binding that reads this property gets the same ViewModelCommand instance wired to
            // _scaleCalculationSet.
            get
            {
                if (this._scaleCalculationCommand == null)
                    this._scaleCalculationCommand = new ViewModelCommand(this._scaleCalculationSet);
                return this._scaleCalculationCommand;
            }
        }

        /// <summary>
        /// スケールの計算 ボタン／メニュークリック時のイベントの実処理報告
        /// </summary>
        private void _scaleCalculationSet()
        {
            // スケール寸法情報
            List<ScaleDimension> ScaleDimensions = null;
            
            // スケール寸法データ
            if (ScaleDimensionList.Count(x => x.IsChecked) >= 1)
            {
                // Only rows whose IsChecked is true take part in the calculation. If the list has
                // no checked row, E0013 is shown and the method returns before any quantity is
                // touched, so QuantitySale, QuantityMaterial and QuantityWork keep whatever values
                // they held before the click.
                ScaleDimensions = ScaleDimensionList.Where(x => x.IsChecked).ToList();
            }
            else
            {
                //エラーメッセージ
                ShowMessage.ShowErrorMessages(MessageError.E0013);
                return;
            }

            // Both locals are reused for each of the three calls in a branch. They are reassigned
            // from that role's own type and unit selections immediately before each call, so one
            // role's choice never leaks into the next.
            int typeNumeric = 0;
            int unitNumeric = 0;

            // Each variety case makes three calls to the same ScaleCalculationTool method, one per
            // role (sale, purchase, construction), and overwrites all three quantity properties
            // regardless of which RadioButtonWork is selected. A variety value that matches none
            // of the cases leaves all three quantities unchanged.
            switch (_radioButtonVarietyType)
            {
                // 装飾（クロスA）
                case ScaleCalculationSetting.VarietyTypes.ClothA:
                    // The selected EnumHolder's Value is cast to int, so the tool receives only
                    // plain numbers for type and unit, plus the whole setting object and the list
                    // of checked rows.
                    typeNumeric = (int)SelectedSaleCrCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedSaleCrCalculatingUnitSource.Value;
                    QuantitySale = (double)ScaleCalculationTool.ClothA(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedMaterialCrCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedMaterialCrCalculatingUnitSource.Value;
                    QuantityMaterial = (double)ScaleCalculationTool.ClothA(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);
                    
                    typeNumeric = (int)SelectedWorkCrCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedWorkCrCalculatingUnitSource.Value;
                    QuantityWork = (double)ScaleCalculationTool.ClothA(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);
                    break;
                // 装飾（クロスB）
                case ScaleCalculationSetting.VarietyTypes.ClothB:
                    // Cloth B reads the same Cr type and unit selections as Cloth A, because both
                    // cloth varieties share one set of combos. Only the tool method that turns
                    // them into a quantity differs.
                    typeNumeric = (int)SelectedSaleCrCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedSaleCrCalculatingUnitSource.Value;
                    QuantitySale = (double)ScaleCalculationTool.ClothB(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedMaterialCrCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedMaterialCrCalculatingUnitSource.Value;
                    QuantityMaterial = (double)ScaleCalculationTool.ClothB(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedWorkCrCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedWorkCrCalculatingUnitSource.Value;
                    QuantityWork = (double)ScaleCalculationTool.ClothB(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);
                    break;
                // 装飾（基材）
                case ScaleCalculationSetting.VarietyTypes.Baseboard:
                    // The baseboard branch reads the Bb selections and otherwise follows the same
                    // three-role pattern as the cloth branches.
                    typeNumeric = (int)SelectedSaleBbCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedSaleBbCalculatingUnitSource.Value;
                    QuantitySale = (double)ScaleCalculationTool.Baseboard(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedMaterialBbCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedMaterialBbCalculatingUnitSource.Value;
                    QuantityMaterial = (double)ScaleCalculationTool.Baseboard(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedWorkBbCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedWorkBbCalculatingUnitSource.Value;
                    QuantityWork = (double)ScaleCalculationTool.Baseboard(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);
                    break;
                // 装飾（カーペット）
                case ScaleCalculationSetting.VarietyTypes.Carpet:

                    // Holds the display name of a carpet type that the later warning reports. Each
                    // role that picks TotalWidth or NumberWidth overwrites it, so when several
                    // roles qualify, the work role's name wins over purchase, and purchase wins
                    // over sale.
                    string carpetDimensionsText = null;

                    typeNumeric = (int)SelectedSaleCaCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedSaleCaCalculatingUnitSource.Value;
                    // One converter is created per click and reused for all three roles. It turns
                    // a CaCalculatingType into the display string used in the message.
                    var converter = new EnumDisplayNameConverter(typeof(CaCalculatingType));
                    switch ((CaCalculatingType)typeNumeric)
                    {
                        case CaCalculatingType.TotalWidth:
                        case CaCalculatingType.NumberWidth:
                            carpetDimensionsText = converter.ConvertToString((CaCalculatingType)typeNumeric);
                            break;
                    }
                    // Carpet is the only variety whose tool call also receives IsCarpetDimensions,
                    // so the finished-size or room-size radio choice takes part in the carpet
                    // quantity.
                    QuantitySale = (double)ScaleCalculationTool.Carpet(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions, IsCarpetDimensions);

                    typeNumeric = (int)SelectedMaterialCaCalculatingTypeSource.Value;
                    switch ((CaCalculatingType)typeNumeric)
                    {
                        case CaCalculatingType.TotalWidth:
                        case CaCalculatingType.NumberWidth:
                            carpetDimensionsText = converter.ConvertToString((CaCalculatingType)typeNumeric);
                            break;
                    }
                    // The unit is read after the type check here. The order does not matter
                    // because the switch above touches only carpetDimensionsText, not unitNumeric.
                    unitNumeric = (int)SelectedMaterialCaCalculatingUnitSource.Value;
                    QuantityMaterial = (double)ScaleCalculationTool.Carpet(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions, IsCarpetDimensions);

                    typeNumeric = (int)SelectedWorkCaCalculatingTypeSource.Value;
                    switch ((CaCalculatingType)typeNumeric)
                    {
                        case CaCalculatingType.TotalWidth:
                        case CaCalculatingType.NumberWidth:
                            carpetDimensionsText = converter.ConvertToString((CaCalculatingType)typeNumeric);
                            break;
                    }
                    unitNumeric = (int)SelectedWorkCaCalculatingUnitSource.Value;
                    QuantityWork = (double)ScaleCalculationTool.Carpet(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions, IsCarpetDimensions);

                    // The warning appears only when room dimensions are selected
                    // (IsCarpetDimensions false) and at least one role uses TotalWidth or
                    // NumberWidth. It is shown after all three quantities have already been
                    // recalculated, so the new numbers stay on screen alongside the message.
                    if (!IsCarpetDimensions && carpetDimensionsText != null)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0083, new string[] { "部屋寸法から", carpetDimensionsText });
                    }

                    break;
                // 装飾（タイル）
                case ScaleCalculationSetting.VarietyTypes.Tile:
                    // The tile branch passes the Pt selections and no separate reuse flag. The
                    // tool gets only the setting, the checked rows, and the type and unit numbers.
                    typeNumeric = (int)SelectedSalePtCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedSalePtCalculatingUnitSource.Value;
                    QuantitySale = (double)ScaleCalculationTool.Tile(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedMaterialPtCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedMaterialPtCalculatingUnitSource.Value;
                    QuantityMaterial = (double)ScaleCalculationTool.Tile(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);

                    typeNumeric = (int)SelectedWorkPtCalculatingTypeSource.Value;
                    unitNumeric = (int)SelectedWorkPtCalculatingUnitSource.Value;
                    QuantityWork = (double)ScaleCalculationTool.Tile(typeNumeric, unitNumeric, ScaleCalculation, ScaleDimensions);
                    break;
            }

            this.RaisePropertyChanged("_scaleCalculationSet");
        }

        /// <summary>
        /// 数量 - 作用
        /// </summary>
        public enum WorkType
        {
            /// <summary>
            /// 販売(Sales)
            /// </summary>
            Sale = 0,

            /// <summary>
            /// 仕入(Material)
            /// </summary>
            Material = 1,

            /// <summary>
            /// 施工(Work)
            /// </summary>
            Work = 2
        }
        #endregion

        #region ScaleCalculation
        /// <summary>
        /// スケール寸法選択値
        /// </summary>
        private ScaleDimension _selectedDimension = new ScaleDimension();

        /// <summary>
        /// スケールの計算 初期設定
        /// </summary>
        public Z_7_1ViewModel()
        {
            //SQLを発行するスレッドと同じスレッド上でイベントハンドラを実行してよいビューモデルか判定する値
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // With no setting supplied, _scaleCalculation stays null while Initialize runs. Every
            // null-conditional check there falls back to the defaults, only the IsReuse and
            // IsNotReuse listeners are registered, and the dimension list stays null.
            Initialize();
        }

        /// <summary>
        /// スケールの計算 初期設定
        /// </summary>
        public Z_7_1ViewModel(ScaleCalculationSetting inScaleParameter)
        {
            //SQLを発行するスレッドと同じスレッド上でイベントハンドラを実行してよいビューモデルか判定する値
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            
            // A null argument is replaced with a new setting, so _scaleCalculation is never null
            // on this path. DialogClose and the row recalculations dereference it without checks.
            if (inScaleParameter == null)
            {
                inScaleParameter = new ScaleCalculationSetting();
            }
            // The caller's instance itself is stored, not a copy, so every write in DialogClose,
            // including clearing Quantity and Unit on cancel, is visible to whoever passed the
            // setting in. This constructor does not call Initialize itself.
            _scaleCalculation = inScaleParameter;

            // スケール寸法情報設定
            _scaleDimensionList = new List<ScaleDimension>();
            // A non-null list from the setting is shared by reference, so changes to IsChecked and
            // the derived cutting and tile columns land on the caller's row objects. A null list
            // is replaced by an empty one, which keeps Count and the row commands working.
            if (inScaleParameter.ScaleDimensionList != null)
            {
                _scaleDimensionList = inScaleParameter.ScaleDimensionList;
            }

            // 品種タイプ
            RadioButtonVarietyType = _scaleCalculation.VarietyType;

            // 作用
            if (inScaleParameter.RadioButtonWork.HasValue)
            {
                // The stored int is cast straight to WorkType: 0 Sale, 1 Material, 2 Work. A
                // number outside that range becomes an unnamed WorkType that matches no case in
                // the quantity switch in Initialize or in DialogClose.
                RadioButtonWork = (WorkType)inScaleParameter.RadioButtonWork;
            }
            else
            {
                // With no saved role, the dialog starts on Sale. Initialize then puts a single
                // saved Quantity into QuantitySale.
                RadioButtonWork = WorkType.Sale;
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// 初期化する
        /// </summary>
        public override void Initialize()
        {
            #region ComboBoxListInitialize

            // The combo source properties are auto-properties with no notification of their own.
            // Each assignment is therefore followed by an explicit RaisePropertyChanged so that
            // the bound combos rebuild their items.
            CrCalculatingTypeSource = EnumHelper.ToCollection<CrCalculatingType>();
            this.RaisePropertyChanged("CrCalculatingTypeSource");

            BbCalculatingTypeSource = EnumHelper.ToCollection<BbCalculatingType>();
            this.RaisePropertyChanged("BbCalculatingTypeSource");

            CaCalculatingTypeSource = EnumHelper.ToCollection<CaCalculatingType>();
            this.RaisePropertyChanged("CaCalculatingTypeSource");

            PtCalculatingTypeSource = EnumHelper.ToCollection<PtCalculatingType>();
            this.RaisePropertyChanged("PtCalculatingTypeSource");

            // 種別：販売
            SelectedSaleCrCalculatingTypeSource = CrCalculatingTypeSource.FirstOrDefault(w => w.Value == CrCalculatingType.Actual);
            // A lifted comparison makes a null setting, or a null or zero stored code, evaluate to
            // false, so the default entry stays selected. A positive code is turned into the enum
            // with Enum.ToObject and looked up in the source. For example, a stored 2 selects the
            // entry whose CrCalculatingType has value 2.
            if (_scaleCalculation?.cr_sale_type > 0)
            {
                CrCalculatingType enumValue = (CrCalculatingType)Enum.ToObject(typeof(CrCalculatingType), _scaleCalculation?.cr_sale_type);
                SelectedSaleCrCalculatingTypeSource = CrCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // Baseboard follows the same restore rule as cloth. All four sale type combos default
            // to their Actual entry before any saved code is applied.
            SelectedSaleBbCalculatingTypeSource = BbCalculatingTypeSource.FirstOrDefault(w => w.Value == BbCalculatingType.Actual);
            if (_scaleCalculation?.bb_sale_type > 0)
            {
                BbCalculatingType enumValue = (BbCalculatingType)Enum.ToObject(typeof(BbCalculatingType), _scaleCalculation?.bb_sale_type);
                SelectedSaleBbCalculatingTypeSource = BbCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // For carpet, the sale type restored here later decides, together with
            // IsCarpetDimensions, whether the room-dimension warning can appear.
            SelectedSaleCaCalculatingTypeSource = CaCalculatingTypeSource.FirstOrDefault(w => w.Value == CaCalculatingType.Actual);
            if (_scaleCalculation?.ca_sale_type > 0)
            {
                CaCalculatingType enumValue = (CaCalculatingType)Enum.ToObject(typeof(CaCalculatingType), _scaleCalculation?.ca_sale_type);
                SelectedSaleCaCalculatingTypeSource = CaCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }
            
            SelectedSalePtCalculatingTypeSource = PtCalculatingTypeSource.FirstOrDefault(w => w.Value == PtCalculatingType.Actual);
            if (_scaleCalculation?.pt_sale_type > 0)
            {
                PtCalculatingType enumValue = (PtCalculatingType)Enum.ToObject(typeof(PtCalculatingType), _scaleCalculation?.pt_sale_type);
                SelectedSalePtCalculatingTypeSource = PtCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // 種別：仕入
            SelectedMaterialCrCalculatingTypeSource = CrCalculatingTypeSource.FirstOrDefault(w => w.Value == CrCalculatingType.Integration);
            // Purchase type combos default to Integration rather than Actual. They are restored
            // from the *_purchase_type codes that DialogClose writes.
            if (_scaleCalculation?.cr_purchase_type > 0)
            {
                CrCalculatingType enumValue = (CrCalculatingType)Enum.ToObject(typeof(CrCalculatingType), _scaleCalculation?.cr_purchase_type);
                SelectedMaterialCrCalculatingTypeSource = CrCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedMaterialBbCalculatingTypeSource = BbCalculatingTypeSource.FirstOrDefault(w => w.Value == BbCalculatingType.Integration);
            if (_scaleCalculation?.bb_purchase_type > 0)
            {
                BbCalculatingType enumValue = (BbCalculatingType)Enum.ToObject(typeof(BbCalculatingType), _scaleCalculation?.bb_purchase_type);
                SelectedMaterialBbCalculatingTypeSource = BbCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedMaterialCaCalculatingTypeSource = CaCalculatingTypeSource.FirstOrDefault(w => w.Value == CaCalculatingType.Integration);
            if (_scaleCalculation?.ca_purchase_type > 0)
            {
                CaCalculatingType enumValue = (CaCalculatingType)Enum.ToObject(typeof(CaCalculatingType), _scaleCalculation?.ca_purchase_type);
                SelectedMaterialCaCalculatingTypeSource = CaCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // Tile purchase uses the same Integration default and positive-code override as the
            // other varieties.
            SelectedMaterialPtCalculatingTypeSource = PtCalculatingTypeSource.FirstOrDefault(w => w.Value == PtCalculatingType.Integration);
            if (_scaleCalculation?.pt_purchase_type > 0)
            {
                PtCalculatingType enumValue = (PtCalculatingType)Enum.ToObject(typeof(PtCalculatingType), _scaleCalculation?.pt_purchase_type);
                SelectedMaterialPtCalculatingTypeSource = PtCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // 種別：施工
            SelectedWorkCrCalculatingTypeSource = CrCalculatingTypeSource.FirstOrDefault(w => w.Value == CrCalculatingType.Integration);
            // Construction type combos also default to Integration. DialogClose writes them back
            // as *_construction_type bytes, which come back here on the next open.
            if (_scaleCalculation?.cr_construction_type > 0)
            {
                CrCalculatingType enumValue = (CrCalculatingType)Enum.ToObject(typeof(CrCalculatingType), _scaleCalculation?.cr_construction_type);
                SelectedWorkCrCalculatingTypeSource = CrCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedWorkBbCalculatingTypeSource = BbCalculatingTypeSource.FirstOrDefault(w => w.Value == BbCalculatingType.Integration);
            if (_scaleCalculation?.bb_construction_type > 0)
            {
                BbCalculatingType enumValue = (BbCalculatingType)Enum.ToObject(typeof(BbCalculatingType), _scaleCalculation?.bb_construction_type);
                SelectedWorkBbCalculatingTypeSource = BbCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedWorkCaCalculatingTypeSource = CaCalculatingTypeSource.FirstOrDefault(w => w.Value == CaCalculatingType.Integration);
            if (_scaleCalculation?.ca_construction_type > 0)
            {
                CaCalculatingType enumValue = (CaCalculatingType)Enum.ToObject(typeof(CaCalculatingType), _scaleCalculation?.ca_construction_type);
                SelectedWorkCaCalculatingTypeSource = CaCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedWorkPtCalculatingTypeSource = PtCalculatingTypeSource.FirstOrDefault(w => w.Value == PtCalculatingType.Integration);
            if (_scaleCalculation?.pt_construction_type > 0)
            {
                PtCalculatingType enumValue = (PtCalculatingType)Enum.ToObject(typeof(PtCalculatingType), _scaleCalculation?.pt_construction_type);
                SelectedWorkPtCalculatingTypeSource = PtCalculatingTypeSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // Unit combos get the same explicit notifications as the type combos. Their default is
            // simply the first entry the EnumHelper collection yields, not a named member.
            CrCalculatingUnitSource = EnumHelper.ToCollection<CrCalculatingUnit>();
            this.RaisePropertyChanged("CrCalculatingUnitSource");

            BbCalculatingUnitSource = EnumHelper.ToCollection<BbCalculatingUnit>();
            this.RaisePropertyChanged("BbCalculatingUnitSource");

            CaCalculatingUnitSource = EnumHelper.ToCollection<CaCalculatingUnit>();
            this.RaisePropertyChanged("CaCalculatingUnitSource");

            PtCalculatingUnitSource = EnumHelper.ToCollection<PtCalculatingUnit>();
            this.RaisePropertyChanged("PtCalculatingUnitSource");

            // 種別：販売
            SelectedSaleCrCalculatingUnitSource = CrCalculatingUnitSource.FirstOrDefault();
            // A stored unit code of 0 is indistinguishable from "not set", so it keeps the first
            // entry instead of looking up the enum member with value 0.
            if (_scaleCalculation?.cr_sale_unit > 0)
            {
                CrCalculatingUnit enumValue = (CrCalculatingUnit)Enum.ToObject(typeof(CrCalculatingUnit), _scaleCalculation?.cr_sale_unit);
                SelectedSaleCrCalculatingUnitSource = CrCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedSaleBbCalculatingUnitSource = BbCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.bb_sale_unit > 0)
            {
                BbCalculatingUnit enumValue = (BbCalculatingUnit)Enum.ToObject(typeof(BbCalculatingUnit), _scaleCalculation?.bb_sale_unit);
                SelectedSaleBbCalculatingUnitSource = BbCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedSaleCaCalculatingUnitSource = CaCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.ca_sale_unit > 0)
            {
                CaCalculatingUnit enumValue = (CaCalculatingUnit)Enum.ToObject(typeof(CaCalculatingUnit), _scaleCalculation?.ca_sale_unit);
                SelectedSaleCaCalculatingUnitSource = CaCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedSalePtCalculatingUnitSource = PtCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.pt_sale_unit > 0)
            {
                PtCalculatingUnit enumValue = (PtCalculatingUnit)Enum.ToObject(typeof(PtCalculatingUnit), _scaleCalculation?.pt_sale_unit);
                SelectedSalePtCalculatingUnitSource = PtCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // 種別：仕入
            SelectedMaterialCrCalculatingUnitSource = CrCalculatingUnitSource.FirstOrDefault();
            // Purchase unit restore follows the same rule, reading the *_purchase_unit bytes saved
            // on OK.
            if (_scaleCalculation?.cr_purchase_unit > 0)
            {
                CrCalculatingUnit enumValue = (CrCalculatingUnit)Enum.ToObject(typeof(CrCalculatingUnit), _scaleCalculation?.cr_purchase_unit);
                SelectedMaterialCrCalculatingUnitSource = CrCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedMaterialBbCalculatingUnitSource = BbCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.bb_purchase_unit > 0)
            {
                BbCalculatingUnit enumValue = (BbCalculatingUnit)Enum.ToObject(typeof(BbCalculatingUnit), _scaleCalculation?.bb_purchase_unit);
                SelectedMaterialBbCalculatingUnitSource = BbCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedMaterialCaCalculatingUnitSource = CaCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.ca_purchase_unit > 0)
            {
                CaCalculatingUnit enumValue = (CaCalculatingUnit)Enum.ToObject(typeof(CaCalculatingUnit), _scaleCalculation?.ca_purchase_unit);
                SelectedMaterialCaCalculatingUnitSource = CaCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedMaterialPtCalculatingUnitSource = PtCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.pt_purchase_unit > 0)
            {
                PtCalculatingUnit enumValue = (PtCalculatingUnit)Enum.ToObject(typeof(PtCalculatingUnit), _scaleCalculation?.pt_purchase_unit);
                SelectedMaterialPtCalculatingUnitSource = PtCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            // 種別：施工
            SelectedWorkCrCalculatingUnitSource = CrCalculatingUnitSource.FirstOrDefault();
            // Construction unit restore reads *_construction_unit and falls back to the first
            // entry.
            if (_scaleCalculation?.cr_construction_unit > 0)
            {
                CrCalculatingUnit enumValue = (CrCalculatingUnit)Enum.ToObject(typeof(CrCalculatingUnit), _scaleCalculation?.cr_construction_unit);
                SelectedWorkCrCalculatingUnitSource = CrCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedWorkBbCalculatingUnitSource = BbCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.bb_construction_unit > 0)
            {
                BbCalculatingUnit enumValue = (BbCalculatingUnit)Enum.ToObject(typeof(BbCalculatingUnit), _scaleCalculation?.bb_construction_unit);
                SelectedWorkBbCalculatingUnitSource = BbCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedWorkCaCalculatingUnitSource = CaCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.ca_construction_unit > 0)
            {
                CaCalculatingUnit enumValue = (CaCalculatingUnit)Enum.ToObject(typeof(CaCalculatingUnit), _scaleCalculation?.ca_construction_unit);
                SelectedWorkCaCalculatingUnitSource = CaCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }

            SelectedWorkPtCalculatingUnitSource = PtCalculatingUnitSource.FirstOrDefault();
            if (_scaleCalculation?.pt_construction_unit > 0)
            {
                PtCalculatingUnit enumValue = (PtCalculatingUnit)Enum.ToObject(typeof(PtCalculatingUnit), _scaleCalculation?.pt_construction_unit);
                SelectedWorkPtCalculatingUnitSource = PtCalculatingUnitSource.FirstOrDefault(w => w.Value == enumValue);
            }
            
            // 補足情報
            if (_scaleCalculation != null)
            {
                // When the variety was set in the constructor, the IsCarpet setter forced
                // finished-size mode. This step replaces that default with the saved
                // CarpetDimensions value and makes IsRoomDimensions its inverse, so exactly one of
                // the two radio flags ends up true.
                if(_radioButtonVarietyType == ScaleCalculationSetting.VarietyTypes.Carpet)
                {
                    IsCarpetDimensions = _scaleCalculation.CarpetDimensions;
                    IsRoomDimensions = !IsCarpetDimensions;
                }
                // The saved reuse choice is restored before _setListner runs below. This IsReuse
                // change therefore does not trigger a tile recalculation.
                if (_radioButtonVarietyType == ScaleCalculationSetting.VarietyTypes.Tile)
                {
                    IsReuse = _scaleCalculation.IsReuse;
                    IsNotReuse = !IsReuse;
                }
                
            }

            // 数量設定
            if (_scaleCalculation?.Quantity != null)
            {
                // A single saved Quantity goes into the field of the saved work role. For example,
                // Quantity 12 with RadioButtonWork Material fills QuantityMaterial only.
                switch (RadioButtonWork)
                {
                    case WorkType.Sale:
                        QuantitySale = _scaleCalculation.Quantity;
                        break;
                    case WorkType.Material:
                        QuantityMaterial = _scaleCalculation.Quantity;
                        break;
                    case WorkType.Work:
                        QuantityWork = _scaleCalculation.Quantity;
                        break;
                }
            }

            // Per-role saved quantities are applied after the single Quantity and take precedence
            // over it. The role that received Quantity above ends up with its stored per-role
            // value whenever one exists.
            if (_scaleCalculation?.quantity_sale != null)
            {
                QuantitySale = _scaleCalculation?.quantity_sale;
            }

            if (_scaleCalculation?.quantity_purchase != null)
            {
                QuantityMaterial = _scaleCalculation?.quantity_purchase;
            }

            if (_scaleCalculation?.quantity_construction != null)
            {
                QuantityWork = _scaleCalculation?.quantity_construction;
            }
            #endregion

            #region SetEventHandler
            // 各プロパティが更新されたときのイベントを登録する
            _setListner();
            #endregion

            // 詳細区分
            PositionDetailList = EnumHelper.ToCollection<Position>(true);

            // 区分
            KubunDetailList = EnumHelper.ToCollection<Kubun>(true);
            // The field was set directly in the constructor, bypassing the ScaleDimensionList
            // setter, so no notification has fired yet. Raising it here makes the grid pick up the
            // rows.
            this.RaisePropertyChanged("ScaleDimensionList");
        }
        #endregion

        #region DialogClose
        /// <summary>
        /// モードレスの値取得すると値をプロパティセットしてEditViewModelへ渡す
        /// ダイアログが閉じた時の処理メソッド
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            // Quantity and Unit are cleared on every close, including cancel. Because
            // _scaleCalculation is the caller's own instance, a cancelled dialog leaves both null
            // on the caller's object, and ReturnModel.DataClass is not assigned.
            _scaleCalculation.Quantity = null;
            _scaleCalculation.Unit = null;
            // Only OK copies the screen state back into the setting.
            if (param == SystemSettingEnum.ReturnType.OK)
            {
                // 画面上の数量取得
                switch (_radioButtonWork)
                {
                    // The returned quantity and unit both come from the selected work role. The
                    // unit is the Key of the chosen unit entry, so the caller receives that key,
                    // not the enum number.
                    case WorkType.Sale: // 販売
                        _scaleCalculation.Quantity = QuantitySale;
                        switch (_radioButtonVarietyType)
                        {
                            // Both cloth varieties take their unit from the Cr unit combo of the
                            // role being returned.
                            case ScaleCalculationSetting.VarietyTypes.ClothA:
                                _scaleCalculation.Unit = SelectedSaleCrCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.ClothB:
                                _scaleCalculation.Unit = SelectedSaleCrCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Baseboard:
                                _scaleCalculation.Unit = SelectedSaleBbCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Carpet:
                                _scaleCalculation.Unit = SelectedSaleCaCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Tile:
                                _scaleCalculation.Unit = SelectedSalePtCalculatingUnitSource.Key;
                                break;
                        }
                        break;

                    // Purchase returns QuantityMaterial with the purchase unit of the current
                    // variety.
                    case WorkType.Material: // 仕入
                        _scaleCalculation.Quantity = QuantityMaterial;
                        switch (_radioButtonVarietyType)
                        {
                            case ScaleCalculationSetting.VarietyTypes.ClothA:
                                _scaleCalculation.Unit = SelectedMaterialCrCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.ClothB:
                                _scaleCalculation.Unit = SelectedMaterialCrCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Baseboard:
                                _scaleCalculation.Unit = SelectedMaterialBbCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Carpet:
                                _scaleCalculation.Unit = SelectedMaterialCaCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Tile:
                                _scaleCalculation.Unit = SelectedMaterialPtCalculatingUnitSource.Key;
                                break;
                        }
                        break;

                    // Construction returns QuantityWork with the construction unit of the current
                    // variety.
                    case WorkType.Work: // 施工
                        _scaleCalculation.Quantity = QuantityWork;
                        switch (_radioButtonVarietyType)
                        {
                            case ScaleCalculationSetting.VarietyTypes.ClothA:
                                _scaleCalculation.Unit = SelectedWorkCrCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.ClothB:
                                _scaleCalculation.Unit = SelectedWorkCrCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Baseboard:
                                _scaleCalculation.Unit = SelectedWorkBbCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Carpet:
                                _scaleCalculation.Unit = SelectedWorkCaCalculatingUnitSource.Key;
                                break;
                            case ScaleCalculationSetting.VarietyTypes.Tile:
                                _scaleCalculation.Unit = SelectedWorkPtCalculatingUnitSource.Key;
                                break;
                        }
                        break;
                }

                // 数量が空欄、または単位は指定がない場合エラー
                if (!_scaleCalculation.Quantity.HasValue || _scaleCalculation.Unit == null)
                {
                    //エラーメッセージ
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    // When the chosen role's quantity is blank or no unit key was found, E0008 is
                    // shown and the method returns before base.DialogClose, so the base class
                    // close handling is not reached on this call. Quantity has already been
                    // overwritten at this point.
                    return;
                }

                // 数量の設定
                switch (_radioButtonVarietyType)
                {
                    // 装飾（クロスA）、装飾（クロスB）
                    case ScaleCalculationSetting.VarietyTypes.ClothA:
                    // All three roles' type and unit codes are saved only for the current variety.
                    // Codes saved earlier for the other varieties stay on the setting, so
                    // Initialize can restore them if the dialog is reopened on another variety.
                    case ScaleCalculationSetting.VarietyTypes.ClothB:
                        // 種別:販売
                        _scaleCalculation.cr_sale_type = (byte)SelectedSaleCrCalculatingTypeSource.Value;
                        // Value is narrowed to byte for storage. These are the same codes
                        // Initialize turns back into enum members through Enum.ToObject.
                        _scaleCalculation.cr_sale_unit = (byte)SelectedSaleCrCalculatingUnitSource.Value;
                        // unit_sale keeps the entry's Key alongside the numeric code, so the
                        // caller has the display key for each role and not just the returned one.
                        _scaleCalculation.unit_sale = SelectedSaleCrCalculatingUnitSource.Key;

                        // 種別:仕入
                        _scaleCalculation.cr_purchase_type = (byte)SelectedMaterialCrCalculatingTypeSource.Value;
                        _scaleCalculation.cr_purchase_unit = (byte)SelectedMaterialCrCalculatingUnitSource.Value;
                        _scaleCalculation.unit_purchase = SelectedMaterialCrCalculatingUnitSource.Key;

                        // 種別:施工
                        _scaleCalculation.cr_construction_type = (byte)SelectedWorkCrCalculatingTypeSource.Value;
                        _scaleCalculation.cr_construction_unit = (byte)SelectedWorkCrCalculatingUnitSource.Value;
                        _scaleCalculation.unit_construction = SelectedWorkCrCalculatingUnitSource.Key;
                        break;
                    // 装飾（基材）
                    case ScaleCalculationSetting.VarietyTypes.Baseboard:
                        // 種別:販売
                        _scaleCalculation.bb_sale_type = (byte)SelectedSaleBbCalculatingTypeSource.Value;
                        _scaleCalculation.bb_sale_unit = (byte)SelectedSaleBbCalculatingUnitSource.Value;
                        _scaleCalculation.unit_sale = SelectedSaleBbCalculatingUnitSource.Key;

                        // 種別:仕入
                        _scaleCalculation.bb_purchase_type = (byte)SelectedMaterialBbCalculatingTypeSource.Value;
                        _scaleCalculation.bb_purchase_unit = (byte)SelectedMaterialBbCalculatingUnitSource.Value;
                        _scaleCalculation.unit_purchase = SelectedMaterialBbCalculatingUnitSource.Key;

                        // 種別:施工
                        _scaleCalculation.bb_construction_type = (byte)SelectedWorkBbCalculatingTypeSource.Value;
                        _scaleCalculation.bb_construction_unit = (byte)SelectedWorkBbCalculatingUnitSource.Value;
                        _scaleCalculation.unit_construction = SelectedWorkBbCalculatingUnitSource.Key;
                        break;
                    // 装飾（カーペット）
                    case ScaleCalculationSetting.VarietyTypes.Carpet:
                        // 種別:販売
                        _scaleCalculation.ca_sale_type = (byte)SelectedSaleCaCalculatingTypeSource.Value;
                        _scaleCalculation.ca_sale_unit = (byte)SelectedSaleCaCalculatingUnitSource.Value;
                        _scaleCalculation.unit_sale = SelectedSaleCaCalculatingUnitSource.Key;

                        // 種別:仕入
                        _scaleCalculation.ca_purchase_type = (byte)SelectedMaterialCaCalculatingTypeSource.Value;
                        _scaleCalculation.ca_purchase_unit = (byte)SelectedMaterialCaCalculatingUnitSource.Value;
                        _scaleCalculation.unit_purchase = SelectedMaterialCaCalculatingUnitSource.Key;

                        // 種別:施工
                        _scaleCalculation.ca_construction_type = (byte)SelectedWorkCaCalculatingTypeSource.Value;
                        _scaleCalculation.ca_construction_unit = (byte)SelectedWorkCaCalculatingUnitSource.Value;
                        _scaleCalculation.unit_construction = SelectedWorkCaCalculatingUnitSource.Key;
                        // Carpet also saves the finished-size or room-size mode, which Initialize
                        // restores into IsCarpetDimensions and IsRoomDimensions.
                        _scaleCalculation.CarpetDimensions = IsCarpetDimensions;
                        break;
                    // 装飾（タイル）
                    case ScaleCalculationSetting.VarietyTypes.Tile:
                        // 種別:販売
                        _scaleCalculation.pt_sale_type = (byte)SelectedSalePtCalculatingTypeSource.Value;
                        _scaleCalculation.pt_sale_unit = (byte)SelectedSalePtCalculatingUnitSource.Value;
                        _scaleCalculation.unit_sale = SelectedSalePtCalculatingUnitSource.Key;

                        // 種別:仕入
                        _scaleCalculation.pt_purchase_type = (byte)SelectedMaterialPtCalculatingTypeSource.Value;
                        _scaleCalculation.pt_purchase_unit = (byte)SelectedMaterialPtCalculatingUnitSource.Value;
                        _scaleCalculation.unit_purchase = SelectedMaterialPtCalculatingUnitSource.Key;

                        // 種別:施工
                        _scaleCalculation.pt_construction_type = (byte)SelectedWorkPtCalculatingTypeSource.Value;
                        _scaleCalculation.pt_construction_unit = (byte)SelectedWorkPtCalculatingUnitSource.Value;
                        _scaleCalculation.unit_construction = SelectedWorkPtCalculatingUnitSource.Key;
                        // Tile also saves the reuse choice, which Initialize restores into IsReuse
                        // and IsNotReuse.
                        _scaleCalculation.IsReuse = IsReuse;
                        break;
                }

                #region 切り上げ、切り捨て
                // 切り上げ、切り捨ての値計算
                var round = Math.Pow(10, -2);

                // 四捨五入
                _scaleCalculation.Quantity = Math.Round((double)_scaleCalculation.Quantity / round, 0, MidpointRounding.AwayFromZero) * round;

                // Only Quantity was rounded above, to two decimals away from zero. For example,
                // 3.14159 / 0.01 = 314.159, which rounds to 314, and 314 × 0.01 gives 3.14. The
                // three per-role quantities are stored exactly as shown on screen, unrounded.
                _scaleCalculation.quantity_sale = QuantitySale;
                _scaleCalculation.quantity_purchase = QuantityMaterial;
                _scaleCalculation.quantity_construction = QuantityWork;
                #endregion

                // 作用
                _scaleCalculation.RadioButtonWork = (int)RadioButtonWork;

                // The current list reference is written back. It may be a new list built by the
                // row commands, but its items are the same row objects the dialog has been
                // mutating.
                _scaleCalculation.ScaleDimensionList = ScaleDimensionList;

                // DataClass receives the same setting instance the caller passed in, not a copy.
                ReturnModel.DataClass = _scaleCalculation;
            }

            //親VM側からダイアログを閉じた原因を見て、何を返すかを変更させたいので処理を記述したメソッドを呼び出す
            base.DialogClose(param);
        }
        #endregion

        #region ScaleCalculation
        /// <summary>
        /// スケール
        /// </summary>
        private ScaleCalculationSetting _scaleCalculation;
        
        /// <summary>
        /// スケールを取得または設定する
        /// </summary>
        public ScaleCalculationSetting ScaleCalculation
        {
            // The ScaleCalculation setter skips notification when the same value is assigned
            // again.
            get { return this._scaleCalculation; }
            set
            {
                if (this._scaleCalculation == value)
                    return;
                this._scaleCalculation = value;
                this.RaisePropertyChanged("ScaleCalculation");
            }
        }
        #endregion

        #region RadioButtonVarietyType
        /// <summary> 
        /// 品種タイプ（ドレープ、クロス、基材、カーペット、タイル）
        /// </summary> 
        private ScaleCalculationSetting.VarietyTypes _radioButtonVarietyType;
        /// <summary> 
        /// 品種タイプを取得または設定する
        /// </summary> 
        public ScaleCalculationSetting.VarietyTypes RadioButtonVarietyType
        {
            // The variety getter returns the field that every switch in this class reads through
            // _radioButtonVarietyType.
            get { return this._radioButtonVarietyType; }
            set
            {
                // There is no equality guard, so assigning the current variety again re-runs the
                // flag reset. For Carpet this turns IsCarpet off and then on, and the cascade
                // leaves IsCarpetDimensions true and IsRoomDimensions false, discarding a restored
                // room-size choice. The field is set before the flags, so listeners fired by the
                // flags already see the new variety.
                _radioButtonVarietyType = value;
                // Clearing all five flags first guarantees that at most one remains true
                // afterwards. Exactly one remains true when the value is one of the listed
                // varieties.
                IsClothA = false;
                IsClothB = false;
                IsBaseboard = false;
                IsCarpet = false;
                IsTile = false;
                switch (_radioButtonVarietyType)
                {
                    case ScaleCalculationSetting.VarietyTypes.ClothA:
                        IsClothA = true;
                        break;
                    case ScaleCalculationSetting.VarietyTypes.ClothB:
                        IsClothB = true;
                        break;
                    case ScaleCalculationSetting.VarietyTypes.Baseboard:
                        IsBaseboard = true;
                        break;
                    case ScaleCalculationSetting.VarietyTypes.Carpet:
                        IsCarpet = true;
                        break;
                    case ScaleCalculationSetting.VarietyTypes.Tile:
                        IsTile = true;
                        break;
                }

                this.RaisePropertyChanged("RadioButtonVarietyType");
            }
        }
        #endregion

        #region IsClothA
        /// <summary>
        /// 品種タイプ（クロスA）
        /// </summary> 
        private bool _isClothA;
        /// <summary> 
        /// 品種タイプ（クロスA）を取得または設定する
        /// </summary> 
        public bool IsClothA
        {
            get { return this._isClothA; }
            set
            {
                if (this._isClothA == value)
                    return;
                this._isClothA = value;
                this.RaisePropertyChanged("IsClothA");

                // IsClothAB is computed from both cloth flags and has no setter, so each cloth
                // flag raises its notification by hand.
                this.RaisePropertyChanged("IsClothAB");
            }
        }
        #endregion

        #region IsClothB
        /// <summary>
        /// 品種タイプ（クロスB）
        /// </summary> 
        private bool _isClothB;
        /// <summary> 
        /// 品種タイプ（クロスB）を取得または設定する
        /// </summary> 
        public bool IsClothB
        {
            get { return this._isClothB; }
            set
            {
                if (this._isClothB == value)
                    return;
                this._isClothB = value;
                this.RaisePropertyChanged("IsClothB");

                this.RaisePropertyChanged("IsClothAB");
            }
        }
        #endregion

        #region IsClothAB
        /// <summary>
        /// 品種タイプ（クロスAB）
        /// </summary> 
        public bool IsClothAB
        {
            // True for either cloth variety, so one binding can serve both cloth layouts.
            get { return this._isClothA || this._isClothB; }
        }
        #endregion

        #region IsBaseboard
        /// <summary>
        /// 品種タイプ（基材）
        /// </summary> 
        private bool _isBaseboard;
        /// <summary> 
        /// 品種タイプ（基材）を取得または設定する
        /// </summary> 
        public bool IsBaseboard
        {
            get { return this._isBaseboard; }
            set
            {
                if (this._isBaseboard == value)
                    return;
                this._isBaseboard = value;
                this.RaisePropertyChanged("IsBaseboard");
            }
        }
        #endregion

        #region IsCarpet
        /// <summary>
        /// 品種タイプ（カーペット）
        /// </summary> 
        private bool _isCarpet;
        /// <summary> 
        /// 品種タイプ（カーペット）を取得または設定する
        /// </summary> 
        public bool IsCarpet
        {
            get { return this._isCarpet; }
            set
            {
                if (this._isCarpet == value)
                    return;
                this._isCarpet = value;

                // Turning carpet on selects finished-size mode and clears room-size mode. Turning
                // it off clears both radio flags.
                IsCarpetDimensions = value;
                IsRoomDimensions = false;

                this.RaisePropertyChanged("IsCarpet");
            }
        }
        #endregion

        #region IsCarpetDimensions
        /// <summary>
        /// 品種タイプ（カーペット）-し上がり寸法
        /// </summary> 
        private bool _isCarpetDimensions;
        /// <summary> 
        /// 品種タイプ（カーペット）-し上がり寸法を取得または設定する
        /// </summary> 
        public bool IsCarpetDimensions
        {
            get { return this._isCarpetDimensions; }
            set
            {
                if (this._isCarpetDimensions == value)
                    return;

                _isCarpetDimensions = value;
                this.RaisePropertyChanged("IsCarpetDimensions");
            }
        }
        #endregion

        #region IsRoomDimensions
        /// <summary>
        /// 品種タイプ（カーペット）-部屋寸法
        /// </summary> 
        private bool _isRoomDimensions;
        /// <summary> 
        /// 品種タイプ（カーペット）-部屋寸法を取得または設定する
        /// </summary> 
        public bool IsRoomDimensions
        {
            get { return this._isRoomDimensions; }
            set
            {
                if (this._isRoomDimensions == value)
                    return;
                this._isRoomDimensions = value;
                this.RaisePropertyChanged("IsRoomDimensions");
            }
        }
        #endregion

        #region IsTile
        /// <summary>
        /// 品種タイプ（タイル）
        /// </summary> 
        private bool _isTile;
        /// <summary> 
        /// 品種タイプ（タイル）を取得または設定する
        /// </summary> 
        public bool IsTile
        {
            get { return this._isTile; }
            set
            {
                if (this._isTile == value)
                    return;
                this._isTile = value;

                // Turning tile on sets IsReuse true and IsNotReuse false. Because Initialize
                // registered listeners on both properties, doing this after Initialize calls
                // _changedEvent with the new variety already stored, so every row's tile figures
                // are recomputed. Turning tile off sets IsReuse false under the new variety, whose
                // routine ignores "IsReuse".
                IsReuse = value;
                IsNotReuse = false;

                this.RaisePropertyChanged("IsTile");
            }
        }
        #endregion

        #region IsReuse
        /// <summary>
        /// 品種タイプ（タイル）-再利用
        /// </summary> 
        private bool _isReuse;
        /// <summary> 
        /// 品種タイプ（タイル）-再利用を取得または設定する
        /// </summary> 
        public bool IsReuse
        {
            get { return this._isReuse; }
            set
            {
                if (this._isReuse == value)
                    return;

                // The PropertyChanged raised here is what the listener registered in _setListner
                // reacts to when the variety is Tile.
                _isReuse = value;
                this.RaisePropertyChanged("IsReuse");
            }
        }
        #endregion

        #region IsNotReuse
        /// <summary>
        /// 品種タイプ（タイル）-再利用しない
        /// </summary> 
        private bool _isNotReuse;
        /// <summary> 
        /// 品種タイプ（タイル）-再利用しないを取得または設定する
        /// </summary> 
        public bool IsNotReuse
        {
            get { return this._isNotReuse; }
            set
            {
                if (this._isNotReuse == value)
                    return;

                // IsNotReuse is watched the same way, and its property name is one of the names
                // _changeEventTile recalculates on.
                _isNotReuse = value;
                this.RaisePropertyChanged("IsNotReuse");
            }
        }
        #endregion

        #region RadioButtonWork
        /// <summary> 
        /// 作用
        /// </summary> 
        private WorkType _radioButtonWork;
        /// <summary> 
        /// 作用を取得または設定する
        /// </summary> 
        public WorkType RadioButtonWork
        {
            get { return this._radioButtonWork; }
            set
            {
                // The role selected here decides which quantity and unit DialogClose returns and
                // which field a single saved Quantity fills in Initialize.
                if (this._radioButtonWork == value)
                    return;
                this._radioButtonWork = value;
                this.RaisePropertyChanged("RadioButtonWork");
            }
        }
        #endregion
        
        #region Combobox

        #region CrCalculatingTypeSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<CrCalculatingType>> CrCalculatingTypeSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<CrCalculatingType> _selectedSaleCrCalculatingTypeSource,
                                                _selectedMaterialCrCalculatingTypeSource,
                                                _selectedWorkCrCalculatingTypeSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CrCalculatingType> SelectedSaleCrCalculatingTypeSource
        {
            get { return this._selectedSaleCrCalculatingTypeSource; }
            set
            {
                // Every selection setter in the type and unit regions compares with != and raises
                // only on a change. Choosing a different entry of the source notifies, while
                // re-assigning the same entry does nothing.
                if (this._selectedSaleCrCalculatingTypeSource != value)
                {
                    this._selectedSaleCrCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedSaleCrCalculatingTypeSource");
                }
            }
        }
        
        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CrCalculatingType> SelectedMaterialCrCalculatingTypeSource
        {
            get { return this._selectedMaterialCrCalculatingTypeSource; }
            set
            {
                // The Value of the selected entry goes to the tool as the purchase type number and
                // is saved as cr_purchase_type on OK.
                if (this._selectedMaterialCrCalculatingTypeSource != value)
                {
                    this._selectedMaterialCrCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedMaterialCrCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CrCalculatingType> SelectedWorkCrCalculatingTypeSource
        {
            get { return this._selectedWorkCrCalculatingTypeSource; }
            set
            {
                if (this._selectedWorkCrCalculatingTypeSource != value)
                {
                    this._selectedWorkCrCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedWorkCrCalculatingTypeSource");
                }
            }
        }

        #endregion

        #region BbCalculationMethodSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<BbCalculatingType>> BbCalculatingTypeSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<BbCalculatingType> _selectedSaleBbCalculatingTypeSource,
                                                _selectedMaterialBbCalculatingTypeSource,
                                                _selectedWorkBbCalculatingTypeSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<BbCalculatingType> SelectedSaleBbCalculatingTypeSource
        {
            get { return this._selectedSaleBbCalculatingTypeSource; }
            set
            {
                // The Bb type selections feed the baseboard branch of the calculation and the
                // bb_*_type codes saved on OK.
                if (this._selectedSaleBbCalculatingTypeSource != value)
                {
                    this._selectedSaleBbCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedSaleBbCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<BbCalculatingType> SelectedMaterialBbCalculatingTypeSource
        {
            get { return this._selectedMaterialBbCalculatingTypeSource; }
            set
            {
                if (this._selectedMaterialBbCalculatingTypeSource != value)
                {
                    this._selectedMaterialBbCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedMaterialBbCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<BbCalculatingType> SelectedWorkBbCalculatingTypeSource
        {
            get { return this._selectedWorkBbCalculatingTypeSource; }
            set
            {
                if (this._selectedWorkBbCalculatingTypeSource != value)
                {
                    this._selectedWorkBbCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedWorkBbCalculatingTypeSource");
                }
            }
        }
        #endregion

        #region CaCalculationMethodSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<CaCalculatingType>> CaCalculatingTypeSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<CaCalculatingType> _selectedSaleCaCalculatingTypeSource,
                                                _selectedMaterialCaCalculatingTypeSource,
                                                _selectedWorkCaCalculatingTypeSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CaCalculatingType> SelectedSaleCaCalculatingTypeSource
        {
            get { return this._selectedSaleCaCalculatingTypeSource; }
            set
            {
                // The carpet sale type is also checked for TotalWidth or NumberWidth when deciding
                // whether to show the room-dimension warning.
                if (this._selectedSaleCaCalculatingTypeSource != value)
                {
                    this._selectedSaleCaCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedSaleCaCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CaCalculatingType> SelectedMaterialCaCalculatingTypeSource
        {
            get { return this._selectedMaterialCaCalculatingTypeSource; }
            set
            {
                if (this._selectedMaterialCaCalculatingTypeSource != value)
                {
                    this._selectedMaterialCaCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedMaterialCaCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CaCalculatingType> SelectedWorkCaCalculatingTypeSource
        {
            get { return this._selectedWorkCaCalculatingTypeSource; }
            set
            {
                if (this._selectedWorkCaCalculatingTypeSource != value)
                {
                    this._selectedWorkCaCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedWorkCaCalculatingTypeSource");
                }
            }
        }
        #endregion

        #region PtCalculationMethodSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<PtCalculatingType>> PtCalculatingTypeSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<PtCalculatingType> _selectedSalePtCalculatingTypeSource,
                                                _selectedMaterialPtCalculatingTypeSource,
                                                _selectedWorkPtCalculatingTypeSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<PtCalculatingType> SelectedSalePtCalculatingTypeSource
        {
            get { return this._selectedSalePtCalculatingTypeSource; }
            set
            {
                // The Pt type selections feed the tile branch of the calculation and the pt_*_type
                // codes saved on OK.
                if (this._selectedSalePtCalculatingTypeSource != value)
                {
                    this._selectedSalePtCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedSalePtCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<PtCalculatingType> SelectedMaterialPtCalculatingTypeSource
        {
            get { return this._selectedMaterialPtCalculatingTypeSource; }
            set
            {
                if (this._selectedMaterialPtCalculatingTypeSource != value)
                {
                    this._selectedMaterialPtCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedMaterialPtCalculatingTypeSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<PtCalculatingType> SelectedWorkPtCalculatingTypeSource
        {
            get { return this._selectedWorkPtCalculatingTypeSource; }
            set
            {
                if (this._selectedWorkPtCalculatingTypeSource != value)
                {
                    this._selectedWorkPtCalculatingTypeSource = value;
                    this.RaisePropertyChanged("SelectedWorkPtCalculatingTypeSource");
                }
            }
        }
        #endregion

        #endregion

        #region Quantity

        #region QuantitySale
        /// <summary>
        /// 数量 販売 (表示用)
        /// </summary>
        private double? _quantitySale;
        /// <summary>
        /// 数量 販売 (表示用)を取得または設定する
        /// </summary>
        public double? QuantitySale
        {
            get { return this._quantitySale; }
            set
            {
                // Nullable comparison treats null == null as equal, so blanking an already blank
                // quantity raises nothing.
                if (this._quantitySale == value)
                    return;
                this._quantitySale = value;
                this.RaisePropertyChanged("QuantitySale");
            }
        }
        #endregion

        #region QuantityMaterial
        /// <summary>
        ///数量 仕入 (表示用)
        /// </summary>
        private double? _quantityMaterial;
        /// <summary>
        /// 数量 仕入 (表示用)を取得または設定する
        /// </summary>
        public double? QuantityMaterial
        {
            get { return this._quantityMaterial; }
            set
            {
                // The purchase quantity is filled by the calculate command or by the saved
                // purchase quantity. It is returned on OK only when RadioButtonWork is Material.
                if (this._quantityMaterial == value)
                    return;
                this._quantityMaterial = value;
                this.RaisePropertyChanged("QuantityMaterial");
            }
        }
        #endregion

        #region QuantityWork
        /// <summary>
        /// 数量 施工 (表示用) 
        /// </summary>
        private double? _quantityWork;
        /// <summary>
        /// 数量 施工 (表示用)を取得または設定する
        /// </summary>
        public double? QuantityWork
        {
            get { return this._quantityWork; }
            set
            {
                // The construction quantity is returned on OK only when RadioButtonWork is Work,
                // but it is always saved as quantity_construction.
                if (this._quantityWork == value)
                    return;
                this._quantityWork = value;
                this.RaisePropertyChanged("QuantityWork");
            }
        }
        #endregion

        #endregion

        #region Unit

        #region CrCalculatingUnitSource
        /// <summary>
        /// 単位 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<CrCalculatingUnit>> CrCalculatingUnitSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<CrCalculatingUnit> _selectedSaleCrCalculatingUnitSource,
                                                _selectedMaterialCrCalculatingUnitSource,
                                                _selectedWorkCrCalculatingUnitSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CrCalculatingUnit> SelectedSaleCrCalculatingUnitSource
        {
            get { return this._selectedSaleCrCalculatingUnitSource; }
            set
            {
                // On OK, this entry's Key becomes Unit or unit_sale and its Value the stored byte
                // code, so both parts of the entry matter to the caller.
                if (this._selectedSaleCrCalculatingUnitSource != value)
                {
                    this._selectedSaleCrCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedSaleCrCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CrCalculatingUnit> SelectedMaterialCrCalculatingUnitSource
        {
            get { return this._selectedMaterialCrCalculatingUnitSource; }
            set
            {
                if (this._selectedMaterialCrCalculatingUnitSource != value)
                {
                    this._selectedMaterialCrCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedMaterialCrCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CrCalculatingUnit> SelectedWorkCrCalculatingUnitSource
        {
            get { return this._selectedWorkCrCalculatingUnitSource; }
            set
            {
                if (this._selectedWorkCrCalculatingUnitSource != value)
                {
                    this._selectedWorkCrCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedWorkCrCalculatingUnitSource");
                }
            }
        }

        #endregion

        #region BbCalculationMethodSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<BbCalculatingUnit>> BbCalculatingUnitSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<BbCalculatingUnit> _selectedSaleBbCalculatingUnitSource,
                                                _selectedMaterialBbCalculatingUnitSource,
                                                _selectedWorkBbCalculatingUnitSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<BbCalculatingUnit> SelectedSaleBbCalculatingUnitSource
        {
            get { return this._selectedSaleBbCalculatingUnitSource; }
            set
            {
                // The Bb unit entries supply the baseboard unit key and code returned on OK.
                if (this._selectedSaleBbCalculatingUnitSource != value)
                {
                    this._selectedSaleBbCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedSaleBbCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<BbCalculatingUnit> SelectedMaterialBbCalculatingUnitSource
        {
            get { return this._selectedMaterialBbCalculatingUnitSource; }
            set
            {
                if (this._selectedMaterialBbCalculatingUnitSource != value)
                {
                    this._selectedMaterialBbCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedMaterialBbCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<BbCalculatingUnit> SelectedWorkBbCalculatingUnitSource
        {
            get { return this._selectedWorkBbCalculatingUnitSource; }
            set
            {
                if (this._selectedWorkBbCalculatingUnitSource != value)
                {
                    this._selectedWorkBbCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedWorkBbCalculatingUnitSource");
                }
            }
        }
        #endregion

        #region CaCalculationMethodSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<CaCalculatingUnit>> CaCalculatingUnitSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<CaCalculatingUnit> _selectedSaleCaCalculatingUnitSource,
                                                _selectedMaterialCaCalculatingUnitSource,
                                                _selectedWorkCaCalculatingUnitSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CaCalculatingUnit> SelectedSaleCaCalculatingUnitSource
        {
            get { return this._selectedSaleCaCalculatingUnitSource; }
            set
            {
                // The Ca unit entries supply the carpet unit key and code returned on OK.
                if (this._selectedSaleCaCalculatingUnitSource != value)
                {
                    this._selectedSaleCaCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedSaleCaCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CaCalculatingUnit> SelectedMaterialCaCalculatingUnitSource
        {
            get { return this._selectedMaterialCaCalculatingUnitSource; }
            set
            {
                if (this._selectedMaterialCaCalculatingUnitSource != value)
                {
                    this._selectedMaterialCaCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedMaterialCaCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<CaCalculatingUnit> SelectedWorkCaCalculatingUnitSource
        {
            get { return this._selectedWorkCaCalculatingUnitSource; }
            set
            {
                if (this._selectedWorkCaCalculatingUnitSource != value)
                {
                    this._selectedWorkCaCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedWorkCaCalculatingUnitSource");
                }
            }
        }
        #endregion

        #region PtCalculationMethodSource
        /// <summary>
        /// 計算方法 コンボ取得
        /// </summary>
        public IEnumerable<EnumHolder<PtCalculatingUnit>> PtCalculatingUnitSource { get; set; }

        /// <summary>
        /// 計算方法
        /// </summary>
        private EnumHolder<PtCalculatingUnit> _selectedSalePtCalculatingUnitSource,
                                                _selectedMaterialPtCalculatingUnitSource,
                                                _selectedWorkPtCalculatingUnitSource;

        /// <summary>
        /// 選択中の計算方法 販売 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<PtCalculatingUnit> SelectedSalePtCalculatingUnitSource
        {
            get { return this._selectedSalePtCalculatingUnitSource; }
            set
            {
                // The Pt unit entries supply the tile unit key and code returned on OK.
                if (this._selectedSalePtCalculatingUnitSource != value)
                {
                    this._selectedSalePtCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedSalePtCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 仕入 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<PtCalculatingUnit> SelectedMaterialPtCalculatingUnitSource
        {
            get { return this._selectedMaterialPtCalculatingUnitSource; }
            set
            {
                if (this._selectedMaterialPtCalculatingUnitSource != value)
                {
                    this._selectedMaterialPtCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedMaterialPtCalculatingUnitSource");
                }
            }
        }

        /// <summary>
        /// 選択中の計算方法 施工 (表示用)を取得または設定する
        /// </summary>
        public EnumHolder<PtCalculatingUnit> SelectedWorkPtCalculatingUnitSource
        {
            get { return this._selectedWorkPtCalculatingUnitSource; }
            set
            {
                if (this._selectedWorkPtCalculatingUnitSource != value)
                {
                    this._selectedWorkPtCalculatingUnitSource = value;
                    this.RaisePropertyChanged("SelectedWorkPtCalculatingUnitSource");
                }
            }
        }
        #endregion

        #endregion

        #region ScaleDimensionList
        /// <summary>
        /// スケール寸法情報
        /// </summary>
        private List<ScaleDimension> _scaleDimensionList;
        /// <summary>
        /// スケール寸法情報を取得または設定する
        /// </summary>
        public List<ScaleDimension> ScaleDimensionList
        {
            get { return this._scaleDimensionList; }
            set
            {
                // Unlike the other setters, this one raises ScaleDimensionList even when the same
                // reference is assigned. Re-assigning therefore refreshes the grid after rows were
                // changed in place.
                if (this._scaleDimensionList != value)
                {
                    this._scaleDimensionList = value;
                }
                this.RaisePropertyChanged("ScaleDimensionList");
            }
        }
        #endregion
        
        #region PositionDetailList
        /// <summary>
        /// 詳細区分取得用変数
        /// </summary>
        private object _positionDetailList;

        /// <summary>
        /// 詳細区分取得用変数を取得または設定する
        /// </summary>
        public object PositionDetailList
        {
            get
            {
                return this._positionDetailList;
            }
            set
            {
                // PositionDetailList is filled once in Initialize from the Position enum and only
                // notifies when a different object is assigned.
                if (this._positionDetailList != value)
                {
                    this._positionDetailList = value;
                    this.RaisePropertyChanged("PositionDetailList");
                }
            }
        }
        #endregion

        #region KubunDetailList
        /// <summary>
        /// 区分取得用変数
        /// </summary>
        private object _kubunDetailList;

        /// <summary>
        /// 区分取得用変数を取得または設定する
        /// </summary>
        public object KubunDetailList
        {
            get
            {
                return this._kubunDetailList;
            }
            set
            {
                if (this._kubunDetailList != value)
                {
                    this._kubunDetailList = value;
                    this.RaisePropertyChanged("KubunDetailList");
                }
            }
        }
        #endregion

        #region CheckOnCommand
        /// <summary>
        /// 寸法データ全部チェックスイッチオンボタン
        /// </summary>
        public override void CheckOn()
        {
            // スケール寸法明細情報
            if (this._scaleDimensionList != null && this._scaleDimensionList.Count > 0)
            {
                // Select is used for its side effect of setting IsChecked. ToList forces the lazy
                // query to run, and without it no row would change. The resulting list of bools is
                // discarded, and the notification makes the grid redraw the checkboxes.
                this._scaleDimensionList.Select(x => x.IsChecked = true).ToList();
                this.RaisePropertyChanged("ScaleDimensionList");
            }
        }
        #endregion

        #region CheckOffCommand
        /// <summary>
        /// 寸法データ全部チェックスイッチオフボタン
        /// </summary>
        public override void CheckOff()
        {
            // スケール寸法明細情報
            if (this._scaleDimensionList != null && this._scaleDimensionList.Count > 0)
            {
                // Same forced evaluation as CheckOn, clearing every row's IsChecked. An empty or
                // null list skips the notification.
                this._scaleDimensionList.Select(x => x.IsChecked = false).ToList();
                this.RaisePropertyChanged("ScaleDimensionList");
            }
        }
        #endregion

        #region UnderInsertCommand
        /// <summary>
        /// スケール寸法情報の最後の行に追加する処理の開始を伝えるイベントを発生させます。
        /// </summary>
        private ViewModelCommand _underInsertCommand;

        /// Gets the UnderInsertCommand.
        public ViewModelCommand UnderInsertCommand
        {
            get
            {
                // The command is lazily created and cached so the binding always receives the same
                // instance.
                if (this._underInsertCommand == null)
                    this._underInsertCommand = new ViewModelCommand(this._underInsert);
                return this._underInsertCommand;
            }
        }

        /// <summary>
        /// スケール寸法情報の最後の行に追加する処理の開始を伝えるイベントを発生させます。
        /// </summary>
        private void _underInsert()
        {
            // Rows are copied into a new list and assigned through the setter, so the grid sees a
            // new collection reference plus a notification instead of an in-place change.
            var tmpScaleDimension = new List<ScaleDimension>();

            // Both a null list and an empty list are replaced by a fresh empty list before
            // copying.
            if (_scaleDimensionList == null || _scaleDimensionList.Count() == 0)
            {
                _scaleDimensionList = new List<ScaleDimension>();
            }

            tmpScaleDimension.AddRange(_scaleDimensionList);

            // The Order of count + 1 is only provisional, because the renumbering below overwrites
            // it. With three rows, the new row starts at 4 and ends at 3, giving Orders 0, 1, 2,
            // 3.
            var order = tmpScaleDimension.Count + 1;
            var newScaleDimension = new ScaleDimension
            {
                Order = order
            };
            tmpScaleDimension.Add(newScaleDimension);
            // Renumbering makes each row's Order equal its zero-based position. _insertRow depends
            // on this when it uses Order as an insert index.
            foreach (var item in tmpScaleDimension.Select((val, index) => new { val, index }))
                item.val.Order = item.index;
            ScaleDimensionList = tmpScaleDimension;
        }
        #endregion

        #region InsertRowCommand
        /// <summary>
        /// スケール寸法情報の選択されている日付の前に行追加
        /// </summary>
        private ViewModelCommand _insertRowCommand;

        /// Gets the InsertRowCommand.
        public ViewModelCommand InsertRowCommand
        {
            get
            {
                if (this._insertRowCommand == null)
                    this._insertRowCommand = new ViewModelCommand(this._insertRow);
                return this._insertRowCommand;
            }
        }

        /// <summary>
        /// スケール寸法情報の選択されている日付の前に行追加
        /// </summary>
        private void _insertRow()
        {
            // With no rows there is nothing to insert before, so the command falls back to
            // appending a row.
            if (_scaleDimensionList == null || _scaleDimensionList.Count() == 0)
            {
                _underInsert();
                return;
            }

            if (_selectedDimension == null) return;

            var tmpScaleDimension = new List<ScaleDimension>();
            tmpScaleDimension.AddRange(_scaleDimensionList);
            // Order doubles as the list index because every edit renumbers. For a selected row
            // with Order 2, Insert puts the new row at index 2 and pushes the selected row to 3.
            // The Order + 1 set on the new row is replaced by the renumbering.
            var order = _selectedDimension.Order;
            var newScaleDimension = new ScaleDimension
            {
                Order = order + 1
            };

            tmpScaleDimension.Insert(order, newScaleDimension);
            foreach (var item in tmpScaleDimension.Select((val, index) => new { val, index }))
                item.val.Order = item.index;
            ScaleDimensionList = tmpScaleDimension;
        }
        #endregion

        #region DeleteRowCommand
        /// <summary>
        /// スケール計上日を削除する
        /// </summary>
        private ViewModelCommand _deleteRowCommand;

        /// Gets the DeleteRowCommand.
        public ViewModelCommand DeleteRowCommand
        {
            get
            {
                if (this._deleteRowCommand == null)
                    this._deleteRowCommand = new ViewModelCommand(this._deleteRow);
                return this._deleteRowCommand;
            }
        }

        /// <summary>
        /// スケール計上日を削除する
        /// </summary>
        private void _deleteRow()
        {
            if (_scaleDimensionList == null || _scaleDimensionList.Count() == 0)
            {
                return;
            }

            if (_selectedDimension == null) return;

            var tmpScaleDimension = new List<ScaleDimension>();
            tmpScaleDimension.AddRange(_scaleDimensionList);
            // Removes the selected row from the copy, then renumbers the rest from 0.
            // _selectedDimension keeps referring to the removed row until CurrentRow is set again.
            tmpScaleDimension.Remove(_selectedDimension);
            foreach (var item in tmpScaleDimension.Select((val, index) => new { val, index }))
                item.val.Order = item.index;
            ScaleDimensionList = tmpScaleDimension;
        }
        #endregion

        #region CurrentRow

        /// <summary>
        /// スケール寸法情報 選択行
        /// </summary>
        public object _currentRow;

        /// <summary>
        /// スケール寸法情報 選択行を取得または設定する
        /// </summary>
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                if (value != null)
                {
                    _currentRow = value;
                    // The row is taken by the DataRecord's DataItemIndex, so the grid record must
                    // be a DataRecord whose index matches the row's position in
                    // ScaleDimensionList. A null value is ignored and the previous selection
                    // stays. The field is set directly, so SelectedDimension raises no
                    // notification here.
                    var index = ((DataRecord)_currentRow).DataItemIndex;
                    _selectedDimension = ScaleDimensionList.ElementAt(index);
                    this.RaisePropertyChanged("CurrentRow");
                }
            }
        }

        #endregion

        #region SelectedDimension
        /// <summary>
        /// スケール寸法情報 選択値
        /// </summary>
        public ScaleDimension SelectedDimension
        {
            get
            {
                return _selectedDimension;
            }
            set
            {
                // The SelectedDimension setter guards against reassigning the same row. CurrentRow
                // bypasses this setter by writing the field.
                if (this._selectedDimension == value)
                    return;
                this._selectedDimension = value;

                this.RaisePropertyChanged("SelectedDimension");
            }
        }
        #endregion

        #region Listner
        /// <summary>
        /// プロパティが変更された時に値が更新されて処理を実行するイベントを登録する
        /// </summary>
        private void _setListner()
        {
            // スケール寸法情報 - 再利用
            var listnerIsReuse = new PropertyChangedEventListener(this);
            // The dialog listens to its own IsReuse and IsNotReuse notifications and forwards the
            // property name, which _changeEventTile matches by string.
            listnerIsReuse.RegisterHandler(() => IsReuse, (s, e) =>
            {
                _changedEvent(e.PropertyName);
            });
            listnerIsReuse.RegisterHandler(() => IsNotReuse, (s, e) =>
            {
                _changedEvent(e.PropertyName);
            });

            // With a setting present, changes to Repeat, CuttingAllowance, EffectiveWidth,
            // TileDimensions and TileMinimumDimensions are forwarded by property name. These names
            // are the strings the per-variety routines test.
            if (this._scaleCalculation != null)
            {
                PropertyChangedEventListener weakProp = new PropertyChangedEventListener(this._scaleCalculation);
                // 繰り返し
                weakProp.RegisterHandler(() => this._scaleCalculation.Repeat,
                                              (s, e) => { this._changedEvent(e.PropertyName); });
                // 裁断代
                weakProp.RegisterHandler(() => this._scaleCalculation.CuttingAllowance,
                                              (s, e) => { this._changedEvent(e.PropertyName); });
                // 有効巾
                weakProp.RegisterHandler(() => this._scaleCalculation.EffectiveWidth,
                                              (s, e) => { this._changedEvent(e.PropertyName); });

                // サイズ（縦横共通）
                weakProp.RegisterHandler(() => this._scaleCalculation.TileDimensions,
                                              (s, e) => { this._changedEvent(e.PropertyName); });
                // 最小辺
                weakProp.RegisterHandler(() => this._scaleCalculation.TileMinimumDimensions,
                                              (s, e) => { this._changedEvent(e.PropertyName); });
            }
        }

        /// <summary>
        /// プロパティが変更された時に値が更新されて処理を実行する内容設定処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void _changedEvent(string propertyName)
        {
            // The current variety picks the routine. Carpet and any unlisted variety have no case,
            // so their property and cell changes recompute nothing here.
            switch (_radioButtonVarietyType)
            {
                // 装飾（クロスA）
                case ScaleCalculationSetting.VarietyTypes.ClothA:
                    _changeEventClothA(propertyName);
                    break;
                // 装飾（クロスB）
                case ScaleCalculationSetting.VarietyTypes.ClothB:
                    _changeEventClothB(propertyName);
                    break;
                // 装飾（基材）
                case ScaleCalculationSetting.VarietyTypes.Baseboard:
                    _changeEventBaseboard(propertyName);
                    break;
                // 装飾（タイル）
                case ScaleCalculationSetting.VarietyTypes.Tile:
                    _changeEventTile(propertyName);
                    break;
            }
            return;
            
        }


        /// <summary>
        /// プロパティが変更された時に値が更新（装飾（クロスA））されて処理を実行する内容設定処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void _changeEventClothA(string propertyName)
        {
            //入力時0の場合1で計算する
            var repeat = this.ScaleCalculation.Repeat;
            // A repeat of 0 is treated as 1 so the divisions below stay defined. A repeat of 0
            // then produces plain length plus allowance.
            repeat = repeat == 0 ? 1 : repeat;
            // Cloth A rows are recalculated only for these names: the two setting fields and the
            // grid's Length column.
            if (propertyName == "Repeat" || propertyName == "CuttingAllowance" || propertyName == "Length")
            {
                if (repeat != 0)
                {
                    // 10 to the power 0 is 1, so dividing and multiplying by round leaves values
                    // unchanged. The ceiling and rounding here therefore work to whole units.
                    double round = Math.Pow(10, 0);
                    foreach (var item in this._scaleDimensionList)
                    {
                        if (item.Length != null)
                        {
                            // Length plus allowance is divided by the repeat, rounded up, and then
                            // scaled back by the repeat. For Length 250, allowance 10 and repeat
                            // 64: 260 / 64 = 4.0625, the ceiling is 5, and 5 × 64 = 320.
                            var cuttingOff = ((item.Length ?? 0) + this.ScaleCalculation.CuttingAllowance) / (double)repeat;
                            cuttingOff = Math.Ceiling(cuttingOff / round) * round;
                            //丸めた値に再計算する
                            cuttingOff *= (double)repeat;
                            item.CuttingOff = cuttingOff;

                            // The display copy is CuttingOff rounded half away from zero and cast
                            // to int. For example, 320 stays 320, and 12.5 would show as 13.
                            cuttingOff = Math.Round(cuttingOff / round, 0, MidpointRounding.AwayFromZero) * round;
                            item.CuttingOffDisplay = (int)cuttingOff;
                        }
                        else
                        {
                            // A row with no length gets a cutting value of 0 and a blank display.
                            item.CuttingOff = 0;
                            item.CuttingOffDisplay = null;
                        }
                    }
                    // Items were changed in place, so the list notification is raised to make the
                    // grid redraw the new figures.
                    this.RaisePropertyChanged("ScaleDimensionList");
                }
            }
        }

        /// <summary>
        /// プロパティが変更された時に値が更新（クロスB））されて処理を実行する内容設定処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void _changeEventClothB(string propertyName)
        {
            //入力時0の場合1で計算する
            var repeat = this.ScaleCalculation.Repeat;
            repeat = repeat == 0 ? 1 : repeat;
            // Cloth B height is recalculated for changes to repeat, allowance, a row's Position,
            // or its CrHeight.
            if (propertyName == "Repeat" || propertyName == "CuttingAllowance" || propertyName == "Position" || propertyName == "CrHeight")
            {
                if (repeat != 0)
                {
                    double round = Math.Pow(10, 0);
                    foreach (var item in this._scaleDimensionList)
                    {
                        // Both height and position are needed. A missing one zeroes the value and
                        // blanks the display.
                        if (item.CrHeight == null || item.Position == null)
                        {
                            item.CuttingOffB = 0;
                            item.CuttingOffBDisplay = null;
                        }
                        else
                        {
                            // The position's Key is checked for being numeric before int.Parse, so
                            // an unusable key blanks the row instead of throwing. The parsed
                            // number is then cast to Position.
                            var position = ScaleCalculationTool.GetPosition(item.Position);
                            if (!ValidationNumeric.IsNumeric(position.Key))
                            {
                                item.CuttingOffB = 0;
                                item.CuttingOffBDisplay = null;
                                continue;
                            }
                            double cuttingOff = 0;
                            switch ((Position)int.Parse(position.Key))
                            {
                                // Wall works like cloth A, using CrHeight. For height 240,
                                // allowance 10 and repeat 0 (used as 1): 250 / 1 = 250, the
                                // ceiling is 250, and 250 × 1 = 250.
                                case Position.Wall:
                                    cuttingOff = ((item.CrHeight ?? 0) + this.ScaleCalculation.CuttingAllowance) / (double)repeat;
                                    cuttingOff = Math.Ceiling(cuttingOff / round) * round;
                                    //丸めた値に再計算する
                                    cuttingOff *= (double)repeat;
                                    break;

                                // Aperture compares the height with the rebuilt product of
                                // cuttingOff and repeat. If the gap is below the allowance, it
                                // subtracts allowance / repeat plus the constant and truncates.
                                // For height 240, repeat 1 and allowance 10: the gap is 0 < 10,
                                // 240 − 10.499999999 = 229.500000001, which truncates to 229. With
                                // allowance 0, the else path gives 240.
                                case Position.Aperture:
                                    // 四捨五入
                                    cuttingOff = ((item.CrHeight ?? 0) / (double)repeat);
                                    if ((item.CrHeight ?? 0) - (cuttingOff * (double)repeat) < this.ScaleCalculation.CuttingAllowance)
                                    {
                                        cuttingOff = (item.CrHeight ?? 0) / (double)repeat - ((this.ScaleCalculation.CuttingAllowance / (double)repeat) + 0.499999999);
                                        cuttingOff = Math.Truncate(cuttingOff / round) * round;

                                        //丸めた値に再計算する
                                        cuttingOff *= (double)repeat;
                                    }
                                    else
                                    {
                                        //丸めた値に再計算する
                                        cuttingOff *= (double)repeat;
                                    }                                   
                                    break;

                                // Below-waist takes the same comparison but adds instead. For
                                // height 240, repeat 1 and allowance 10: the gap is 0 < 10, 240 +
                                // 0.999999999999 + 10.499999999 ≈ 251.4999999990, which truncates
                                // to 251 and stays 251 after × 1.
                                case Position.BelowTheWaist:
                                    cuttingOff = (item.CrHeight ?? 0) / (double)repeat;                                    
                                    if (((cuttingOff * (double)repeat) - (item.CrHeight ?? 0)) < this.ScaleCalculation.CuttingAllowance)
                                    {
                                        cuttingOff = (item.CrHeight ?? 0) / (double)repeat + 0.999999999999 + ((this.ScaleCalculation.CuttingAllowance / (double)repeat) + 0.499999999);
                                        cuttingOff = Math.Truncate(cuttingOff / round) * round;

                                        //丸めた値に再計算する
                                        cuttingOff *= (double)repeat;
                                    }
                                    else
                                    {
                                        //丸めた値に再計算する
                                        cuttingOff *= (double)repeat;
                                    }                                        
                                    break;
                            }
                            // A Position that matches none of the three cases leaves cuttingOff at
                            // 0, so the row gets 0 and a displayed 0.
                            item.CuttingOffB = cuttingOff;

                            cuttingOff = Math.Round(cuttingOff / round, 0, MidpointRounding.AwayFromZero) * round;
                            item.CuttingOffBDisplay = (int)cuttingOff;
                        }
                    }
                    this.RaisePropertyChanged("ScaleDimensionList");
                }
            }

            // An effective width of 0 is treated as 1, so the width division below stays defined.
            var effectiveWidth = this.ScaleCalculation.EffectiveWidth;
            effectiveWidth = effectiveWidth == 0 ? 1 : effectiveWidth;
            // The strip count is recalculated for the setting's EffectiveWidth or a row's
            // Position, CrHeight or CrWidth column.
            if (propertyName == "EffectiveWidth" || propertyName == "Position" || propertyName == "CrHeight" || propertyName == "CrWidth")
            {
                if (effectiveWidth != 0)
                {
                    double round = Math.Pow(10, 0);
                    foreach (var item in this._scaleDimensionList)
                    {
                        if (item.CrWidth == null || item.Position == null)
                        {
                            item.NumberB = null;
                        }
                        else
                        {
                            var position = ScaleCalculationTool.GetPosition(item.Position);
                            if (!ValidationNumeric.IsNumeric(position.Key))
                            {
                                item.NumberB = null;
                                continue;
                            }
                            // Width divided by effective width gives the raw strip count. For
                            // CrWidth 360 and EffectiveWidth 92: 3.913 becomes 4 for Wall
                            // (ceiling) and 3 for Aperture or BelowTheWaist (truncation).
                            var number = (item.CrWidth ?? 0) / (double)effectiveWidth;
                            switch ((Position)int.Parse(position.Key))
                            {
                                case Position.Wall:
                                    number = Math.Ceiling(number / round) * round;
                                    break;
                                case Position.Aperture:
                                case Position.BelowTheWaist:
                                    number = Math.Truncate(number / round) * round;
                                    break;
                            }
                            // The int cast drops any fraction, so a position outside the listed
                            // cases is also effectively truncated.
                            item.NumberB = (int)number;
                        }
                    }
                }
                // The notification is raised whenever a trigger name matched.
                this.RaisePropertyChanged("ScaleDimensionList");
            }
        }

        /// <summary>
        /// プロパティが変更された時に値が更新（基材）されて処理を実行する内容設定処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void _changeEventBaseboard(string propertyName)
        {
            // 裁断代と長さに変更があった場合のみ
            if (propertyName == "CuttingAllowance" || propertyName == "LengthBoard")
            {
                // Baseboard has no repeat: cutting length is board length plus allowance. For
                // LengthBoard 180.4 and allowance 5, CuttingOffBoard is 185.4 and the display is
                // 185.
                double round = Math.Pow(10, 0);
                foreach (var item in this._scaleDimensionList)
                {
                    if (item.LengthBoard != null)
                    {
                        var cuttingOff = (item.LengthBoard ?? 0) + this.ScaleCalculation.CuttingAllowance;
                        item.CuttingOffBoard = cuttingOff;

                        cuttingOff = Math.Round(cuttingOff / round, 0, MidpointRounding.AwayFromZero) * round;
                        item.CuttingOffBoardDisplay = (int)cuttingOff;
                    }
                    else
                    {
                        item.CuttingOffBoard = 0;
                        item.CuttingOffBoardDisplay = null;
                    }
                }
                this.RaisePropertyChanged("ScaleDimensionList");
            }
        }

        /// <summary>
        /// プロパティが変更された時に値が更新（タイル）されて処理を実行する内容設定処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void _changeEventTile(string propertyName)
        {
            // These names cover the reuse radios, the tile setting fields, and the grid's room
            // size and offset columns. Every other name leaves the tile rows untouched.
            switch (propertyName)
            {
                // タイル
                case "IsReuse":
                case "IsNotReuse":
                case "RoomHorizontalSun":
                case "RoomVerticalSun":
                case "HorizontalOffset":
                case "VerticalOffset":
                case "TileDimensions":
                case "TileMinimumDimensions":
                    foreach (var item in this._scaleDimensionList)
                    {
                        // Each row's room is split around the offset into four distances: la and
                        // rb horizontally, tc and ld vertically. For RoomHorizontalSun 1000 and
                        // HorizontalOffset 100, la is 600 and rb is 400. Missing inputs count as 0
                        // here.
                        double la = (item.RoomHorizontalSun ?? 0) / 2.0 + (item.HorizontalOffset ?? 0);
                        double rb = (item.RoomHorizontalSun ?? 0) / 2.0 - (item.HorizontalOffset ?? 0);
                        double tc = (item.RoomVerticalSun ?? 0) / 2.0 + (item.VerticalOffset ?? 0);
                        double ld = (item.RoomVerticalSun ?? 0) / 2.0 - (item.VerticalOffset ?? 0);
                        double va = la;
                        double vb = rb;
                        double vc = tc;
                        double vd = ld;
                        // Each distance is reduced to what is left after whole tiles. With tile
                        // size 300, va = 600 − 2 × 300 = 0 and vb = 400 − 1 × 300 = 100. If the
                        // tile size is 0 or less, the full distances remain.
                        if (this.ScaleCalculation.TileDimensions > 0)
                        {
                            va -= Math.Truncate(la / this.ScaleCalculation.TileDimensions) * this.ScaleCalculation.TileDimensions;
                            vb -= Math.Truncate(rb / this.ScaleCalculation.TileDimensions) * this.ScaleCalculation.TileDimensions;
                            vc -= Math.Truncate(tc / this.ScaleCalculation.TileDimensions) * this.ScaleCalculation.TileDimensions;
                            vd -= Math.Truncate(ld / this.ScaleCalculation.TileDimensions) * this.ScaleCalculation.TileDimensions;

                        }
                        // The flags record whether a leftover piece exists on each side. They are
                        // taken before rounding, so a leftover of 0.3 sets the flag to 1 even
                        // though it later rounds to 0.
                        int A = va == 0 ? 0 : 1;
                        int B = vb == 0 ? 0 : 1;
                        int C = vc == 0 ? 0 : 1;
                        int D = vd == 0 ? 0 : 1;

                        //繰り上げ、繰り下げ処理
                        double round = Math.Pow(10, 0);
                        // Leftovers are rounded half away from zero to whole units for display.
                        // Since round is 1, the divide and multiply change nothing.
                        va = Math.Round(va / round, 0, MidpointRounding.AwayFromZero) * round;
                        vb = Math.Round(vb / round, 0, MidpointRounding.AwayFromZero) * round;
                        vc = Math.Round(vc / round, 0, MidpointRounding.AwayFromZero) * round;
                        vd = Math.Round(vd / round, 0, MidpointRounding.AwayFromZero) * round;

                        // A side with no leftover shows TileMinimumDimensions instead of 0. In the
                        // example, MinimumEdgeLeft becomes the minimum and MinimumEdgeRight
                        // becomes 100.
                        item.MinimumEdgeLeft = A == 0 ? this.ScaleCalculation.TileMinimumDimensions : (int)va;
                        item.MinimumEdgeRight = B == 0 ? this.ScaleCalculation.TileMinimumDimensions : (int)vb;
                        item.MinimumEdgeLower = C == 0 ? this.ScaleCalculation.TileMinimumDimensions : (int)vc;
                        item.MinimumEdgeTop = D == 0 ? this.ScaleCalculation.TileMinimumDimensions : (int)vd;
                          
                        // Missing horizontal inputs blank both horizontal edges and clear their
                        // colour, overriding the values just computed with zeros.
                        if (item.RoomHorizontalSun == null || item.HorizontalOffset == null)
                        {
                            item.MinimumEdgeLeftBackColor = "transparent";
                            item.MinimumEdgeRightBackColor = "transparent";
                            item.MinimumEdgeLeft = null;
                            item.MinimumEdgeRight = null;
                        }
                        else if (item.MinimumEdgeLeft <= this.ScaleCalculation.TileMinimumDimensions || item.MinimumEdgeRight <= this.ScaleCalculation.TileMinimumDimensions)
                        {
                            // Both horizontal edges turn red when either side is at or below the
                            // minimum. A side with no leftover equals the minimum, so it always
                            // triggers red. In the example, the left edge makes both red.
                            item.MinimumEdgeLeftBackColor = "Red";
                            item.MinimumEdgeRightBackColor = "Red";
                        }
                        else
                        {
                            item.MinimumEdgeLeftBackColor = "transparent";
                            item.MinimumEdgeRightBackColor = "transparent";
                        }

                        if (item.RoomVerticalSun == null || item.VerticalOffset == null)
                        {
                            // Missing vertical inputs blank the top and lower edges the same way
                            // as the horizontal pair.
                            item.MinimumEdgeTopBackColor = "transparent";
                            item.MinimumEdgeLowerBackColor = "transparent";
                            item.MinimumEdgeTop = null;
                            item.MinimumEdgeLower = null;
                        }
                        else if (item.MinimumEdgeTop <= this.ScaleCalculation.TileMinimumDimensions || item.MinimumEdgeLower <= this.ScaleCalculation.TileMinimumDimensions)
                        {
                            // The vertical pair is coloured by the same at-or-below-minimum rule.
                            // For RoomVerticalSun 900, VerticalOffset 0 and tile size 300, both
                            // vertical edges show 150 and stay transparent when the minimum is 50.
                            item.MinimumEdgeTopBackColor = "Red";
                            item.MinimumEdgeLowerBackColor = "Red";
                        }
                        else
                        {
                            item.MinimumEdgeTopBackColor = "transparent";
                            item.MinimumEdgeLowerBackColor = "transparent";
                        }

                        //再利用の数からタイル面数を引いて端数置きと引き上げ処理
                        int Y = B * D + A * D + B * C + A * C;
                        // Y counts corners where a horizontal and a vertical leftover meet. seam
                        // counts the horizontal leftover sides and Z the vertical ones. In the
                        // example A = 0, B = 1, C = 1, D = 1, so Y = 1 + 0 + 1 + 0 = 2, seam = 1
                        // and Z = 2.
                        int seam = A + B;
                        int Z = C + D;
                        // With reuse on, two leftover pieces that fit in one tile together with
                        // the allowance count as one. In the example, 0 + 100 + 10 ≤ 300 keeps
                        // seam at 1, while 150 + 150 + 10 = 310 > 300 leaves Z at 2.
                        if (this.IsReuse)
                        {
                            //端部１つ１つの場合の切捨なし寸法が裁断代後のサイズ以下（裁断代含む）の場合０
                            if (seam != 0)
                            {
                                if ((va + vb + this.ScaleCalculation.CuttingAllowance) <= this.ScaleCalculation.TileDimensions)
                                {
                                    seam = 1;
                                }
                            }
                            if(Z != 0)
                            {
                                if ((vc + vd + this.ScaleCalculation.CuttingAllowance) <= this.ScaleCalculation.TileDimensions)
                                {
                                    Z = 1;
                                }
                            }
                        }
                        // The whole-tile counts per distance form the full-tile block, and strips
                        // and corners are added to it. In the example, lr = 1, tb = 2, ud = 1 and
                        // dy = 1, so NumberTile = 3 × 2 + 3 × 1 + 2 × 2 + 2 = 15.
                        if (this.ScaleCalculation.TileDimensions > 0)
                        {
                            //横寸法／タイルサイズ
                            var lr = Math.Truncate(rb / this.ScaleCalculation.TileDimensions);
                            //縦寸法／タイルサイズ
                            var tb = Math.Truncate(la / this.ScaleCalculation.TileDimensions);
                            //左寸法/タイルサイズ
                            var ud = Math.Truncate(ld / this.ScaleCalculation.TileDimensions);
                            //右寸法/タイルサイズ
                            var dy = Math.Truncate(tc / this.ScaleCalculation.TileDimensions);                            
                            item.NumberTile = (((int)lr + (int)tb) * ((int)ud + (int)dy)) + (((int)lr + (int)tb) * seam) + (((int)ud + (int)dy) * Z) + Y;                            
                        }
                        else
                        {
                            // Without a positive tile size, no count can be derived and the row
                            // shows 0.
                            item.NumberTile = 0;
                        }
                    }
                    break;
            }
        }

        #endregion

        #region DataActionCommand
        /// <summary>
        /// 寸法データ
        /// </summary>
        private ICommand _scaleDimensionGridLoadedCommand;

        /// <summary> 
        /// 寸法データリスト
        /// </summary> 
        public ICommand ScaleDimensionGridLoadedCommand
        {
            get
            {
                if (this._scaleDimensionGridLoadedCommand == null)
                    this._scaleDimensionGridLoadedCommand = new RelayCommand<object>(this._scaleDimensionGridLoaded);
                return this._scaleDimensionGridLoadedCommand;
            }
        }

        /// <summary>
        /// 寸法データ読み込み時
        /// </summary>
        /// <param name="obj">対象オブジェクト</param>
        private void _scaleDimensionGridLoaded(object obj)
        {
            // The command parameter must be the XamDataGrid. Removing the handler before adding it
            // means repeated Loaded events leave exactly one subscription, and removing a handler
            // that was never attached does nothing.
            XamDataGrid grid = (XamDataGrid)obj;
            grid.CellUpdated -= new EventHandler<CellUpdatedEventArgs>(this._cellUpdated);
            grid.CellUpdated += new EventHandler<CellUpdatedEventArgs>(this._cellUpdated);
        }

        /// <summary>
        /// グリッドが更新された時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void _cellUpdated(object sender, CellUpdatedEventArgs e)
        {
            // The edited column's field name is passed on as if it were a property name. Column
            // names must therefore match the strings the routines test, such as Length, CrHeight,
            // CrWidth, Position, LengthBoard, RoomHorizontalSun or HorizontalOffset.
            string columnName = e.Cell.Field.Name;

            // 更新された列に応じた再計算を行う
            _changedEvent(columnName);
        }

        #endregion DataActionCommand
    }
}
