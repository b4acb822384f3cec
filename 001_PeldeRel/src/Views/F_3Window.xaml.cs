/*
 * Keeps the purchase grid's column layout in step with saved settings. On load, a non-empty JSON
 * layout in the config is applied to the grid's first field layout by field name; otherwise the
 * grid's current layout is serialized and stored as the starting point. Later column moves and
 * grid resizes re-save the layout. The clear button resets both the config JSON and a
 * customization XML file in the working directory to fixed defaults, then reloads the grid while
 * keeping each column's visibility. SizeChanged is detached while layouts are written or applied,
 * so the grid's own updates do not trigger a save partway through. The file also links the two
 * expanders, checks pasted text and opens help popups.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Controls;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using Newtonsoft.Json;
using DataGrid = System.Windows.Controls.DataGrid;

#endregion

namespace PeldeRel.Views
{
    /// <summary>
    ///     発注参照書画面
    /// </summary>
    public partial class F_3Window
    {
        /// <summary>
        /// Shared by every instance of the view; used only to record the stack trace and message
        /// when loading or resetting the layout fails.
        /// </summary>
        public static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The leading backslash lets this be appended directly to Environment.CurrentDirectory, so
        /// the file's location follows the process working directory at the time of each call.
        /// CreatePurchaseFieldSet and ClearButton_Click both build the path this way and must agree
        /// on it.
        /// </summary>
        public string fileName = "\\PurchaseFieldSetElectronic.xml";

        /// <summary>
        /// The named elements, including XDG, stay null until InitializeComponent has loaded the
        /// XAML and connected them, so no member that touches the grid may run before this.
        /// </summary>
        public F_3Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the selection change to the view model. This requires DataContext to be a
        /// ViewModelBase, because the as-cast yields null for any other type.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        /// <summary>
        /// Runs before the text box executes a command. Only Paste is inspected, and every other
        /// command passes through untouched.
        /// </summary>
        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                var data = System.Windows.Clipboard.GetDataObject();

                // Clipboard content without a text format is left alone, and the paste goes ahead
                // as normal.
                if (data.GetDataPresent(System.Windows.DataFormats.Text))
                {
                    var canPaste = (string)data.GetData(System.Windows.DataFormats.Text);

                    // Setting Handled to true cancels the paste, so nothing is inserted. That
                    // happens exactly when IsAlphaNumChar rejects the clipboard text, and the same
                    // flag then triggers the error message below.
                    e.Handled = !ValidationString.IsAlphaNumChar(canPaste);
                    if (e.Handled)
                    {
                        // The message arguments are the field label and the allowed character
                        // kind, half-width alphanumerics.
                        ShowMessage.ShowErrorMessages(MessageError.E0112, new[] { "購買No."
                                , "半角英数字" }, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// A dragged column triggers a full save. SizeChanged is detached first so that a resize
        /// raised during the save cannot call SaveFiledSet again in the middle of this one.
        /// </summary>
        private void XamDataPresenter1_FieldPositionChanged(object sender, Infragistics.Windows.DataPresenter.Events.FieldPositionChangedEventArgs e)
        {
            XDG.SizeChanged -= XDG_SizeChanged;
            SaveFiledSet();
            XDG.SizeChanged += XDG_SizeChanged;
        }

        /// <summary>
        /// Each resize writes the whole layout to the config, so a continuous window resize causes
        /// repeated saves.
        /// </summary>
        private void XDG_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Gridのサイズが変更されたとき
            SaveFiledSet();
        }

        /// <summary>
        /// Decides between restoring and seeding the layout. A non-empty saved JSON string is
        /// applied to the grid; a null or empty one is filled from the layout the XAML produced, so
        /// every later load has data to read.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SettingManager.Config.PurchaseSlipSupport.FiledSetElectronic))
            {
                LoadFiledSet();
            }
            else
            {
                // This is the first-run path: the grid's current positions and widths become the
                // saved layout.
                SaveFiledSet();
            }

            // XMLファイル作成し
            CreatePurchaseFieldSet();

            //フィールド変更時の設定のセーブ
            XDG.SizeChanged += XDG_SizeChanged;
        }

        /// <summary>
        /// Captures every field of the first field layout as a fieldSet holding its name, resolved
        /// cell width and actual position, serializes the list to JSON and persists it. For
        /// example, a field at column 2 that is 100 wide becomes
        /// {"Name":…,"Width":"100","Column":2,"ColumnSpan":1,"Row":0,"RowSpan":1}, the same shape
        /// as the default string in ClearButton_Click. FieldLayouts must contain at least one
        /// layout, or the indexer throws.
        /// </summary>
        public void SaveFiledSet()
        {
            var fields = XDG.FieldLayouts[0].Fields;
            var fieldsetList = new List<SettingConfig.fieldSet>();

            for (var i = 0; i < fields.Count; i++)
            {
                var fieldset = new SettingConfig.fieldSet
                {
                    Name = fields[i].Name,
                    Width = fields[i].CellWidthResolved.ToString(),
                    Column = fields[i].ActualPosition.Column,
                    ColumnSpan = fields[i].ActualPosition.ColumnSpan,
                    Row = fields[i].ActualPosition.Row,
                    RowSpan = fields[i].ActualPosition.RowSpan,
                };
                // List order follows field index order, but loading matches entries by name, so
                // the order itself carries no meaning.
                fieldsetList.Add(fieldset);
            }
            var jsons = JsonConvert.SerializeObject(fieldsetList);

            SettingManager.Config.PurchaseSlipSupport.FiledSetElectronic = jsons;
            // The config is written at once, on every call.
            SettingManager.Save();
        }

        /// <summary>
        /// Applies saved positions and widths to the matching fields by name. A field with no saved
        /// entry keeps its current layout, and a saved entry with no matching field is ignored.
        /// </summary>
        public void LoadFiledSet()
        {
            //フィールド変更時の設定のセーブ
            XDG.SizeChanged -= XDG_SizeChanged;

            // 発注【保存フレーム】の読み込みは常に行う
            try
            {
                // Malformed JSON throws a JsonException, which the catch below handles. A literal
                // "null" gives a null list, and the Where call then throws ArgumentNullException,
                // which is caught as well.
                var fieldsetList = JsonConvert.
                    DeserializeObject<List<SettingConfig.fieldSet>>(SettingManager.Config.PurchaseSlipSupport.FiledSetElectronic);

                var fields = XDG.FieldLayouts[0].Fields;

                for (var index = 0; index < fields.Count; index++)
                {
                    var field = new Field();
                    field = fields[index];

                    // When names repeat in the saved list, only the first matching entry is used.
                    var fieldset =
                        fieldsetList.Where(w => w.Name == fields[index].Name).FirstOrDefault();

                    if (fieldset != null)
                    {
                        // フレーム設定保存オブジェクトの値に設定する
                        field.ActualPosition = new FieldPosition(
                            fieldset.Column,
                            fieldset.Row,
                            fieldset.ColumnSpan,
                            fieldset.RowSpan);

                        int width;
                        double d;
                        // An integer string is used as is, so "100" gives width 100. A fractional
                        // one such as "100.7" fails the int parse, succeeds as a double and is
                        // floored to 100. A string that parses as neither leaves the field's width
                        // unchanged.
                        if(int.TryParse(fieldset.Width, out width))
                        {
                            field.Width = new FieldLength(int.Parse(fieldset.Width));

                        }
                        else if(double.TryParse(fieldset.Width, out d))
                        {
                            field.Width = new FieldLength(Math.Floor(double.Parse(fieldset.Width)));
                        }
                    }

                    // Writes the field back at the same index it was read from, so the field order
                    // stays as it was.
                    XDG.FieldLayouts[0].Fields[index] = field;
                }

                //フィールド変更時の設定のセーブ
                XDG.SizeChanged += XDG_SizeChanged;
            }
            catch (Exception ex)
            {
                // Failures are only logged. Whatever fields were updated before the exception keep
                // their new values.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// Resets the layout to built-in defaults in four steps: overwrite the config JSON, rewrite
        /// the customization XML, load that XML into the grid, and restore each column's previous
        /// visibility. SizeChanged is detached throughout and reattached in finally whether or not
        /// a step fails.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            //Settingにデフォルト値を反映
            try
            {
                //フィールド変更時の設定のセーブ
                XDG.SizeChanged -= XDG_SizeChanged;

                //デフォルト値がでリコールされるように
                const string defaultSetting = "[{\"Name\":\"OpenDetail\",\"Width\":\"55\",\"Column\":0,\"ColumnSpan\":1,\"Row\":0," +
                                "\"RowSpan\":1},{\"Name\":\"OpenElectronic\",\"Width\":\"60\",\"Column\":1,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\"" +
                                ":1},{\"Name\":\"購買No.\",\"Width\":\"100\",\"Column\":2,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\"" +
                                ":\"購買案件名\",\"Width\":\"310\",\"Column\":3,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"物件名\"," +
                                "\"Width\":\"170\",\"Column\":4,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"仕入先コード\",\"Width\"" +
                                ":\"120\",\"Column\":5,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"仕入先名\",\"Width\":\"240\",\"Column\"" +
                                ":6,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"管理番号\",\"Width\":\"180\",\"Column\":7,\"ColumnSpan\"" +
                                ":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者\",\"Width\":\"170\",\"Column\":8,\"ColumnSpan\":1,\"Row\":0," +
                                "\"RowSpan\":1},{\"Name\":\"ステータス\",\"Width\":\"100\",\"Column\":9,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}" +
                                ",{\"Name\":\"発注状況\",\"Width\":\"100\",\"Column\":10,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"発" +
                                "注金額\",\"Width\":\"110\",\"Column\":11,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"仕入金額\",\"Width" +
                                "\":\"110\",\"Column\":12,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"日付\",\"Width\":\"100\",\"Column" +
                                "\":13,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}]";

                // The default defines fourteen fields in row 0, at columns 0 through 13, each with
                // span 1. Its widths equal the cellWidth values in the XML written below, so the
                // config and the grid agree after a reset.
                SettingManager.Config.PurchaseSlipSupport.FiledSetElectronic = defaultSetting;

                //Config.xml更新
                SettingManager.Save();

                //初期化
                StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + fileName, false, Encoding.UTF8);
                // Overwrites any existing file (append is false) in UTF-8. The content is
                // identical to the template in CreatePurchaseFieldSet, so the two must be changed
                // together. Two fields are marked Collapsed here, but the visibility restore below
                // overrides that on reset.
                sw.Write("<?xml version =\"1.0\" encoding=\"utf-8\"?>" +
                    "<xamDataPresenter version=\"20.2.20202.38\" formatVersion=\"2.1\">" +
                    "  <fieldLayouts>    <fieldLayout key=\"t_purchase_bases\" orientation=\"Vertical\" " +
                    "fieldList=\"購買No.;String;unbound;purchase_code, 購買案件名;String;unbound;purchase_name" +
                    ", 物件名;String;unbound;property_name, 仕入先コード;String;unbound;supplier_cd, 仕入先名;String;unbound;supplier_name" +
                    ", 管理番号;String;unbound;purchase_manage_code, 自社担当者;String;unbound;staff_name" +
                    ", ステータス;String;unbound;disp_status, 発注状況;String;unbound;order_print_disp, 発注金額;String;unbound;order_total_amount_tax_included" +
                    ", 仕入金額;String;unbound;purchase_total_amount_tax_included, 日付;String;unbound;status_date, OpenDetail\">" +
                    "      <fields>        <field id=\"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"55\" " +
                    "labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" " +
                    "row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"2\" name=\"購買No.\" extendedInfo=\"購買No.;String;unbound;purchase_code\" " +
                    "Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"3\" name=\"購買案件名\" extendedInfo=\"購買案件名;String;unbound;purchase_name\" Visibility=\"Visible\" cellWidth=\"310\" labelWidth=\"310\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"4\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" " +
                    "Visibility=\"Visible\" cellWidth=\"170\" labelWidth=\"300\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" " +
                    "isCollapsedInLayout=\"false\" />        <field id=\"5\" name=\"仕入先コード\" extendedInfo=\"仕入先コード;String;unbound;supplier_cd\" " +
                    "Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"6\" name=\"仕入先名\" extendedInfo=\"仕入先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"240\" labelWidth=\"120\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"7\" name=\"管理番号\" " +
                    "extendedInfo=\"管理番号;String;unbound;purchase_manage_code\" Visibility=\"Visible\" cellWidth=\"180\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" " +
                    "row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"8\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;staff_name\" Visibility=\"Visible\" cellWidth=\"170\" labelWidth=\"140\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"9\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"10\" name=\"発注状況\" extendedInfo=\"発注状況;String;unbound;order_print_disp\" Visibility=\"Visible\" " +
                    "cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" " +
                    "isCollapsedInLayout=\"false\" />        <field id=\"11\" name=\"発注金額\" " +
                    "extendedInfo=\"発注金額;String;unbound;order_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" " +
                    "row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"12\" name=\"仕入金額\" " +
                    "extendedInfo=\"仕入金額;String;unbound;purchase_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=" +
                    "\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"13\" name=" +
                    "\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"110\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>");
                // The writer must be closed before the same file is opened for reading below;
                // until then the content may not be flushed and the file may still be held open.
                sw.Close();

                // フィールドレベルで表示/非表示の切り替えを行った時のセーブ/ロードの前後での切り替え処理
                //保存前のセル表示状態保持オブジェクト
                var fields = XDG.FieldLayouts[0].Fields;
                // Visibility is recorded by field name before loading, because LoadCustomizations
                // also applies the Visibility attributes from the XML. Duplicate names would make
                // Add throw, and that lands in the catch.
                var before = new Dictionary<string, Visibility>();
                for (var i = 0; i < fields.Count; i++)
                {
                    before.Add(fields[i].Name, fields[i].Visibility);
                }
                System.IO.Stream f = System.IO.File.OpenRead(Environment.CurrentDirectory + fileName);
                // Applies the XML's positions, widths and visibility to the grid's field layouts.
                XDG.LoadCustomizations(f, CustomizationType.All);
                f.Close();

                //保存前のセル表示状態へ戻す
                for (var i = 0; i < fields.Count; i++)
                {
                    // Restores each field's recorded visibility by name. The net effect of the
                    // reset is default positions and widths with the user's shown and hidden
                    // columns kept. A name missing from the dictionary throws
                    // KeyNotFoundException, which is caught.
                    XDG.FieldLayouts[0].Fields[i].Visibility = before[XDG.FieldLayouts[0].Fields[i].Name];
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                //フィールド変更時の設定のセーブ
                XDG.SizeChanged += XDG_SizeChanged;
            }
            return;
        }

        /// <summary>
        /// Writes the default customization XML only when the file is absent, so an existing file
        /// is never replaced here; only ClearButton_Click rewrites it. This method does not load
        /// the file into the grid.
        /// </summary>
        private void CreatePurchaseFieldSet()
        {
            //初期化
            if (!System.IO.File.Exists(Environment.CurrentDirectory + fileName))
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(Environment.CurrentDirectory
                    + fileName, false, System.Text.Encoding.UTF8);
                // This text must stay identical to the template in ClearButton_Click, because
                // either one may be the file that ClearButton_Click later loads.
                sw.Write("<?xml version =\"1.0\" encoding=\"utf-8\"?>" +
                    "<xamDataPresenter version=\"20.2.20202.38\" formatVersion=\"2.1\">" +
                    "  <fieldLayouts>    <fieldLayout key=\"t_purchase_bases\" orientation=\"Vertical\" " +
                    "fieldList=\"購買No.;String;unbound;purchase_code, 購買案件名;String;unbound;purchase_name" +
                    ", 物件名;String;unbound;property_name, 仕入先コード;String;unbound;supplier_cd, 仕入先名;String;unbound;supplier_name" +
                    ", 管理番号;String;unbound;purchase_manage_code, 自社担当者;String;unbound;staff_name" +
                    ", ステータス;String;unbound;disp_status, 発注状況;String;unbound;order_print_disp, 発注金額;String;unbound;order_total_amount_tax_included" +
                    ", 仕入金額;String;unbound;purchase_total_amount_tax_included, 日付;String;unbound;status_date, OpenDetail\">" +
                    "      <fields>        <field id=\"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"55\" " +
                    "labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" " +
                    "row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"2\" name=\"購買No.\" extendedInfo=\"購買No.;String;unbound;purchase_code\" " +
                    "Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"3\" name=\"購買案件名\" extendedInfo=\"購買案件名;String;unbound;purchase_name\" Visibility=\"Visible\" cellWidth=\"310\" labelWidth=\"310\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"4\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" " +
                    "Visibility=\"Visible\" cellWidth=\"170\" labelWidth=\"300\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" " +
                    "isCollapsedInLayout=\"false\" />        <field id=\"5\" name=\"仕入先コード\" extendedInfo=\"仕入先コード;String;unbound;supplier_cd\" " +
                    "Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        " +
                    "<field id=\"6\" name=\"仕入先名\" extendedInfo=\"仕入先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"240\" labelWidth=\"120\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"7\" name=\"管理番号\" " +
                    "extendedInfo=\"管理番号;String;unbound;purchase_manage_code\" Visibility=\"Visible\" cellWidth=\"180\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" " +
                    "row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"8\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;staff_name\" Visibility=\"Visible\" cellWidth=\"170\" labelWidth=\"140\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"9\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id=\"10\" name=\"発注状況\" extendedInfo=\"発注状況;String;unbound;order_print_disp\" Visibility=\"Visible\" " +
                    "cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" " +
                    "isCollapsedInLayout=\"false\" />        <field id=\"11\" name=\"発注金額\" " +
                    "extendedInfo=\"発注金額;String;unbound;order_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" " +
                    "row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"12\" name=\"仕入金額\" " +
                    "extendedInfo=\"仕入金額;String;unbound;purchase_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=" +
                    "\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"13\" name=" +
                    "\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"110\" " +
                    "IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>");
                // Closing flushes the template and releases the file for the read in
                // ClearButton_Click.
                sw.Close();
            }
        }

        /// <summary>
        /// Collapsing Search also collapses Detail. Together with DetailExpanded, this means Detail
        /// is open only while Search is open.
        /// </summary>
        private void SearchCollapsed(object sender, RoutedEventArgs e)
        {
            if (Detail.IsExpanded)
            {
                Detail.IsExpanded = false;
            }
        }

        private void DetailExpanded(object sender, RoutedEventArgs e)
        {
            // Opening Detail forces Search open, the reverse of the rule in SearchCollapsed.
            if (!Search.IsExpanded)
            {
                Search.IsExpanded = true;
            }
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only opens the popup; nothing in this file closes it.
            HelpPopup.IsOpen = true;
        }

        private void NotOrderImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the second help popup the same way, and again nothing here closes it.
            NotOrderPopup.IsOpen = true;
        }
    }
}
