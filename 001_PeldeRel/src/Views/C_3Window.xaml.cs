/*
 * Keeps the column layout of a grid named XDG in step with a JSON string in the shared settings
 * object, and also manages a customization XML file in the process's current directory. On load,
 * the control either applies the stored JSON to the grid's first field layout or, when none is
 * stored, records the grid's current layout as JSON. After that, a field move or a size change of
 * the grid writes the layout back through SettingManager.Save. The reset button writes a fixed
 * JSON default and a fixed XML file, loads that XML into the grid and then puts back each field's
 * earlier visibility. The SizeChanged handler is detached around these steps and attached again at
 * the end.
 */
using Infragistics.Windows.DataPresenter.Events;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_3Window : UserControl
    {
        /// <summary>
        /// One NLog logger is shared by every instance of this control; the catch blocks below
        /// write errors to it and do not rethrow them.
        /// </summary>
        public static Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Starts with a backslash because it is appended directly to Environment.CurrentDirectory,
        /// so the file location depends on the process's working directory when the call runs.
        /// </summary>
        public string fileName = "\\ProjectFieldSetElectronic.xml";

        public C_3Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the event to the view model. DataContext must be an Infrastructures.ViewModelBase;
        /// for any other object the `as` cast gives null and the call throws
        /// NullReferenceException.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, Controls.SelectedItemChangedExEventArgs e)
        {
            //検索値が変更されたタイミングで発火
            (this.DataContext as Infrastructures.ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        /// <summary>
        /// DataGridのフィールド位置変更時に発火
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XamDataPresenter1_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            // With the handler detached, no SizeChanged raised while the save runs can call
            // SaveFiledSet a second time. The handler is attached again right after the save.
            XDG.SizeChanged -= XDG_SizeChanged;
            SaveFiledSet();
            XDG.SizeChanged += XDG_SizeChanged;
        }

        /// <summary>
        /// DataGridのサイズ変更時に発火
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each time the grid's size changes, every field's resolved cell width is saved again,
            // so the stored widths follow what is currently on screen.
            SaveFiledSet();
        }

        /// <summary>
        /// UserControlが読み込まれるときに発火
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 作成したディグリーの表示カラム(setting.xmlで作成したものしか保存できない)
            if (!string.IsNullOrEmpty(Infrastructures.SettingManager.Config.ProjectSlipSupport.FiledSetElectronic))
            {
                //FiledSet取得
                LoadFiledSet();
            }
            else
            {
                //FiledSetがない場合は現状のフィールドを保存。
                SaveFiledSet();
            }
            //初期表示用のファイルがなければ作成
            CreateProjectFieldSet();
            //サイズ変更時のイベントを登録。
            XDG.SizeChanged += XDG_SizeChanged;
        }

        /// <summary>
        /// データグリッドのフィールドセットを保存する処理
        /// </summary>
        public void SaveFiledSet()
        {
            // Only the first field layout is read, so the grid must already have at least one
            // layout; with none, the indexer throws.
            var fields = XDG.FieldLayouts[0].Fields;
            List<Infrastructures.SettingConfig.fieldSet> lstFieldSets = new List<Infrastructures.SettingConfig.fieldSet>();
            // フィールドセットに必要な項目を取得し、JSONにしておく。
            for (int i = 0; i < fields.Count; i++)
            {
                // Width is stored as the text of CellWidthResolved, while positions are stored as
                // integers. LoadFiledSet later turns that text back into a whole-number width.
                Infrastructures.SettingConfig.fieldSet areaFieldSet = new Infrastructures.SettingConfig.fieldSet()
                {
                    Name = fields[i].Name,
                    Width = fields[i].CellWidthResolved.ToString(),
                    Column = fields[i].ActualPosition.Column,
                    ColumnSpan = fields[i].ActualPosition.ColumnSpan,
                    Row = fields[i].ActualPosition.Row,
                    RowSpan = fields[i].ActualPosition.RowSpan
                };
                // The list keeps the order of the grid's fields. Matching on load uses Name, so
                // this order does not affect how entries are applied.
                lstFieldSets.Add(areaFieldSet);
            }

            // Produces a JSON array with one object per field, for example
            // {"Name":"日付","Width":"100","Column":16,"ColumnSpan":1,"Row":0,"RowSpan":1}. This is
            // the same shape as the default string set by ClearButton_Click.
            string stringFieldSet = Newtonsoft.Json.JsonConvert.SerializeObject(lstFieldSets);
            // フィールドセットを設定で更新。
            Infrastructures.SettingManager.Config.ProjectSlipSupport.FiledSetElectronic = stringFieldSet;
            //設定を保存するメソッド
            Infrastructures.SettingManager.Save();
        }

        /// <summary>
        /// フィールドセット取得
        /// </summary>
        public void LoadFiledSet()
        {
            // The handler stays detached while widths and positions are applied. This way, layout
            // changes made here do not immediately save a half-applied layout over the stored
            // JSON.
            XDG.SizeChanged -= XDG_SizeChanged;
            try
            {
                // Deserializes the stored JSON back into fieldSet entries. Invalid JSON throws,
                // which is caught below and logged, and the grid then keeps its current layout.
                var fieldSets = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Infrastructures.SettingConfig.fieldSet>>(Infrastructures.SettingManager.Config.ProjectSlipSupport.FiledSetElectronic);
                // Fields are matched to saved entries by Name. A field with no saved entry keeps
                // its current position and width, and a saved entry whose name is no longer in the
                // grid is ignored.
                var fields = XDG.FieldLayouts[0].Fields;
                for (int i = 0; i < fields.Count; i++)
                {
                    Infragistics.Windows.DataPresenter.Field field = new Infragistics.Windows.DataPresenter.Field();
                    // The Field created on the line above is replaced here, so the loop always
                    // works on the grid's own field at index i.
                    field = fields[i];
                    // FirstOrDefault means that if the JSON holds two entries with the same Name,
                    // only the first one is applied.
                    var fieldSet = fieldSets.Where(w => w.Name == fields[i].Name).FirstOrDefault();
                    //現在のフィールドにフィールドセットが存在していれば
                    if (fieldSet != null)
                    {
                        // FieldPosition takes column and row first, then columnSpan and rowSpan.
                        // This differs from the order of the JSON properties, so the arguments are
                        // mapped by name rather than by position in the JSON.
                        field.ActualPosition = new Infragistics.Windows.DataPresenter.FieldPosition(fieldSet.Column, fieldSet.Row, fieldSet.ColumnSpan, fieldSet.RowSpan);
                        // widthCheck and donburiCheck only receive the TryParse results; the width
                        // itself is parsed again inside each branch.
                        int widthCheck;
                        double donburiCheck;
                        //フィールド幅を整数(小数は切り捨て)にして設定する。
                        if (Int32.TryParse(fieldSet.Width, out widthCheck))
                        {
                            field.Width = new Infragistics.Windows.DataPresenter.FieldLength(Int32.Parse(fieldSet.Width));
                        }
                        else if (Double.TryParse(fieldSet.Width, out donburiCheck))
                        {
                            field.Width = new Infragistics.Windows.DataPresenter.FieldLength(Math.Floor(double.Parse(fieldSet.Width)));
                        }
                    }
                    // Writes the same field object back into its slot in the first layout's Fields
                    // collection.
                    XDG.FieldLayouts[0].Fields[i] = field;
                }
                // The handler is attached again only after every field has been processed.
                XDG.SizeChanged += XDG_SizeChanged;
            }
            catch (Exception ex)
            {
                // Errors are logged as stack trace followed by message and are not rethrown, so
                // loading the control continues with CreateProjectFieldSet and the handler
                // registration.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 初期表示に戻すボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            // Resets the grid in three steps: it stores a default JSON layout in the settings,
            // rewrites the customization XML file, and loads that file into the grid while keeping
            // each field's current visibility.
            try
            {
                // The handler stays detached for the whole reset; the finally block below attaches
                // it again even if a step throws.
                XDG.SizeChanged -= XDG_SizeChanged;
                //デフォルトのデグリー設定を格納
                Infrastructures.SettingManager.Config.ProjectSlipSupport.FiledSetElectronic = "[{\"Name\":\"OpenDetail\",\"Width\":\"60\",\"Column\":0,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"OpenElectronic\",\"Width\":\"60\",\"Column\":1,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"案件No.\",\"Width\":\"100\",\"Column\":2,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"枝番\",\"Width\":\"50\",\"Column\":3,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"案件名\",\"Width\":\"300\",\"Column\":4,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"物件名\",\"Width\":\"300\",\"Column\":5,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"管理番号\",\"Width\":\"100\",\"Column\":6,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"得意先コード\",\"Width\":\"120\",\"Column\":7,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"得意先名\",\"Width\":\"220\",\"Column\":8,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者\",\"Width\":\"140\",\"Column\":9,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"ステータス\",\"Width\":\"100\",\"Column\":10,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"見積金額\",\"Width\":\"110\",\"Column\":11,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"受注金額\",\"Width\":\"110\",\"Column\":12,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"売上金額\",\"Width\":\"110\",\"Column\":13,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"入金金額\",\"Width\":\"110\",\"Column\":14,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"請求状況\",\"Width\":\"110\",\"Column\":15,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"日付\",\"Width\":\"100\",\"Column\":16,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}]";
                //保存する
                Infrastructures.SettingManager.Save();

                // The second argument false overwrites any existing file instead of appending to
                // it. The XML below gives the same 17 field names, cell widths and columns 0 to 16
                // as the JSON default above, so a change to the default columns has to be made in
                // both strings.
                System.IO.StreamWriter file = new System.IO.StreamWriter(Environment.CurrentDirectory + fileName, false, Encoding.UTF8);
                // Besides widths and positions, the XML gives each field a Visibility value, and
                // some fields are marked Collapsed. The loop at the end of this method replaces
                // those visibilities with the ones the grid had before the reset.
                file.Write("<?xml version =\"1.0\" encoding=\"utf-8\"?>" +
                    "<xamDataPresenter version = \"20.2.20202.38\" formatVersion=\"2.1\">" +
                    "  <fieldLayouts>" +
                    "    <fieldLayout key = \"t_project_bases\" orientation=\"Vertical\" fieldList=\"案件No.;String;unbound;project_code, 枝番;String;unbound;branch_number, 案件名;String;unbound;project_name, 物件名;String;unbound;property_name, 管理番号;String;unbound;project_manage_code, 得意先コード;String;unbound;supplier_code, 得意先名;String;unbound;supplier_name, 自社担当者;String;unbound;own_staff_name, ステータス;String;unbound;disp_status, 見積金額;String;unbound;estimate_total_amount_tax_included, 受注金額;String;unbound;sale_total_amount_tax_included, 売上金額;String;unbound;invoice_total_amount_tax_included, 入金金額;String;unbound;total_allocations_amount, 請求状況;String;unbound;invoice_print_disp, 日付;String;unbound;status_date, OpenDetail\">" +
                    "      <fields>" +
                    "        <field id = \"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"2\" name=\"案件No.\" extendedInfo=\"案件No.;String;unbound;project_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"3\" name=\"枝番\" extendedInfo=\"枝番;String;unbound;branch_number\" Visibility=\"Visible\" cellWidth=\"50\" labelWidth=\"50\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"4\" name=\"案件名\" extendedInfo=\"案件名;String;unbound;project_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"5\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"6\" name=\"管理番号\" extendedInfo=\"管理番号;String;unbound;project_manage_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"7\" name=\"得意先コード\" extendedInfo=\"得意先コード;String;unbound;supplier_code\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"8\" name=\"得意先名\" extendedInfo=\"得意先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"220\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"9\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;own_staff_name\" Visibility=\"Visible\" cellWidth=\"140\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"10\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"11\" name=\"見積金額\" extendedInfo=\"見積金額;String;unbound;estimate_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"12\" name=\"受注金額\" extendedInfo=\"受注金額;String;unbound;sale_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"13\" name=\"売上金額\" extendedInfo=\"売上金額;String;unbound;invoice_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"14\" name=\"入金金額\" extendedInfo=\"入金金額;String;unbound;total_allocations_amount\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"14\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"15\" name=\"請求状況\" extendedInfo=\"請求状況;String;unbound;invoice_print_disp\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"30\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"15\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"16\" name=\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"16\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "      </fields>" +
                    "    </fieldLayout>" +
                    "  </fieldLayouts>" +
                    "</xamDataPresenter>");

                // The writer has to be closed here so that its content is flushed to disk before
                // the same file is opened for reading below.
                file.Close();

                // `fields` refers to the grid's live Fields collection, and its visibilities are
                // read before LoadCustomizations changes them.
                var fields = XDG.FieldLayouts[0].Fields;
                // Visibilities are keyed by field name. A duplicate name makes Add throw, which
                // goes to the catch below, and in that case the customization file is not loaded.
                Dictionary<string, Visibility> keyValuePairs = new Dictionary<string, Visibility>();
                for (int i = 0; i < fields.Count; i++)
                {
                    keyValuePairs.Add(fields[i].Name, fields[i].Visibility);
                }

                System.IO.Stream stream = System.IO.File.OpenRead(Environment.CurrentDirectory + fileName);
                // Applies the XML customizations (widths, positions and visibility) to the grid
                // from the freshly written file.
                XDG.LoadCustomizations(stream);

                stream.Close();


                // Restores each field's visibility by name, so the reset changes layout and widths
                // but not which columns are shown. A field whose name was not recorded before the
                // load makes the lookup throw KeyNotFoundException, which is caught and logged.
                for (int i = 0; i < fields.Count; i++)
                {
                    XDG.FieldLayouts[0].Fields[i].Visibility = keyValuePairs[XDG.FieldLayouts[0].Fields[i].Name];
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // Runs whether or not the reset succeeded, so later size changes are saved again.
                XDG.SizeChanged += XDG_SizeChanged;
            }
        }

        /// <summary>
        /// 案件タブのデグリー関連追加
        /// </summary>
        private void CreateProjectFieldSet()
        {
            // The file is written only when it is missing, so a file already rewritten by the
            // reset button is left untouched on later loads.
            if (!System.IO.File.Exists(Environment.CurrentDirectory + fileName))
            {
                // Writes the same XML text that ClearButton_Click writes, so a first run and a
                // reset start from the same file content.
                System.IO.StreamWriter file = new System.IO.StreamWriter(Environment.CurrentDirectory + fileName, false, Encoding.UTF8);
                file.Write("<?xml version =\"1.0\" encoding=\"utf-8\"?>" +
                    "<xamDataPresenter version = \"20.2.20202.38\" formatVersion=\"2.1\">" +
                    "  <fieldLayouts>" +
                    "    <fieldLayout key = \"t_project_bases\" orientation=\"Vertical\" fieldList=\"案件No.;String;unbound;project_code, 枝番;String;unbound;branch_number, 案件名;String;unbound;project_name, 物件名;String;unbound;property_name, 管理番号;String;unbound;project_manage_code, 得意先コード;String;unbound;supplier_code, 得意先名;String;unbound;supplier_name, 自社担当者;String;unbound;own_staff_name, ステータス;String;unbound;disp_status, 見積金額;String;unbound;estimate_total_amount_tax_included, 受注金額;String;unbound;sale_total_amount_tax_included, 売上金額;String;unbound;invoice_total_amount_tax_included, 入金金額;String;unbound;total_allocations_amount, 請求状況;String;unbound;invoice_print_disp, 日付;String;unbound;status_date, OpenDetail\">" +
                    "      <fields>" +
                    "        <field id = \"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"2\" name=\"案件No.\" extendedInfo=\"案件No.;String;unbound;project_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"3\" name=\"枝番\" extendedInfo=\"枝番;String;unbound;branch_number\" Visibility=\"Visible\" cellWidth=\"50\" labelWidth=\"50\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"4\" name=\"案件名\" extendedInfo=\"案件名;String;unbound;project_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"5\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"6\" name=\"管理番号\" extendedInfo=\"管理番号;String;unbound;project_manage_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"7\" name=\"得意先コード\" extendedInfo=\"得意先コード;String;unbound;supplier_code\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"8\" name=\"得意先名\" extendedInfo=\"得意先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"220\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"9\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;own_staff_name\" Visibility=\"Visible\" cellWidth=\"140\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"10\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />" +
                    "        <field id = \"11\" name=\"見積金額\" extendedInfo=\"見積金額;String;unbound;estimate_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"12\" name=\"受注金額\" extendedInfo=\"受注金額;String;unbound;sale_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"13\" name=\"売上金額\" extendedInfo=\"売上金額;String;unbound;invoice_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"14\" name=\"入金金額\" extendedInfo=\"入金金額;String;unbound;total_allocations_amount\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"14\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"15\" name=\"請求状況\" extendedInfo=\"請求状況;String;unbound;invoice_print_disp\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"30\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"15\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "        <field id = \"16\" name=\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"16\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />" +
                    "      </fields>" +
                    "    </fieldLayout>" +
                    "  </fieldLayouts>" +
                    "</xamDataPresenter>");
                // Closing flushes the text to disk. This method never loads the file into the
                // grid; only ClearButton_Click does.
                file.Close();
            }
        }

        /// <summary>
        /// Collapsing the Search expander also collapses Detail. Together with DetailExpanded, this
        /// keeps Detail open only while Search is open.
        /// </summary>
        private void SearchCollapsed(object sender, RoutedEventArgs e)
        {
            // The check avoids setting IsExpanded when Detail is already collapsed.
            if (Detail.IsExpanded)
            {
                Detail.IsExpanded = false;
            }
        }

        /// <summary>
        /// Opening Detail also opens Search, the other half of the rule that Detail is never
        /// expanded while Search is collapsed.
        /// </summary>
        private void DetailExpanded(object sender, RoutedEventArgs e)
        {
            if (!Search.IsExpanded)
            {
                Search.IsExpanded = true;
            }
        }

        private void HelpImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only opens the help popup; nothing in this class closes it.
            HelpPopup.IsOpen = true;
        }

        private void NotBillingImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the popup for the billing-status image in the same way as the help image;
            // nothing in this class closes it either.
            NotBillingPopup.IsOpen = true;
        }
    }
}
