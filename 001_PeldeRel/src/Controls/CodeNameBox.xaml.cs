/*
 * A reusable WPF code-and-name box that fills RecordID, RecordCode, RecordName and optional sub
 * fields from one of many tables, chosen by BoxType. These are dependency properties, so a parent
 * view can bind to them. The values are set in two ways: the button opens a modal search window
 * for the BoxType and copies the chosen row, and leaving the text box looks up the typed code
 * through CommonUtility. Most branches then call UpdateAction with the box and the found row, or
 * with null when the text is cleared or the code is not found. When a search window returns code
 * 1, the box instead opens another screen as a tab. A handler attached to that screen's
 * CloseHandler fills the box later. Pasted text is checked against an alphanumeric rule before it
 * reaches the text box.
 */
#pragma warning disable CS1591 // コードによるドキュメントを含めないことを許容する

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.ViewModels;
using PeldeRel.Views;

namespace PeldeRel.Controls
{
    /// <summary>
    /// CodeNameBox.xaml の相互作用ロジック
    /// </summary>
    public partial class CodeNameBox
    {
        /// <summary>
        /// 親のViewModel
        /// </summary>
        public ViewModelBase? ParenViewModel;

        #region プロパティ

        /// <summary>
        /// Plain CLR property, not a dependency property, so XAML can set it as a literal but
        /// cannot bind it. Both the click handler and the lost-focus handler switch on it to pick
        /// the search window, the lookup call and the fields to fill. A type with no case in a
        /// switch does nothing in that handler.
        /// </summary>
        public CodeNameBoxEnum.Type BoxType { get; set; }
        /// <summary>
        /// Turned into 1 for true and 0 for false and passed to the search view models that take a
        /// second argument. The Bank, Variety, SupplierStaff, name and PostalCodes searches do not
        /// receive it.
        /// </summary>
        public bool UseAddNew { get; set; }
        /// <summary>
        /// Id of the chosen row. It is null when nothing is chosen, after the text is blanked, or
        /// after a code lookup finds nothing.
        /// </summary>
        public int? RecordID
        {
            get => (int?)GetValue(RecordIDProperty);
            set => SetValue(RecordIDProperty, value);
        }
        /// <summary>
        /// Registered without metadata, so RecordID starts as null. The other Record properties,
        /// IsBusy, the two flags and the two delegates also start at their type defaults (null or
        /// false).
        /// </summary>
        public static readonly DependencyProperty RecordIDProperty = DependencyProperty.Register(nameof(RecordID), typeof(int?), typeof(CodeNameBox));

        /// <summary>
        /// For most types this holds the code of the current row, and the lost-focus handler
        /// compares the typed text with it to decide whether a lookup is needed. For
        /// AggregateNames, SystemNames and CategoryNames it carries the name_type filter instead,
        /// read with byte.Parse. There it must be blank or a whole number from 0 to 255.
        /// </summary>
        public string? RecordCode
        {
            get => (string?)GetValue(RecordCodeProperty);
            set => SetValue(RecordCodeProperty, value);
        }
        public static readonly DependencyProperty RecordCodeProperty = DependencyProperty.Register(nameof(RecordCode), typeof(string), typeof(CodeNameBox));
        /// <summary>
        /// Display name of the chosen row. Bank rows put bank_branch_name here, and PostalCodes
        /// puts the prefecture name followed directly by the address.
        /// </summary>
        public string? RecordName
        {
            get => (string?)GetValue(RecordNameProperty);
            set => SetValue(RecordNameProperty, value);
        }
        public static readonly DependencyProperty RecordNameProperty = DependencyProperty.Register(nameof(RecordName), typeof(string), typeof(CodeNameBox));

        /// <summary>
        /// Secondary id. Variety writes variety_type here and products write m_variety_id. For
        /// SupplierStaff the box reads it as a supplier id: it filters the search dialog only when
        /// it is above zero, and it is passed unchanged to the code lookup.
        /// </summary>
        public int? RecordSubID
        {
            get => (int?)GetValue(RecordSubIDProperty);
            set => SetValue(RecordSubIDProperty, value);
        }
        public static readonly DependencyProperty RecordSubIDProperty = DependencyProperty.Register(nameof(RecordSubID), typeof(int?), typeof(CodeNameBox));

        /// <summary>
        /// This control only reads it. SupplierStaff copies it into the dialog condition as
        /// supplier_cd, and only when RecordSubID is above zero.
        /// </summary>
        public string? RecordSubCode
        {
            get => (string?)GetValue(RecordSubCodeProperty);
            set => SetValue(RecordSubCodeProperty, value);
        }
        public static readonly DependencyProperty RecordSubCodeProperty = DependencyProperty.Register(nameof(RecordSubCode), typeof(string), typeof(CodeNameBox));
        /// <summary>
        /// Products fill it with maker_name from the dialog or tab. Both blanking the text and a
        /// failed lookup clear it in every lookup branch except SupplierStaff.
        /// </summary>
        public string? RecordSubName
        {
            get => (string?)GetValue(RecordSubNameProperty);
            set => SetValue(RecordSubNameProperty, value);
        }
        public static readonly DependencyProperty RecordSubNameProperty = DependencyProperty.Register(nameof(RecordSubName), typeof(string), typeof(CodeNameBox));

        public int CodeWidth
        {
            get => (int)GetValue(CodeWidthProperty);
            set => SetValue(CodeWidthProperty, value);
        }
        /// <summary>
        /// Width of the code part. This is the only property here whose default differs from its
        /// type's default: 80.
        /// </summary>
        public static readonly DependencyProperty CodeWidthProperty = DependencyProperty.Register(nameof(CodeWidth), typeof(int), typeof(CodeNameBox), new PropertyMetadata(80));

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }
        /// <summary>
        /// When true, leaving the text box returns at once, so a code typed during that time is not
        /// looked up.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(CodeNameBox));

        /// <summary>
        /// フォーカスロスト時に検索中かどうか
        /// </summary>
        public List<string> LostFocusSearchingList
        {
            get => (List<string>)GetValue(LostFocusSearchingListProperty);
            set => SetValue(LostFocusSearchingListProperty, value);
        }
        /// <summary>
        /// Each lookup adds BoxType.GetName() before its await and removes it afterwards, so a
        /// non-empty list shows that a lookup is still pending. Boxes given the same list share it.
        /// Two boxes of one type add the same string twice, and each Remove takes out one copy. If
        /// the list is null, the first focus loss creates and stores a new one.
        /// </summary>
        public static readonly DependencyProperty LostFocusSearchingListProperty = DependencyProperty.Register(nameof(LostFocusSearchingList), typeof(List<string>), typeof(CodeNameBox));

        public bool CodeVisible
        {
            get => (bool)GetValue(CodeVisibleProperty);
            set => SetValue(CodeVisibleProperty, value);
        }
        public static readonly DependencyProperty CodeVisibleProperty = DependencyProperty.Register(nameof(CodeVisible), typeof(bool), typeof(CodeNameBox));
        public bool CodeEnable
        {
            get => (bool)GetValue(CodeEnableProperty);
            set => SetValue(CodeEnableProperty, value);
        }
        public static readonly DependencyProperty CodeEnableProperty = DependencyProperty.Register(nameof(CodeEnable), typeof(bool), typeof(CodeNameBox));

        /// <summary>
        /// 値更新時に呼び出される処理
        /// </summary>
        public Action<object, object?> UpdateAction
        {
            get => (Action<object, object?>)GetValue(UpdateActionProperty);
            set => SetValue(UpdateActionProperty, value);
        }
        /// <summary>
        /// Invoked as (this box, row) after a pick or a successful lookup, and as (this box, null)
        /// when the text is blanked. The ?. calls skip it when it is unset.
        /// </summary>
        public static readonly DependencyProperty UpdateActionProperty = DependencyProperty.Register(nameof(UpdateAction), typeof(Action<object, object?>), typeof(CodeNameBox));

        /// <summary>
        /// 検索条件ダイアログ呼び出し時の検索条件
        /// </summary>
        public object AddConditionModel
        {
            get => GetValue(AddConditionModelProperty);
            set => SetValue(AddConditionModelProperty, value);
        }
        /// <summary>
        /// Only the supplier types read it, and they cast it to m_suppliersCondition, so any other
        /// object here makes those casts throw InvalidCastException. The search dialog starts from
        /// it instead of a fresh condition. The lost-focus lookup uses its price-determination and
        /// closing-type fields to discard rows that disagree.
        /// </summary>
        public static readonly DependencyProperty AddConditionModelProperty = DependencyProperty.Register(nameof(AddConditionModel), typeof(object), typeof(CodeNameBox));
        #endregion

        public CodeNameBox()
        {
            // Builds the XAML-defined children, including CodeNameBoxButton, which every tab close
            // handler below refocuses.
            this.InitializeComponent();
        }

        /// <summary>
        /// ボタンがクリックされたイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Shared by all cases and holds the dialog's return code. 0 copies the picked row, 1
            // opens a separate screen as a tab, and any other value leaves the box as it was.
            int? _retCode;
            // Each case writes only the properties it names, so others keep their earlier values.
            // For example, a Department pick leaves RecordSubID and RecordSubName unchanged.
            switch (this.BoxType)
            {
                case CodeNameBoxEnum.Type.SupplierOnly:
                case CodeNameBoxEnum.Type.CustomerOnly:
                case CodeNameBoxEnum.Type.SupplierAndCustomer:
                    #region 取引先マスタ検索
                    var uno = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    m_suppliersCondition _m_suppliersCondition;

                    // Reuses the caller's AddConditionModel when one is set; otherwise the search
                    // starts from an empty condition.
                    if (this.AddConditionModel is null)
                    {
                        _m_suppliersCondition = new m_suppliersCondition();
                    }
                    else
                    {
                        _m_suppliersCondition = (m_suppliersCondition)this.AddConditionModel;
                    }

                    // SupplierOnly and CustomerOnly each set one flag on the condition;
                    // SupplierAndCustomer sets neither.
                    if (this.BoxType == CodeNameBoxEnum.Type.SupplierOnly)
                        _m_suppliersCondition.supplier_flag = 1;

                    if (this.BoxType == CodeNameBoxEnum.Type.CustomerOnly)
                        _m_suppliersCondition.customer_flag = 1;

                    // ShowDialog blocks until the search window closes, so ReturnModel is read
                    // only after the user is done. The using block then disposes the view model.
                    // The tab handler below captures this box and not ctr, so the disposal does
                    // not affect it.
                    using (var ctr = new ViewModels.Z_2_1ViewModel(_m_suppliersCondition, uno)) //検索画面のコードビハインド部 
                    {
                        new Z_2_1Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            // The pattern match writes nothing when DataClass is null or is not an
                            // m_suppliers.
                            if (ctr.ReturnModel.DataClass is m_suppliers result)
                            {
                                RecordID = result.id;
                                RecordCode = result.supplier_cd;
                                RecordName = result.supplier_name;
                                this.UpdateAction?.Invoke(this, result);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            // The tab route needs the hosting window. Its DataContext is cast to
                            // ViewModelBase to open the tab, so it must be one.
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                // The screen id of the selected tab is passed to the new view
                                // model as its third constructor argument.
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    // Type.GetType with a namespace-qualified name and no assembly
                                    // part searches only the calling assembly and the core
                                    // library. The names must therefore match types in this
                                    // assembly. A null result makes the CreateInstance calls below
                                    // throw ArgumentNullException.
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.Y_2_1_2ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.Y_2_1_2Window");
                                    int? type = null;
                                    // The fourth constructor argument is 1 for CustomerOnly, 2 for
                                    // SupplierOnly and null for SupplierAndCustomer.
                                    if (this.BoxType == CodeNameBoxEnum.Type.CustomerOnly)
                                        type = 1;
                                    else if (this.BoxType == CodeNameBoxEnum.Type.SupplierOnly)
                                        type = 2;

                                    // Activator picks the view model constructor whose parameters
                                    // accept these values in order. A null entry fits any
                                    // reference or nullable parameter.
                                    object?[] args = { 2, null, currenMenuID, type };

                                    var window2 = (Y_2_1_2Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    // Only this branch checks IsInitialize. When it is false, the
                                    // created window is dropped and no tab opens.
                                    if (((Y_2_1_2ViewModel)dataContext).IsInitialize)
                                    {
                                        // DataContext must be set before the subscription below,
                                        // which casts window2.DataContext to ViewModelBase.
                                        window2.DataContext = dataContext;
                                        ((ViewModelBase)window.DataContext).OpenTabWithParam("Y_2_1_2", window2, true);
                                        ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                        {
                                            // Runs when the tab closes, long after Button_Click
                                            // has returned. Here return code 1 means a row came
                                            // back, unlike the dialog's 0. DataClass is cast
                                            // without a type check, so the screen must hand back
                                            // an m_suppliers.
                                            if (returnModel is not null)
                                            {
                                                if (returnModel.ReturnCode == 1)
                                                {
                                                    var usedWindow = (m_suppliers)returnModel.DataClass!;
                                                    RecordID = usedWindow.id;
                                                    RecordCode = usedWindow.supplier_cd;
                                                    RecordName = usedWindow.supplier_name;
                                                    this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                                }
                                            }
                                            // Focus returns to the button whatever the outcome,
                                            // including a null return model.
                                            CodeNameBoxButton.Focus();
                                        };
                                    }
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 銀行検索
                case CodeNameBoxEnum.Type.Bank:
                    // The bank search takes no condition and no add-new flag.
                    using (var ctr = new ViewModels.Z_2_11ViewModel()) //検索画面のコードビハインド部 
                    {
                        new Z_2_11Window() { DataContext = ctr }.ShowDialog();
                        // The pick is read from SelectedRecord, not from ReturnModel.DataClass. It
                        // is applied only when the code is 0 and a record is selected.
                        if (ctr.ReturnModel.ReturnCode is not null && ctr.ReturnModel.ReturnCode == 0 && ctr.SelectedRecord is not null)
                        {
                            RecordID = ctr.SelectedRecord.id;
                            RecordCode = ctr.SelectedRecord.bank_cd;
                            RecordName = ctr.SelectedRecord.bank_branch_name;
                            this.UpdateAction?.Invoke(this, ctr.SelectedRecord);
                        }
                        else if (ctr.ReturnModel.ReturnCode is not null && ctr.ReturnModel.ReturnCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.Y_1_5_2ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.Y_1_5_2Window");
                                    // Three constructor arguments, against the four passed to the
                                    // supplier screen.
                                    object?[] args = { 2, null, currenMenuID };

                                    var window2 = (Y_1_5_2Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    // No IsInitialize check here, so the tab opens as soon as the
                                    // view model is created.
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("Y_1_5_2", window2, true);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                // Cast without a type check, so the closing screen
                                                // must return an m_banks.
                                                var usedWindow = (m_banks)returnModel.DataClass!;
                                                RecordID = usedWindow.id;
                                                RecordCode = usedWindow.bank_cd;
                                                RecordName = usedWindow.bank_branch_name;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 部門マスタ
                case CodeNameBoxEnum.Type.Department:
                    var noDep = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    // Searches with an empty m_departmentsCondition plus the add-new flag. The
                    // pick is read from selected_m_department.
                    using (var ctr = new ViewModels.Z_2_10ViewModel(new m_departmentsCondition(), noDep)) //検索画面のコードビハインド部 
                    {
                        new Z_2_10Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            // A dialog result of 0 with no selected department writes nothing and
                            // skips UpdateAction.
                            if (ctr.selected_m_department is not null)
                            {
                                RecordID = ctr.selected_m_department.id;
                                RecordCode = ctr.selected_m_department.department_cd;
                                RecordName = ctr.selected_m_department.department_name;
                                this.UpdateAction?.Invoke(this, ctr.selected_m_department);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.Y_1_3_2ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.Y_1_3_2Window");
                                    object?[] args = { 2, null, currenMenuID };

                                    var window2 = (Y_1_3_2Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("Y_1_3_2", window2, true);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                var usedWindow = (m_departments)returnModel.DataClass!;
                                                RecordID = usedWindow.id;
                                                RecordCode = usedWindow.department_cd;
                                                RecordName = usedWindow.department_name;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 自社担当者検索
                case CodeNameBoxEnum.Type.OwnCompanyStaff:
                    var uno2 = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    // Same shape as Department. The pick comes from SelectedOwnStaff, and the tab
                    // route opens Y_1_2_2.
                    using (var ctr = new ViewModels.Z_2_6ViewModel(new m_own_company_staffsCondition(), uno2)) //検索画面のコードビハインド部 
                    {
                        new Z_2_6Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (ctr.SelectedOwnStaff is not null)
                            {
                                RecordID = ctr.SelectedOwnStaff.id;
                                RecordCode = ctr.SelectedOwnStaff.staff_cd;
                                RecordName = ctr.SelectedOwnStaff.staff_name;
                                this.UpdateAction?.Invoke(this, ctr.SelectedOwnStaff);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.Y_1_2_2ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.Y_1_2_2Window");
                                    object?[] args = { 2, null, currenMenuID };

                                    var window2 = (Y_1_2_2Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("Y_1_2_2", window2, true);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                var usedWindow = (m_own_company_staffs)returnModel.DataClass!;
                                                RecordID = usedWindow.id;
                                                RecordCode = usedWindow.staff_cd;
                                                RecordName = usedWindow.staff_name;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 品種マスタ検索
                case CodeNameBoxEnum.Type.Variety:
                    // This case has no tab route and no UpdateAction call, so only the bound
                    // properties carry the pick. variety_type goes into RecordSubID.
                    using (var ctr = new ViewModels.Z_2_5ViewModel(new m_varietiesCondition())) //検索画面のコードビハインド部 
                    {
                        new Z_2_5Window() { DataContext = ctr }.ShowDialog();

                        if (ctr.ReturnModel.ReturnCode is not null &&
                            ctr.ReturnModel.ReturnCode == 0 && ctr.selected_m_varieties is not null)
                        {
                            RecordID = ctr.selected_m_varieties.id;
                            RecordCode = ctr.selected_m_varieties.variety_code;
                            RecordName = ctr.selected_m_varieties.variety_name;
                            RecordSubID = ctr.selected_m_varieties.variety_type;
                        }
                    }
                    break;
                #endregion
                #region 商品マスタ検索
                case CodeNameBoxEnum.Type.Product:
                case CodeNameBoxEnum.Type.ProductSaleOnly:
                case CodeNameBoxEnum.Type.ProductPurchaseOnly:
                    var uno3 = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    var productCond = new m_productsCondition();

                    // ProductSaleOnly sets sale_flag and ProductPurchaseOnly sets purchase_flag;
                    // Product sets neither.
                    if (this.BoxType == CodeNameBoxEnum.Type.ProductSaleOnly)
                        productCond.sale_flag = 1;

                    if (this.BoxType == CodeNameBoxEnum.Type.ProductPurchaseOnly)
                        productCond.purchase_flag = 1;

                    using (var ctr = new ViewModels.Z_2_3ViewModel(productCond, uno3)) //検索画面のコードビハインド部 
                    {
                        new Z_2_3Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if(ctr.SelectedProducts is not null)
                            {
                                RecordID = ctr.SelectedProducts.id;
                                RecordCode = ctr.SelectedProducts.product_cd;
                                RecordName = ctr.SelectedProducts.product_name;
                                // Products also write the maker into RecordSubName and the variety
                                // id into RecordSubID.
                                RecordSubName = ctr.SelectedProducts.maker_name;
                                RecordSubID = ctr.SelectedProducts.m_variety_id;
                                this.UpdateAction?.Invoke(this, ctr.SelectedProducts);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.Y_4_1_2ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.Y_4_1_2Window");
                                    // The last two arguments repeat the flags as booleans. For
                                    // example, ProductSaleOnly passes true, false and Product
                                    // passes false, false.
                                    object?[] args = { 2, null, currenMenuID
                                                      , productCond.sale_flag == 1
                                                      , productCond.purchase_flag == 1};

                                    var window2 = (Y_4_1_2Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("Y_4_1_2", window2, true);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                var result = (m_products)returnModel.DataClass!;
                                                RecordID = result.id;
                                                RecordCode = result.product_cd;
                                                RecordName = result.product_name;
                                                RecordSubName = result.maker_name;
                                                RecordSubID = result.m_variety_id;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 物件マスタ検索
                case CodeNameBoxEnum.Type.Property:
                    var uno4 = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    // Same shape as the master searches above. Rows are read from
                    // SelectedProperties, and the tab route opens Y_3_1_2.
                    using (var ctr = new ViewModels.Z_2_4ViewModel(new m_propertiesCondition(), uno4)) //検索画面のコードビハインド部 
                    {
                        new Z_2_4Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (ctr.SelectedProperties is not null)
                            {
                                RecordID = ctr.SelectedProperties.id;
                                RecordCode = ctr.SelectedProperties.property_code;
                                RecordName = ctr.SelectedProperties.property_name;
                                this.UpdateAction?.Invoke(this, ctr.SelectedProperties);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.Y_3_1_2ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.Y_3_1_2Window");
                                    object?[] args = { 2, null, currenMenuID };

                                    var window2 = (Y_3_1_2Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("Y_3_1_2", window2, true);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                var usedWindow = (m_properties)returnModel.DataClass!;
                                                RecordID = usedWindow.id;
                                                RecordCode = usedWindow.property_code;
                                                RecordName = usedWindow.property_name;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 取引先担当者マスタ
                case CodeNameBoxEnum.Type.SupplierStaff:
                    // The supplier filter is copied only when RecordSubID is above zero. For
                    // example, RecordSubID 0 or null leaves m_supplier_id, supplier_cd and
                    // supplier_name all null in the condition.
                    var condition = new ViewModels.Z_2_2ViewModel(new m_supplier_staffsCondition
                    {
                        m_supplier_id = RecordSubID != null && RecordSubID > 0 ? RecordSubID : null,
                        supplier_cd = RecordSubID != null && RecordSubID > 0 ? RecordSubCode : null,
                        supplier_name = RecordSubID != null && RecordSubID > 0 ? RecordSubName : null
                    });

                    // The using block disposes the view model built above once the dialog closes.
                    // This type has no tab route.
                    using (var ctr = condition) //検索画面のコードビハインド部 
                    {
                        new Z_2_2Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (ctr.ReturnModel.DataClass is m_supplier_staffs result)
                            {
                                RecordID = result.id;
                                RecordCode = result.staff_cd;
                                RecordName = result.staff_name;
                                this.UpdateAction?.Invoke(this, result);
                            }
                        }
                    }
                    break;
                #endregion
                #region 集計先名検索
                case CodeNameBoxEnum.Type.AggregateNames:
                    var aggregateCond = new m_client_names();
                    // A blank RecordCode leaves name_type at its default. Otherwise RecordCode is
                    // parsed as a byte: "3" gives 3, while text that is not a number from 0 to 255
                    // makes byte.Parse throw.
                    if (!string.IsNullOrWhiteSpace(RecordCode))
                        aggregateCond.name_type = byte.Parse(RecordCode);

                    using (var vm = new ViewModels.Z_2_9ViewModel(aggregateCond)) //検索画面のコードビハインド部 
                    {
                        new Z_2_9Window() { DataContext = vm }.ShowDialog();
                        _retCode = vm.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (vm.ReturnModel.DataClass is m_client_names result)
                            {
                                RecordID = result.id;
                                RecordName = result.name_value;
                            }
                        }
                    }
                    break;
                #endregion
                #region システム名検索
                case CodeNameBoxEnum.Type.SystemNames:
                    var systemCond = new m_system_names();
                    // Same rule as AggregateNames: RecordCode supplies name_type, and only ID and
                    // name are written back.
                    if (!string.IsNullOrWhiteSpace(RecordCode))
                        systemCond.name_type = byte.Parse(RecordCode);

                    using (var vm = new ViewModels.Z_2_8ViewModel(systemCond)) //検索画面のコードビハインド部 
                    {
                        new Z_2_8Window() { DataContext = vm }.ShowDialog();
                        _retCode = vm.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (vm.ReturnModel.DataClass is m_system_names result)
                            {
                                RecordID = result.id;
                                RecordName = result.name_value;
                            }
                        }
                    }
                    break;
                #endregion
                #region 区分名検索
                case CodeNameBoxEnum.Type.CategoryNames:
                    var categoryCond = new m_category_names();
                    // Same rule as the two name searches above, with m_category_names rows.
                    if (!string.IsNullOrWhiteSpace(RecordCode))
                        categoryCond.name_type = byte.Parse(RecordCode);
                    using (var vm = new ViewModels.Z_2_7ViewModel(categoryCond)) //検索画面のコードビハインド部 
                    {
                        new Z_2_7Window() { DataContext = vm }.ShowDialog();
                        _retCode = vm.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (vm.ReturnModel.DataClass is m_category_names result)
                            {
                                RecordID = result.id;
                                RecordName = result.name_value;
                            }
                        }
                    }
                    break;
                #endregion
                #region 工事検索
                case CodeNameBoxEnum.Type.Project:
                    var uno5 = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    // Besides the condition and the add-new flag, the project search gets a fixed
                    // third argument of 1.
                    using (var ctr = new ViewModels.Z_3_1ViewModel(new t_project_basesCondition(), uno5, 1)) //検索画面のコードビハインド部 
                    {
                        new Z_3_1Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            // DataClass is cast right after a null check, so any non-null value
                            // must be a t_project_bases.
                            if (ctr.ReturnModel.DataClass is not null)
                            {
                                var usedWindow = (t_project_bases)ctr.ReturnModel.DataClass;
                                RecordID = usedWindow.id;
                                RecordCode = usedWindow.project_code;
                                RecordName = usedWindow.project_name;
                                this.UpdateAction?.Invoke(this, usedWindow);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.C_1ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.C_1Window");
                                    object?[] args = { 2, null, currenMenuID };

                                    var window2 = (C_1Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    // This tab and the Purchase tab are opened with false as the
                                    // last argument, where the master screens pass true.
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("C_1", window2, false);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                var usedWindow = (t_project_bases)returnModel.DataClass!;
                                                RecordID = usedWindow.id;
                                                RecordCode = usedWindow.project_code;
                                                RecordName = usedWindow.project_name;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 仕入検索
                case CodeNameBoxEnum.Type.Purchase:
                    var uno6 = this.UseAddNew ? 1 : 0; // 「一覧から場合は閉じる」が表示されるため
                    // Same shape as Project, with t_purchase_bases rows and the F_1 screen for the
                    // tab route.
                    using (var ctr = new ViewModels.Z_3_2ViewModel(new t_purchase_basesCondition(), uno6)) //検索画面のコードビハインド部 
                    {
                        new Z_3_2Window() { DataContext = ctr }.ShowDialog();

                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (ctr.ReturnModel.DataClass is not null)
                            {
                                var usedWindow = (t_purchase_bases)ctr.ReturnModel.DataClass;
                                RecordID = usedWindow.id;
                                RecordCode = usedWindow.purchase_code;
                                RecordName = usedWindow.purchase_name;
                                this.UpdateAction?.Invoke(this, usedWindow);
                            }
                        }
                        else if (_retCode == 1)
                        {
                            var window = Window.GetWindow(this);
                            if (window is not null)
                            {
                                var currenMenuID = this.GetSelectedWindow();
                                if (!string.IsNullOrEmpty(currenMenuID))
                                {
                                    Type? vm = Type.GetType($"PeldeRel.ViewModels.F_1ViewModel");
                                    Type? w = Type.GetType($"PeldeRel.Views.F_1Window");
                                    // The fourth constructor argument is null.
                                    object?[] args = { 2, null, currenMenuID, null };

                                    var window2 = (F_1Window)Activator.CreateInstance(w!);
                                    var dataContext = Activator.CreateInstance(vm!, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                                    window2.DataContext = dataContext;
                                    ((ViewModelBase)window.DataContext).OpenTabWithParam("F_1", window2, false);
                                    ((ViewModelBase)window2.DataContext).CloseHandler += (obj, returnModel) =>
                                    {
                                        if (returnModel is not null)
                                        {
                                            if (returnModel.ReturnCode == 1)
                                            {
                                                var usedWindow = (t_purchase_bases)returnModel.DataClass!;
                                                RecordID = usedWindow.id;
                                                RecordCode = usedWindow.purchase_code;
                                                RecordName = usedWindow.purchase_name;
                                                this.UpdateAction?.Invoke(this, returnModel.DataClass);
                                            }
                                        }
                                        CodeNameBoxButton.Focus();
                                    };
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 郵便番号検索
                case CodeNameBoxEnum.Type.PostalCodes:
                    using (var ctr = new ViewModels.Z_4_1ViewModel(new PostalCodeCondition()))
                    {
                        new Z_4_1Window() { DataContext = ctr }.ShowDialog();
                        _retCode = ctr.ReturnModel.ReturnCode;
                        if (_retCode == 0)
                        {
                            if (ctr.ReturnModel.DataClass is m_postal_codes result)
                            {
                                RecordID = result.id;
                                // Prefecture and address are joined with no separator. RecordCode
                                // is not changed.
                                RecordName = result.prefectures_name + result.address;
                            }
                        }
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// フォーカスアウト
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            //検索中は処理しない
            if (IsBusy) return;

            // Created on demand so that the Add and Remove calls below never meet a null list.
            if (this.LostFocusSearchingList is null)
                this.LostFocusSearchingList = new List<string>();

            // One CommonUtility instance per focus loss, used by whichever lookup branch runs.
            var cmn = new CommonUtility();
            // The name searches and PostalCodes have no case here, so focus loss leaves them
            // alone.
            switch (this.BoxType)
            {
                case CodeNameBoxEnum.Type.SupplierOnly:
                case CodeNameBoxEnum.Type.CustomerOnly:
                case CodeNameBoxEnum.Type.SupplierAndCustomer:
                    #region 取引先マスタ取得
                    // e.Source is cast to TextBox, so this handler must be attached where the
                    // event source is a TextBox, or the cast throws.
                    var empty1 = ((TextBox)e.Source).Text;
                    // Lookup type: 1 for CustomerOnly, 2 for SupplierOnly, 0 for
                    // SupplierAndCustomer.
                    int type1 = 0;
                    if (this.BoxType == CodeNameBoxEnum.Type.CustomerOnly)
                        type1 = 1;

                    if (this.BoxType == CodeNameBoxEnum.Type.SupplierOnly)
                        type1 = 2;

                    // Blank or whitespace text clears id, name and sub name but keeps RecordCode,
                    // then notifies with null.
                    if (string.IsNullOrWhiteSpace(empty1))
                    {
                        RecordID = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty1.Equals(this.RecordCode))
                    {
                        // Reached only when the text differs from RecordCode. A code already set
                        // by a pick or an earlier lookup is therefore not looked up again. The
                        // type name is added before the await so the pending lookup can be seen.
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // The handler is async void, so the UI keeps running during the await and
                        // other boxes can start their own lookups meanwhile.
                        var r = await cmn.GetSuppliersByCodeAsync(empty1, type1);
                        // With no AddConditionModel, a found row is accepted as it is. With one,
                        // any set condition field that disagrees with the row discards it.
                        if (r is not null && this.AddConditionModel != null)
                        {
                            var _condition = ((m_suppliersCondition)this.AddConditionModel);
                            // Maps a closing date of 0 to closing type 2 and any other value to 1.
                            // For example, c_closing_date1 0 gives 2, so a condition with
                            // c_closing_type 1 rejects that customer. The closing checks apply
                            // only when the row's customer_flag or supplier_flag is 1.
                            int _m_suppliers_c_closing_date1 = r?.c_closing_date1 == 0 ? 2 : 1;
                            int _m_suppliers_s_closing_date1 = r?.s_closing_date == 0 ? 2 : 1;

                            // Null condition fields are ignored. For example, with only
                            // s_unit_price_determination set to 1, a row is rejected only if its
                            // s_unit_price_determination is not 1.
                            if ((_condition.c_unit_price_determination is not null &&
                                _condition.c_unit_price_determination != r?.c_unit_price_determination) ||
                                (_condition.s_unit_price_determination is not null &&
                                _condition.s_unit_price_determination != r?.s_unit_price_determination) ||
                                (_condition.c_closing_type is not null && r?.customer_flag == 1 &&
                                _condition.c_closing_type != _m_suppliers_c_closing_date1) ||
                                (_condition.s_closing_type is not null && r?.supplier_flag == 1 &&
                                _condition.s_closing_type != _m_suppliers_s_closing_date1))
                                r = null;
                        }

                        // A discarded row takes the same path as a code that was not found, error
                        // message included.
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.supplier_cd;
                            RecordName = r.supplier_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                // The message is shown before the fields are cleared. A hidden box
                                // skips the message but still clears its fields.
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        // Called with the row on success and with null on failure.
                        this.UpdateAction?.Invoke(this, r);

                        // Removes one copy of this type's name, so the list matches what it held
                        // before the lookup.
                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 部門マスタ取得
                case CodeNameBoxEnum.Type.Department:
                    var empty3 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty3))
                    {
                        RecordID = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty3.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // Department lookup by exact code. It has no extra filter, so any returned
                        // row is accepted.
                        var r = await cmn.GetDepartmentByCodeAsync(empty3);
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.department_cd;
                            RecordName = r.department_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 自社担当者取得
                case CodeNameBoxEnum.Type.OwnCompanyStaff:
                    var empty2 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty2))
                    {
                        RecordID = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty2.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // Own-staff lookup follows the same add, await, fill or clear, notify,
                        // remove order as Department.
                        var r = await cmn.GetOwnCompanyStaffsByCodeAsync(empty2);

                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.staff_cd;
                            RecordName = r.staff_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 品種マスタ取得
                case CodeNameBoxEnum.Type.Variety:
                    var empty4 = ((TextBox)e.Source).Text;
                    // Blank text clears the four fields without calling UpdateAction. A found row
                    // also writes variety_type into RecordSubID.
                    if (string.IsNullOrWhiteSpace(empty4))
                    {
                        RecordID = null;
                        RecordName = null;
                        RecordSubName = null;
                        RecordSubID = null;
                    }
                    else if (!empty4.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        var r = await cmn.GetVarietyByCodeAsync(empty4);
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.variety_code;
                            RecordName = r.variety_name;
                            RecordSubID = r.variety_type;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                            RecordSubID = null;
                        }

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 商品マスタ取得
                case CodeNameBoxEnum.Type.Product:
                case CodeNameBoxEnum.Type.ProductSaleOnly:
                case CodeNameBoxEnum.Type.ProductPurchaseOnly:
                    var empty5 = ((TextBox)e.Source).Text;
                    // Convert.ToByte(bool) gives 1 or 0. ProductSaleOnly yields salesflg 1 and
                    // purchaseflg 0, and ProductPurchaseOnly the reverse.
                    byte salesflg = Convert.ToByte(this.BoxType == CodeNameBoxEnum.Type.ProductSaleOnly);
                    byte purchaseflg = Convert.ToByte(this.BoxType == CodeNameBoxEnum.Type.ProductPurchaseOnly);
                    if (string.IsNullOrWhiteSpace(empty5))
                    {
                        RecordID = null;
                        RecordName = null;
                        RecordSubName = null;
                        RecordSubID = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty5.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        var r = await cmn.GetProductsByCodeAsync(empty5);// ProductSaleOnlyの場合は売上可能フラグがTrueのみ取得
                        // A row is kept only when status is 1 and it carries the flag this type
                        // asks for. For example, for ProductSaleOnly a row with status 1 and
                        // sale_flag 1 is accepted, while sale_flag 0 takes the error path.
                        if (r is not null && r.status == 1 && 
                            ((salesflg == 1 && r.sale_flag == salesflg) || 
                            (purchaseflg == 1 && r.purchase_flag == purchaseflg)))
                        {
                            RecordID = r.id;
                            RecordCode = r.product_cd;
                            RecordName = r.product_name;
                            RecordSubID = r.m_variety_id;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                            RecordSubID = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 物件マスタ取得
                case CodeNameBoxEnum.Type.Property:
                    var empty6 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty6))
                    {
                        RecordID = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty6.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // Property lookup by exact code with no extra filter; the flow matches
                        // Department.
                        var r = await cmn.GetPropertiesByCodeAsync(empty6);
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.property_code;
                            RecordName = r.property_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 取引先担当者取得
                case CodeNameBoxEnum.Type.SupplierStaff:
                    var empty7 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty7))
                    {
                        // Blank text clears only id and name and leaves the RecordSub properties
                        // untouched.
                        RecordID = null;
                        RecordName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty7.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // RecordSubID is passed with the code exactly as it stands, including null
                        // or 0.
                        var r = await cmn.GetSupplierStaffsByCodeAsync(empty7, this.RecordSubID);
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.staff_cd;
                            RecordName = r.staff_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 工事検索
                case CodeNameBoxEnum.Type.Project:
                    var empty8 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty8))
                    {
                        // Project, Purchase and Bank also clear RecordCode when the text is
                        // blanked.
                        RecordID = null;
                        RecordCode = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty8.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        var r = await cmn.GetProjectBaseByCodeAsync(empty8);
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.project_code;
                            RecordName = r.project_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 仕入検索
                case CodeNameBoxEnum.Type.Purchase:
                    var empty9 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty9))
                    {
                        RecordID = null;
                        RecordCode = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty9.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // Purchase lookup by code; success fills code and name from purchase_code
                        // and purchase_name.
                        var r = await cmn.GetPurchaseBaseByCodeAsync(empty9);
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.purchase_code;
                            RecordName = r.purchase_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                #endregion
                #region 銀行取得
                case CodeNameBoxEnum.Type.Bank:
                    var empty10 = ((TextBox)e.Source).Text;
                    if (string.IsNullOrWhiteSpace(empty10))
                    {
                        RecordID = null;
                        RecordCode = null;
                        RecordName = null;
                        RecordSubName = null;
                        this.UpdateAction?.Invoke(this, null);
                    }
                    else if (!empty10.Equals(this.RecordCode))
                    {
                        this.LostFocusSearchingList.Add(this.BoxType.GetName());
                        // Loads the whole bank list and takes the first row whose bank_cd equals
                        // the text exactly. A null list gives null through ?. and takes the
                        // not-found path.
                        var r = (await cmn.GetBankListAsync(false))?.Where(x => x.bank_cd == empty10).FirstOrDefault();
                        if (r is not null)
                        {
                            RecordID = r.id;
                            RecordCode = r.bank_cd;
                            RecordName = r.bank_branch_name;
                        }
                        else
                        {
                            // モーダルの場合はエラーを出力しない
                            if (((Control)sender).IsVisible)
                            {
                                Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }
                            RecordID = null;
                            RecordCode = null;
                            RecordName = null;
                            RecordSubName = null;
                        }
                        this.UpdateAction?.Invoke(this, r);

                        this.LostFocusSearchingList.Remove(this.BoxType.GetName());
                    }
                    break;
                    #endregion
            }
        }

        //選択されたアクティブ画面の取得
        private string GetSelectedWindow()
        {
            // Starts empty, so no selected tab, a null content name or a failed match all return
            // an empty string.
            var r = string.Empty;
            // Tabs is a static member of ViewModelBase, so this reads the one shared tab list and
            // takes the first selected tab.
            var selectedTab = ViewModelBase.Tabs.Where(w => w.IsSelected).FirstOrDefault();
            var name = selectedTab?.Content.ToString();
            if (!string.IsNullOrEmpty(name))
            {
                // This takes the screen ID out of the content type name. For example,
                // "PeldeRel.Views.Y_2_1_2Window" gives "Y_2_1_2". If nothing matches, an empty
                // string is returned and callers then skip opening the registration tab.
                var regex = new Regex(@"PeldeRel\.Views\.(?<ID>.*)Window");
                // The .* in the pattern is greedy, so a name containing "Window" more than once
                // yields an ID running up to the last occurrence. Only the first match is used.
                var result = regex.Matches(name);
                if (result.Count > 0)
                {
                    r = result[0].Result("${ID}");
                }
            }
            return r;
        }

        // 貼り付けた文字列が許可しない形式か取得
        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the Paste command is checked; every other command passes through.
            if (e.Command == ApplicationCommands.Paste)
            {
                var iData = Clipboard.GetDataObject();
                // Clipboard contents with no text format are pasted without this check.
                if (iData.GetDataPresent(DataFormats.Text))
                {
                    if (iData.GetData(DataFormats.Text) is string _str)
                    {
                        // Setting Handled in the preview stage stops the command before it reaches
                        // the text box, so rejected text is never inserted. Accepted text pastes
                        // normally.
                        e.Handled = !ValidationString.IsAlphaNumChar(_str);
                        if (e.Handled)
                        {
                            // The two strings are passed as message arguments: the label of the
                            // code field and the allowed character kind.
                            ShowMessage.ShowErrorMessages(MessageError.E0112, new string[] { "コード入力欄", "半角英数字" });
                        }
                    }
                }
            }
        }
    }
}
#pragma warning restore CS1591 // コードによるドキュメントを含めないことを許容する
