/*
 * Keeps the column layout of the XDG data grid in this view persistent across sessions, and
 * forwards the search-condition event to the view model. On load, a JSON list of per-field name,
 * width and grid position held in SettingManager.Config.ElectronicSupport.FiledSetElectronic is
 * applied to the grid; if none is stored yet, the grid's current layout is captured into it
 * instead. A layout XML file under the current directory is also created if it is absent. After
 * loading, each column move or grid size change serialises the layout again and saves the
 * settings. The SizeChanged handler is detached while a layout is applied, so applying a layout
 * does not immediately save it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using Newtonsoft.Json;
using NLog;

namespace PeldeRel.Views
{
    /// <summary>
    /// M_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class M_1Window : UserControl
    {
        /// <summary>
        /// Used by LoadFiledSet and the clear button, which catch exceptions and log the stack
        /// trace and message here instead of letting them reach the UI.
        /// </summary>
        public static Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// ファイル名
        /// </summary>
        public string fileName = @"\M_1FieldSetElectronic.xml";
        public M_1Window()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Passes the event on unchanged; the 'as' cast yields null when the DataContext is not a
        /// ViewModelBase, so the call then throws NullReferenceException.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void XamDataPresenter1_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            // The size handler is taken off around this save and put back afterwards, so a column
            // move is recorded through this call rather than also through XDG_SizeChanged.
            XDG.SizeChanged -= XDG_SizeChanged;
            SaveFiledSet();
            XDG.SizeChanged += XDG_SizeChanged;
        }

        #region "フィールドセット"
        /// <summary>
        /// Each size change of the grid rewrites the JSON and saves the settings; it is attached at
        /// the end of UserControl_Loaded and detached whenever a layout is being applied.
        /// </summary>
        private void XDG_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            SaveFiledSet();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty or null stored layout means nothing has been saved yet, so the grid's
            // current XAML layout becomes the starting JSON; otherwise the stored layout is
            // applied to the grid.
            if (!string.IsNullOrEmpty(SettingManager.Config.ElectronicSupport.FiledSetElectronic))
            {
                LoadFiledSet();
            }
            else
            {
                SaveFiledSet();
            }
            // Runs after either branch, so the XML file exists from the first load onward; an
            // existing file is left untouched.
            CreateFieldSet();
            // Attached last so that the layout applied above does not trigger saves while the view
            // is still loading.
            XDG.SizeChanged += XDG_SizeChanged;
        }


        /// <summary>
        /// フィールドセット保存
        /// </summary>
        public void SaveFiledSet()
        {
            // Only the first field layout is recorded; each field yields one fieldSet entry, in
            // collection order, with its name, resolved cell width as a string, and actual row,
            // column and spans.
            FieldCollection field = this.XDG.FieldLayouts[0].Fields;
            List<SettingConfig.fieldSet> list = new List<SettingConfig.fieldSet>();
            for (int i = 0; i < field.Count; i++)
            {
                SettingConfig.fieldSet item = new SettingConfig.fieldSet
                {
                    Name = field[i].Name,
                    Width = field[i].CellWidthResolved.ToString(),
                    Column = field[i].ActualPosition.Column,
                    ColumnSpan = field[i].ActualPosition.ColumnSpan,
                    Row = field[i].ActualPosition.Row,
                    RowSpan = field[i].ActualPosition.RowSpan,
                };
                list.Add(item);
            }

            // The new list replaces the previous JSON entirely, so the stored layout always
            // mirrors the grid's current fields, and SettingManager.Save persists it at once.
            string JsonString = JsonConvert.SerializeObject(list);
            SettingManager.Config.ElectronicSupport.FiledSetElectronic = JsonString;

            SettingManager.Save();
        }

        /// <summary>
        /// フィールドセット読み込み
        /// </summary>
        public void LoadFiledSet()
        {
            // Detached so that changing positions and widths below does not call SaveFiledSet
            // partway through applying the stored layout.
            XDG.SizeChanged -= XDG_SizeChanged;
            try
            {

                // Throws, and is logged by the catch, when the stored text is not valid JSON for a
                // list of fieldSet.
                List<SettingConfig.fieldSet> fieldSetList = JsonConvert.DeserializeObject<List<SettingConfig.fieldSet>>(SettingManager.Config.ElectronicSupport.FiledSetElectronic);
                FieldCollection fields = this.XDG.FieldLayouts[0].Fields;
                for (int i = 0; i < fields.Count; i++)
                {
                    Field field = new Field();
                    // field ends up referring to the grid's own Field at index i, so the position
                    // and width set below change the live field, and the write-back at the end of
                    // the loop stores that same object.
                    field = fields[i];
                    // Matching is by name, not index: with duplicate saved names the first entry
                    // wins, and a grid field with no saved entry keeps its current position and
                    // width.
                    var fieldSet = fieldSetList.Where(w => w.Name == this.XDG.FieldLayouts[0].Fields[i].Name).FirstOrDefault();
                    if (fieldSet != null)
                    {
                        field.ActualPosition = new FieldPosition(fieldSet.Column, fieldSet.Row, fieldSet.ColumnSpan, fieldSet.RowSpan);
                        // Width holds the string written by SaveFiledSet. A whole number such as
                        // "55" becomes a FieldLength of 55. A fractional one such as "120.6" fails
                        // the int parse, passes the double parse under the current culture, and is
                        // floored to 120. Text that parses as neither leaves the width unchanged,
                        // while the position above still applies.
                        if (int.TryParse(fieldSet.Width, out _))
                        {
                            field.Width = new FieldLength(int.Parse(fieldSet.Width));
                        }
                        else if (double.TryParse(fieldSet.Width, out _))
                        {
                            field.Width = new FieldLength(Math.Floor(double.Parse(fieldSet.Width)));
                        }
                    }
                    this.XDG.FieldLayouts[0].Fields[i] = field;
                }
                // Forces a layout pass with the new positions and widths, so any resizing it
                // causes happens while the size handler is still detached.
                this.XDG.UpdateLayout();
                XDG.SizeChanged += XDG_SizeChanged;

            }
            catch (Exception ex)
            {
                // Errors from deserialising, matching or assigning are only logged; fields updated
                // before the error keep their new values.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }
        #endregion

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Resets the grid to a fixed default layout in a set order: store and save the
                // default JSON, write the default XML and load it into the grid, put back each
                // field's visibility, then let LoadFiledSet apply the JSON widths and positions on
                // top of what the XML loaded.
                XDG.SizeChanged -= XDG_SizeChanged;
                // Fixed default layout in the same shape SaveFiledSet produces, with each entry on
                // row 0, spans of 1 and its own column. It overwrites whatever layout the user had
                // saved.
                SettingManager.Config.ElectronicSupport.FiledSetElectronic = "[{\"Name\":\"OpenDetail\",\"Width\":\"55\",\"Column\":1,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"案件名\",\"Width\":\"200\",\"Column\":2,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"取引日付\",\"Width\":\"100\",\"Column\":3,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"出力方法\",\"Width\":\"80\",\"Column\":4,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"保存方法\",\"Width\":\"100\",\"Column\":5,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"書類名\",\"Width\":\"100\",\"Column\":6,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"金額\",\"Width\":\"100\",\"Column\":7,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"受領日\",\"Width\":\"100\",\"Column\":8,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"ステータス\",\"Width\":\"100\",\"Column\":9,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"書類No\",\"Width\":\"110\",\"Column\":10,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"取引先コード\",\"Width\":\"120\",\"Column\":11,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"取引先名\",\"Width\":\"110\",\"Column\":12,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者コード\",\"Width\":\"130\",\"Column\":13,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者\",\"Width\":\"120\",\"Column\":14,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"出力ユーザー\",\"Width\":\"120\",\"Column\":15,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"入出力日時\",\"Width\":\"130\",\"Column\":16,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"summary\",\"Width\":\"350\",\"Column\":17,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"削除/解除日時\",\"Width\":\"140\",\"Column\":18,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}]";
                SettingManager.Save();


                // Overwrites the layout file (append is false) with the same default XML that
                // CreateFieldSet writes when the file is missing.
                StreamWriter stream = new StreamWriter(Environment.CurrentDirectory + fileName, false, System.Text.Encoding.UTF8);
                stream.Write("<?xml version =\"1.0\" encoding=\"utf-8\"?><xamDataPresenter version = \"20.2.20202.38\" formatVersion=\"2.1\">  <fieldLayouts>    <fieldLayout key = \"t_project_bases\" orientation=\"Vertical\" fieldList=\"案件No.;String;unbound;project_code, 枝番;String;unbound;branch_number, 案件名;String;unbound;project_name, 物件名;String;unbound;property_name, 管理番号;String;unbound;project_manage_code, 得意先コード;String;unbound;supplier_code, 得意先名;String;unbound;supplier_name, 自社担当者;String;unbound;own_staff_name, ステータス;String;unbound;disp_status, 見積金額;String;unbound;estimate_total_amount_tax_included, 受注金額;String;unbound;sale_total_amount_tax_included, 売上金額;String;unbound;invoice_total_amount_tax_included, 入金金額;String;unbound;total_allocations_amount, 請求状況;String;unbound;invoice_print_disp, 日付;String;unbound;status_date, OpenDetail\">      <fields>        <field id = \"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"2\" name=\"案件No.\" extendedInfo=\"案件No.;String;unbound;project_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"3\" name=\"枝番\" extendedInfo=\"枝番;String;unbound;branch_number\" Visibility=\"Visible\" cellWidth=\"50\" labelWidth=\"50\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"4\" name=\"案件名\" extendedInfo=\"案件名;String;unbound;project_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"5\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"6\" name=\"管理番号\" extendedInfo=\"管理番号;String;unbound;project_manage_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"7\" name=\"得意先コード\" extendedInfo=\"得意先コード;String;unbound;supplier_code\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"8\" name=\"得意先名\" extendedInfo=\"得意先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"220\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"9\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;own_staff_name\" Visibility=\"Visible\" cellWidth=\"140\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"10\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"11\" name=\"見積金額\" extendedInfo=\"見積金額;String;unbound;estimate_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"12\" name=\"受注金額\" extendedInfo=\"受注金額;String;unbound;sale_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"13\" name=\"売上金額\" extendedInfo=\"売上金額;String;unbound;invoice_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"14\" name=\"入金金額\" extendedInfo=\"入金金額;String;unbound;total_allocations_amount\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"14\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"15\" name=\"請求状況\" extendedInfo=\"請求状況;String;unbound;invoice_print_disp\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"30\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"15\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"16\" name=\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"16\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>");
                stream.Close();



                FieldCollection field = this.XDG.FieldLayouts[0].Fields;
                // Captures each field's current visibility keyed by name, because loading the XML
                // below also applies the Visibility values in that file; Add throws on a duplicate
                // field name, which ends up in the catch.
                Dictionary<string, Visibility> dicFieldVisibility = new Dictionary<string, Visibility>();
                for (int i = 0; i < field.Count; i++)
                {
                    dicFieldVisibility.Add(field[i].Name, field[i].Visibility);
                }
                Stream layoutsStream = System.IO.File.OpenRead(Environment.CurrentDirectory + fileName);
                // Loads only field layout customizations from the file just written into the grid.
                this.XDG.LoadCustomizations(layoutsStream, CustomizationType.FieldLayouts);
                layoutsStream.Close();
                for (int i = 0; i < field.Count; i++)
                {

                    // Restores the visibility captured before the load, looked up by field name; a
                    // name absent from the dictionary throws KeyNotFoundException and is logged by
                    // the catch.
                    this.XDG.FieldLayouts[0].Fields[i].Visibility = dicFieldVisibility[this.XDG.FieldLayouts[0].Fields[i].Name];
                }
                // Applies the default JSON stored above, so fields whose names it lists take its
                // widths and positions.
                LoadFiledSet();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // Reattaches the size handler whether or not the reset succeeded.
                XDG.SizeChanged += XDG_SizeChanged;
            }

        }

        /// <summary>
        /// フィールドセットを作成
        /// </summary>
        private void CreateFieldSet()
        {
            // Writes the default layout XML only when no file exists at the path; an existing
            // file, including one rewritten by the clear button, is kept as it is.
            if (!File.Exists(Environment.CurrentDirectory + fileName))
            {
                // Written as UTF-8 through a StreamWriter that is closed right after, so the file
                // is complete before the clear button or the grid reads it.
                StreamWriter stream = new StreamWriter(Environment.CurrentDirectory + fileName, false, System.Text.Encoding.UTF8);
                stream.Write("<?xml version =\"1.0\" encoding=\"utf-8\"?><xamDataPresenter version = \"20.2.20202.38\" formatVersion=\"2.1\">  <fieldLayouts>    <fieldLayout key = \"t_project_bases\" orientation=\"Vertical\" fieldList=\"案件No.;String;unbound;project_code, 枝番;String;unbound;branch_number, 案件名;String;unbound;project_name, 物件名;String;unbound;property_name, 管理番号;String;unbound;project_manage_code, 得意先コード;String;unbound;supplier_code, 得意先名;String;unbound;supplier_name, 自社担当者;String;unbound;own_staff_name, ステータス;String;unbound;disp_status, 見積金額;String;unbound;estimate_total_amount_tax_included, 受注金額;String;unbound;sale_total_amount_tax_included, 売上金額;String;unbound;invoice_total_amount_tax_included, 入金金額;String;unbound;total_allocations_amount, 請求状況;String;unbound;invoice_print_disp, 日付;String;unbound;status_date, OpenDetail\">      <fields>        <field id = \"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"2\" name=\"案件No.\" extendedInfo=\"案件No.;String;unbound;project_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"3\" name=\"枝番\" extendedInfo=\"枝番;String;unbound;branch_number\" Visibility=\"Visible\" cellWidth=\"50\" labelWidth=\"50\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"4\" name=\"案件名\" extendedInfo=\"案件名;String;unbound;project_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"5\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"6\" name=\"管理番号\" extendedInfo=\"管理番号;String;unbound;project_manage_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"7\" name=\"得意先コード\" extendedInfo=\"得意先コード;String;unbound;supplier_code\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"8\" name=\"得意先名\" extendedInfo=\"得意先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"220\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"9\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;own_staff_name\" Visibility=\"Visible\" cellWidth=\"140\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"10\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"11\" name=\"見積金額\" extendedInfo=\"見積金額;String;unbound;estimate_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"12\" name=\"受注金額\" extendedInfo=\"受注金額;String;unbound;sale_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"13\" name=\"売上金額\" extendedInfo=\"売上金額;String;unbound;invoice_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"14\" name=\"入金金額\" extendedInfo=\"入金金額;String;unbound;total_allocations_amount\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"14\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"15\" name=\"請求状況\" extendedInfo=\"請求状況;String;unbound;invoice_print_disp\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"30\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"15\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"16\" name=\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"16\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>");
                stream.Close();
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
