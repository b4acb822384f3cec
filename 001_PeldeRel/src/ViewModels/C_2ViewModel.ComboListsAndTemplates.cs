/*
 * Fills the combo-box sources for the slip detail screen, picks the header tax, and runs the
 * template save and template select flows. GetMakeDetailTaxList must run before initialTax,
 * because initialTax and taxListReduced both read TaxList. Saving a template works in two steps:
 * OpenTemplateSave reads the selected tab's slip header and details by reflection and opens a
 * dialog, then SaveTemplate posts the result and handles the reply on a worker thread, sending UI
 * work through CurrentDispatcher. Selecting a template works the same way: OpenTemplateSelect
 * confirms with the user, then ReflectItemSauce rebuilds the detail rows while the grid's event
 * handlers are detached.
 */
using GrapeCity.Windows.SpreadGrid;
using Infragistics.Documents.Excel;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Tools;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using static PeldeRel.Enums.BankAccountRelatedEnum;
using static PeldeRel.Enums.EnumDisplayName;
using static PeldeRel.Enums.ProjectSlipEnum;
using static PeldeRel.Enums.SlipEnum;
using DialogResult = System.Windows.Forms.DialogResult;
using static PeldeRel.Helpers.CommonUtility;
using static PeldeRel.Helpers.EnumHelper;
using static PeldeRel.Helpers.ShowMessage;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region Combo Controllers
        /// <summary>
        /// Change notification fires only when a different list reference is assigned, so changing
        /// the contents of the current list raises nothing. The same holds for every list property
        /// in this region.
        /// </summary>
        public List<KeyValuePair<int, string>> ItemCategoryList
        {
            get => _itemCategoryList;
            set
            {
                if (_itemCategoryList != value)
                {
                    _itemCategoryList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The list must hold at least four entries, because GetEnumComboBoxSource overwrites
        /// indexes 1 to 3 with tab names taken from the system settings.
        /// </summary>
        public List<KeyValuePair<int, string>> tabList
        {
            get => _tabList;
            set
            {
                if (_tabList != value)
                {
                    _tabList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Stays unset until GetMakeDetailTaxList assigns it. initialTax and the taxListReduced
        /// query read it, so they depend on that call having finished first.
        /// </summary>
        public List<m_taxs> TaxList
        {
            get => _taxList;
            set
            {
                if (_taxList != value)
                {
                    _taxList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// DocumentParameterで使用
        /// </summary>
        public List<KeyValuePair<int, string>> BankAccountList
        {
            get => _bankAccountList;
            set
            {
                if (_bankAccountList != value)
                {
                    _bankAccountList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Assigned from inside a thread-pool task in GetEnumComboBoxSource, so the change
        /// notification for this property is raised off the UI thread.
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get => _prefectureList;
            set
            {
                if (_prefectureList != value)
                {
                    _prefectureList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Builds the item-category list with a leading entry of key -1 and empty text, then builds
        /// the tab list. Only when no tab name is saved does it also load the bank account types
        /// and prefectures.
        /// </summary>
        private void GetEnumComboBoxSource(int? m_department_id)
        {
            // Used only for the prefecture lookup below.
            CommonUtility util = new CommonUtility();
            //明細
            ItemCategoryList = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(-1,""),
                new KeyValuePair<int, string>((int)ItemCategory.Detail,GetName<ItemCategory>(ItemCategory.Detail)),
                new KeyValuePair<int, string>((int)ItemCategory.Discount,GetName<ItemCategory>(ItemCategory.Discount)),
                new KeyValuePair<int, string>((int)ItemCategory.SubtotalAfterDiscount,GetName<ItemCategory>(ItemCategory.SubtotalAfterDiscount)),
                new KeyValuePair<int, string>((int)ItemCategory.SubtotalNew,GetName<ItemCategory>(ItemCategory.SubtotalNew)),
                new KeyValuePair<int, string>((int)ItemCategory.HierarchySubTotal,GetName<ItemCategory>(ItemCategory.HierarchySubTotal)),
                new KeyValuePair<int, string>((int)ItemCategory.HierarchyAllTotal,GetName<ItemCategory>(ItemCategory.HierarchyAllTotal)),
                new KeyValuePair<int, string>((int)ItemCategory.Heading,GetName<ItemCategory>(ItemCategory.Heading)),
                new KeyValuePair<int, string>((int)ItemCategory.Subtotal,GetName<ItemCategory>(ItemCategory.Subtotal)),
                new KeyValuePair<int, string>((int)ItemCategory.HeadingSubtotal,GetName<ItemCategory>(ItemCategory.HeadingSubtotal)),
                new KeyValuePair<int, string>((int)ItemCategory.HeadingRank1,GetName<ItemCategory>(ItemCategory.HeadingRank1)),
                new KeyValuePair<int, string>((int)ItemCategory.HeadingRank2,GetName<ItemCategory>(ItemCategory.HeadingRank2)),
                new KeyValuePair<int, string>((int)ItemCategory.HeadingRank3,GetName<ItemCategory>(ItemCategory.HeadingRank3)),
                new KeyValuePair<int, string>((int)ItemCategory.HierarchyTotal,GetName<ItemCategory>(ItemCategory.HierarchyTotal)),
                new KeyValuePair<int, string>((int)ItemCategory.HeadingPageBreak,GetName<ItemCategory>(ItemCategory.HeadingPageBreak)),
                new KeyValuePair<int, string>((int)ItemCategory.PageBreak,GetName<ItemCategory>(ItemCategory.PageBreak)),
                new KeyValuePair<int, string>((int)ItemCategory.Annotation,GetName<ItemCategory>(ItemCategory.Annotation))
            };
            //タブ
            tabList = ToCollectionByKeyPair<CostTab>(true);
            //show お客様提出用 from system setting
            tabList[1] = new KeyValuePair<int, string>((int)CostTab.Tab1, SystemSetting.cost_tab_name1.Length <= 3 ? SystemSetting.cost_tab_name1 : SystemSetting.cost_tab_name1.Substring(0, 3));
            // Each tab name is cut to its first three characters. For example, a five-character
            // setting keeps its first three, and a two-character setting is kept whole.
            tabList[2] = new KeyValuePair<int, string>((int)CostTab.Tab2, SystemSetting.cost_tab_name2.Length <= 3 ? SystemSetting.cost_tab_name2 : SystemSetting.cost_tab_name2.Substring(0, 3));
            tabList[3] = new KeyValuePair<int, string>((int)CostTab.Tab3, SystemSetting.cost_tab_name3.Length <= 3 ? SystemSetting.cost_tab_name3 : SystemSetting.cost_tab_name3.Substring(0, 3));

            // The comparison is with string.Empty, so a null _SavedTabName also skips loading, and
            // the bank account and prefecture lists keep their current values.
            if (_SavedTabName == string.Empty)
            {
                //口座種別
                BankAccountList = new List<KeyValuePair<int, string>>();
                // Both entries are inserted at index 0. When the department flag is 1, the result
                // is therefore OwnCompany first and Department second; otherwise only OwnCompany
                // is present.
                if (SystemSetting.department_flag == 1)
                {
                    BankAccountList.Insert(0, new KeyValuePair<int, string>((int)BankAccountType.Department, GetName(BankAccountType.Department)));
                }
                BankAccountList.Insert(0, new KeyValuePair<int, string>((int)BankAccountType.OwnCompany, GetName(BankAccountType.OwnCompany)));
                // The awaited result is assigned inside the task, so PrefecturesList changes on a
                // pool thread and not on the caller's thread.
                Task c1 = Task.Run(async () => PrefecturesList = await util.GetMPrefectureListAsync(true));

                // Blocks the calling thread for up to 20000 ms. If that time runs out, WaitAll
                // returns false without throwing, and PrefecturesList may be set later. A fault in
                // the task surfaces here as an AggregateException.
                Task.WaitAll(new Task[] { c1 }, 20000);
            }
        }

        /// <summary>
        /// 明細の税リストを絞る
        /// </summary>
        private void GetMakeDetailTaxList()
        {
            // The dates depend on the project status. Quotation uses quote_date and delivery_date,
            // Order uses order_date and delivery_date, and Sales uses order_date and sales_date.
            // Any other status leaves both dates null.
            DateTime? slipDate = null;
            DateTime? deliveryDate = null;
            switch (_projectDetail.status)
            {
                case (byte)ProjectStatusEnum.Status.Quotation:
                    slipDate = _projectDetail.quote_date;
                    deliveryDate = _projectDetail.delivery_date;
                    break;
                case (byte)ProjectStatusEnum.Status.Order:
                    slipDate = _projectDetail.order_date;
                    deliveryDate = _projectDetail.delivery_date;
                    break;
                case (byte)ProjectStatusEnum.Status.Sales:
                    slipDate = _projectDetail.order_date;
                    deliveryDate = _projectDetail.sales_date;
                    break;
            }

            // Blocks for up to 20000 ms in the same way as the prefecture load.
            Task c1 = Task.Run(async () => TaxList = await SlipTool.MakeDetailTaxList(slipDate, deliveryDate, false));
            // If the wait times out, the next line still reads TaxList, which may hold an earlier
            // value. taxListReduced collects the ids of taxes whose display_name contains 軽減.
            Task.WaitAll(new Task[] { c1 }, 20000);
            //明細毎につける軽減税リスト用
            taxListReduced = TaxList.Where(x => x.display_name.Contains("軽減")).Select(x => x.id).ToList();
        }

        /// <summary>
        /// Chooses the header tax from the delivery date. When that date is null, it falls back to
        /// the date of the current status; a status not listed leaves the date null.
        /// </summary>
        private void initialTax()
        {
            //操作日抜き出し
            DateTime? deliveryDat = _projectDetail.delivery_date;
            //何もなければそれぞれ以降の操作日
            if (deliveryDat == null)
            {
                switch (_projectDetail.status)
                {
                    case (byte)ProjectStatusEnum.Status.Quotation:
                        deliveryDat = _projectDetail.quote_date;
                        break;
                    case (byte)ProjectStatusEnum.Status.Discard:
                        deliveryDat = _projectDetail.quotation_discard_date;
                        break;
                    case (byte)ProjectStatusEnum.Status.Failure:
                        deliveryDat = _projectDetail.failure_date;
                        break;
                    case (byte)ProjectStatusEnum.Status.Order:
                        deliveryDat = _projectDetail.order_date;
                        break;
                    case (byte)ProjectStatusEnum.Status.Sales:
                        deliveryDat = _projectDetail.sales_date;
                        break;
                }
            }
            // Both ends of the validity range are inclusive. When deliveryDat is null, the lifted
            // comparisons are false, so no tax matches.
            IEnumerable<m_taxs> selectedTaxModels = TaxList.Where(x => (x.operation_date_start <= deliveryDat) && (x.operation_date_end >= deliveryDat));

            // A tax is picked by date only when exactly one range matches. With zero or two
            // matches, the first tax with default_flag 1 is used. If there is no such tax either,
            // the header tax is left unchanged.
            var selectFirstModel = selectedTaxModels.Count() == 1 ? selectedTaxModels.FirstOrDefault() : TaxList.Where(x => x.default_flag == 1).FirstOrDefault();
            if (selectFirstModel != null)
            {
                Header.m_tax_id = selectFirstModel.id;
                Header.tax_rate = Convert.ToDecimal(selectFirstModel.tax_rate);
            }
        }
        #endregion

        #region Template Command

        /// <summary>
        /// Created once, on first access. Execution is ignored while IsBusy is set, and
        /// IsCanControlExecuteCheck decides whether the command can run.
        /// </summary>
        public ViewModelCommand TemplateSaveCommand
        {
            get
            {
                if (_templateSaveCommand is null)
                {
                    _templateSaveCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        OpenTemplateSave();
                    }, IsCanControlExecuteCheck);
                }
                return _templateSaveCommand;
            }
        }

        /// <summary>
        /// Builds the property names from the SlipEnum.Type name of the selected tab, for example
        /// "t_project_slip_" + name + "_header". ProjectDetail must have a matching _header and
        /// _details property for each such name, or GetProperty returns null and the call throws.
        /// </summary>
        private void OpenTemplateSave()
        {
            SlipDetailForCondition searchCondition = new SlipDetailForCondition
            {
                SlipType = SelectedTabEnum,
            };
            string slipTypeName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);

            searchCondition.TemplateName = ((t_project_slip_headers)(ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_header").GetValue(ProjectDetail))).template_name;
            searchCondition.SlipHeaderModel = (t_project_slip_headers)(ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_header").GetValue(ProjectDetail));
            searchCondition.SlipDetailModelList = (List<t_project_slip_details>)(ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_details").GetValue(ProjectDetail));
            
            // IsBusy is set before the dialog opens. On Registered the method returns without
            // clearing it, because SaveTemplate's continuation clears it. Every other return code
            // clears it below.
            IsBusy = true;
            using (var process = new Z_7_3ViewModel(searchCondition))
            {
                Messenger.Raise(new TransitionMessage(process, "TemplateSaveCommand"));
                // ReturnModel is read right after Raise returns, so the dialog's result must be
                // set by then.
                switch (process.ReturnModel.ReturnCode)
                {
                    case (int)ReturnCode.Registered:
                        SaveTemplate((SlipDetailForCondition)process.ReturnModel.DataClass);
                        return;
                }
                IsBusy = false;
            }

        }

        /// <summary>
        /// Returns at once. The POST runs on the thread pool, and the reply is handled in a
        /// continuation that also runs off the UI thread.
        /// </summary>
        private void SaveTemplate(SlipDetailForCondition model)
        {
            //送信結果
            ApiResultModel result = new ApiResultModel();

            //テンプレート登録処理用サービス
            SlipTemplateService service = new SlipTemplateService();

            //HTTP応答
            List<string> errMsgList = new List<string>();
            //HTTPリクエスト
            Task c7 = Task.Run(async () => result = await service.PostTemplateAsync(model));

            // The continuation runs whether the request succeeded or faulted, so IsCompleted is
            // true in both cases and the fault branch is reached through IsFaulted.
            Task.WhenAll(new Task[] { c7 }).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    // On a fault, result is still the empty model created above, so only the
                    // generic system error E0070 is shown.
                    if (resultTask.IsFaulted)
                    {
                        //システムエラー
                        CurrentDispatcher.Invoke(() => ShowErrorMessages(MessageError.E0070));
                    }
                    else
                    {
                        // The order of the checks matters. 404 is tested before the general 400
                        // range, so it gets E0067. Other 4xx codes show the server message, or the
                        // E0070 text when that message is empty. Codes outside 200–599, such as
                        // 302 or 0, fall to the final E0070 branch.
                        if (result.StatusCode >= 500)
                        {
                            //500番台処理
                            Logger.Error(MethodBase.GetCurrentMethod().Name
                            + " " + nameof(result.StatusCode) + ":" + result.StatusCode);
                            errMsgList = new List<string>();
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() => ShowMessages(errMsgList
                            , MessageBoxButtons.OK
                            , MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1));
                        }
                        else if (result.StatusCode == 404)
                        {
                            //404処理
                            Logger.Error(MethodBase.GetCurrentMethod().Name
                            + " " + nameof(result.StatusCode) + ":" + result.StatusCode);
                            CurrentDispatcher.Invoke(() => ShowErrorMessages(MessageError.E0067));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            //400番台処理
                            Logger.Error(MethodBase.GetCurrentMethod().Name
                            + " " + nameof(result.StatusCode) + ":" + result.StatusCode);
                            errMsgList = new List<string>();
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                                errMsgList.Add(result.ErrorMessage);
                            else
                                errMsgList.Add(GetErrorMessage(MessageError.E0070, null));
                            CurrentDispatcher.Invoke(() => ShowMessages(errMsgList
                            , MessageBoxButtons.OK
                            , MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1));
                        }
                        else if (result.StatusCode >= 200 && result.StatusCode < 300)
                        {
                            //成功
                            CurrentDispatcher.Invoke(() => ShowInfoMessages(MessageInformation.I0015, new string[] { "登録処理" }));

                            // The template name from the response body replaces the one held in
                            // model before it is written to the header.
                            SlipTemplateHeadersModel savedTemplateModel = JsonConvert.DeserializeObject<SlipTemplateHeadersModel>(result.ResponseBody);
                            model.TemplateName = savedTemplateModel.template_name;

                            // SelectedTabEnum is read when this runs, not when the save started,
                            // so the name goes to whichever tab is selected at that moment.
                            CurrentDispatcher.Invoke(() => {
                                string slipTypeName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
                                ((t_project_slip_headers)(ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_header").GetValue(ProjectDetail))).template_name = model.TemplateName;
                            });
                        }
                        else
                        {
                            //200番台以外で処理が一致しない場合
                            CurrentDispatcher.Invoke(() => ShowErrorMessages(MessageError.E0070));
                        }
                    }
                    // Reached after every branch, including a fault, and set from the
                    // continuation's thread. It releases the IsBusy flag that OpenTemplateSave
                    // left set.
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// Unlike TemplateSaveCommand, this command has no can-execute predicate; only the IsBusy
        /// check guards it.
        /// </summary>
        public ViewModelCommand TemplateSelectCommand
        {
            get
            {
                if (_templateSelectCommand is null)
                {
                    _templateSelectCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        OpenTemplateSelect();
                    });
                }
                return _templateSelectCommand;
            }
        }

        /// <summary>
        /// Cancel does nothing. OK asks for confirmation and then applies the template. NewWindow
        /// opens the template save flow instead.
        /// </summary>
        protected virtual void OpenTemplateSelect()
        {
            string slipTypeName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
            SlipDetailForCondition searchCondition = new SlipDetailForCondition
            {
                SlipType = SelectedTabEnum
            };

            using (var process = new Z_7_4ViewModel(searchCondition))
            {
                Messenger.Raise(new TransitionMessage(process, "TemplateSelectCommand"));
                switch (process.ReturnModel.ReturnCode)
                {
                    case (int)ReturnCode.Cancel:
                        break;
                    case (int)ReturnCode.OK:
                        SlipTemplateHeadersModel orgModel = (SlipTemplateHeadersModel)process.ReturnModel.DataClass;

                        // The row count shown in the question is 0 when the template has no detail
                        // list. Any answer other than Yes stops here, and the second button is the
                        // default.
                        int line = orgModel.t_project_slip_template_details == null ? 0 : orgModel.t_project_slip_template_details.Count();
                        if (ShowQuestionMessages(MessageQuestion.Q0023, new string[] { line.ToString() }, MessageBoxDefaultButton.Button2) != DialogResult.Yes) break;

                        // Totals are recalculated only after the rows are replaced, and then the
                        // header is marked as changed.
                        ReflectItemSauce(orgModel);
                        CalcTotalAmount();
                        SetIsChanged(Header, true);
                        break;
                    case (int)ReturnCode.NewWindow:
                        OpenTemplateSave();
                        break;

                }
            }
        }

        /// <summary>
        /// 明細にテンプレート取得.
        /// </summary>
        private void ReflectItemSauce(SlipTemplateHeadersModel orgModel)
        {
            #region スプレッドclear

            // The grid handlers are detached so that clearing the rows and assigning a new source
            // does not trigger edit or value-change logic for each row. They are attached again
            // near the end of the method.
            CenterSlipGrid.EditElementShowing -= EditElementShowing;
            CenterSlipGrid.CellEditEnding -= CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp -= MouseRightButtonUp;
            CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged -= CellValueChanged;
            CenterSlipGrid.CellEnter -= CellEntered;
            // Only non-cost tabs clear the grid rows. Cost tabs replace their details through the
            // ProjectDetail properties below.
            if (CenterSlipGrid.RowCount > 0)
            {
                if (!IsCostSelectedTab())
                {
                    //スプレッドclear
                    CenterSlipGrid.Rows.Clear();
                }
            }
            #endregion
            // Writes the template name into the selected tab's header and marks that header as
            // changed.
            string slipTypeName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
            //ヘッダー
            ((t_project_slip_headers)(ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_header").GetValue(ProjectDetail))).template_name = orgModel.template_name;
            SetIsChanged(((t_project_slip_headers)(ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_header").GetValue(ProjectDetail))), true);



            //明細を上書きする
            List<t_project_slip_details> slipDetailList = new List<t_project_slip_details>();
            // A null detail list becomes an empty sequence, so the template then gives zero rows
            // instead of throwing.
            IEnumerable<SlipTemplateDetailsModel> templateDetails = orgModel.t_project_slip_template_details ?? Enumerable.Empty<SlipTemplateDetailsModel>();
            // row_number is 1-based: a template with three details gives rows 1, 2 and 3.
            // heading_flag is true only when the template value is 1.
            foreach (var (templateDetail, index) in templateDetails.Select((value, index) => (value, index)))
            {
                t_project_slip_details slipDetail = new t_project_slip_details
                {
                    row_number = index + 1,
                    heading_flag = templateDetail.heading_flag == 1,
                    name_type = templateDetail.name_type,
                    event_place = templateDetail.event_place,
                    place = templateDetail.place,
                    product_cd = templateDetail.product_cd,
                    maker_cd = templateDetail.maker_cd,
                    maker_name = templateDetail.maker_name,
                    m_product_id = templateDetail.m_product_id,
                    product_name = templateDetail.product_name,
                    standard = templateDetail.standard,
                    m_variety_id = templateDetail.m_varietie_id,
                    m_variety_name = templateDetail.variety_name,
                    quantity = templateDetail.quantity,
                    unit_name = templateDetail.unit_name,
                    price = templateDetail.price,
                    amount = templateDetail.amount,
                    remark = templateDetail.remark,
                    retail_price_unit_price = templateDetail.retail_price_unit_price,
                    tax_classification = (short?)templateDetail.tax_classification,
                    rate = templateDetail.rate,
                    m_tax_id = templateDetail.m_tax_id,
                    tax_rate = templateDetail.tax_rate,
                    tax_amount = templateDetail.tax_amount,
                    display_flag = templateDetail.display_flag
                };
                slipDetailList.Add(slipDetail);
            }

            // On a cost tab, the same list is set both on the _details property and on the
            // _details property whose suffix is the number of GrossProfitCalcKubun. For example, a
            // value of 2 gives "t_project_slip_<name>_details2".
            if (IsCostSelectedTab()) //明細
            {
                //原価に則って、表示行を決める
                slipDetailList = SetInitialLines(slipDetailList, true);

                ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_details").SetValue(ProjectDetail, slipDetailList);
                int tabNumber = (int)GrossProfitCalcKubun;
                string tabNumberStr = tabNumber.ToString();
                ProjectDetail.GetType().GetProperty("t_project_slip_" + slipTypeName + "_details" + tabNumberStr).SetValue(ProjectDetail, slipDetailList);
                RaisePropertyChanged("ProjectDetail");
            }
            else
            {
                //スプレッドに代入
                CenterSlipGrid.ItemsSource = slipDetailList;
                //設定されていない行数があれば補完
                if (slipDetailList.Count() < SlipLine)
                {
                    // The bound is inclusive, so this adds _slipLine − Count + 1 rows. For
                    // example, with 3 details and _slipLine 10, i runs from 3 to 10 and adds 8
                    // rows.
                    for (int i = slipDetailList.Count(); i <= _slipLine; i++)
                        GridInsertRowWithTemplate(false);
                }
                // Commits the rows added above, so they are part of the grid before scrolling.
                CenterSlipGrid.Rows.CommitNew();
            }

            // Both branches end here, so Details holds the list that was built from the template.
            Details = slipDetailList;

            #region スプレッド
            // Scrolls back to the first row before the handlers are attached again.
            CenterSlipGrid.ShowRow(0, VerticalPosition.Top);
            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp += MouseRightButtonUp;
            // KeyUp is detached above in every case but attached again only when memory is not
            // low.
            if (!IsLowMemory)
                CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;
            #endregion

            // Called last, after the handlers are attached again and the new details are in place.
            WindowLoad();
        }
        #endregion
    }
}
