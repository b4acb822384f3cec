/*
 * Backs a dialog that sends one chosen file to an electric storage API, together with a document
 * type, a save method, an amount, two dates and an optional linked project or purchase record. The
 * browse command reads the file into base64 on Condition. The two search commands fill the
 * document, supplier and staff fields from a search window, and the erase commands clear those
 * groups again. Edits to watched Condition fields and combo selections re-run
 * IsCanExecuteOpenConfirmCheck, which copies the combo texts into Condition and enables Save only
 * when all required values are present. Save posts a copy of Condition on a worker thread, waits
 * up to 20 seconds, shows the outcome through the dispatcher captured in the constructor, then
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Converters;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.EventListeners;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 電子保存画面
    /// </summary>
    public class M_5ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Default record used by the parameterless constructor; the other constructor replaces it
        /// before Initialize fills its defaults and attaches the change listener.
        /// </summary>
        t_electric_storages _condition = new t_electric_storages();
        /// <summary>
        /// 保存用
        /// </summary>
        public t_electric_storages Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                // Reference comparison: assigning the instance already held does nothing, while a
                // different instance raises the change notification and re-queries whether Save
                // can run.
                if (this._condition == value)
                {
                    return;
                }
                this._condition = value;
                this.RaisePropertyChanged();
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// データコントローラ保存によるのフィールド入力プロパティの変更を管理します
        /// </summary>
        private void SetListener()
        {
            // Watches the same seven Condition fields that IsCanExecuteOpenConfirmCheck tests, so
            // a change to any of them re-queries Save; other fields such as summary or s3_path are
            // not watched. The listener is bound to the Condition instance held when this runs,
            // not to later instances assigned through the setter.
            var pcel = new PropertyChangedEventListener(Condition);
            pcel.RegisterHandler(() => Condition.fileName, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
            pcel.RegisterHandler(() => Condition.property_name, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
            pcel.RegisterHandler(() => Condition.document_type_name, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
            pcel.RegisterHandler(() => Condition.supplier_id, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
            pcel.RegisterHandler(() => Condition.amount_price, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
            pcel.RegisterHandler(() => Condition.document_date, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
            pcel.RegisterHandler(() => Condition.receipt_date, (s, e) =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// ステータスソースをセットする
        /// </summary>
        private void SetStatusDataSource()
        {
            //帳票種別コレクションの設定
            var documentType = new Dictionary<int, string>();
            // Keys are the values behind the document type combo; key 0 maps to an empty text, so
            // choosing it leaves document_type_name empty and keeps Save disabled.
            documentType.Add(0, "");
            documentType.Add(1, "見積書");
            documentType.Add(2, "受注請書");
            documentType.Add(3, "前受金請求書");
            documentType.Add(4, "納品書");
            // Keys 5 and 10 are added only when IsGoolipVisible is set, so the key sequence can
            // have gaps and must not be treated as contiguous.
            if (ViewModelBase.IsGoolipVisible)
                documentType.Add(5, "工事完了書");
            documentType.Add(6, "請求書");
            documentType.Add(7, "発注書(案件)");
            documentType.Add(8, "送付状(案件)");
            documentType.Add(9, "発注書");
            if (ViewModelBase.IsGoolipVisible)
                documentType.Add(10, "作業指示書");
            documentType.Add(11, "仕入書");
            documentType.Add(12, "送付状(購買)");
            documentType.Add(13, "合計請求書");
            documentType.Add(14, "合計請求書（詳細）");
            documentType.Add(15, "支払通知書");
            documentType.Add(16, "支払通知書（詳細）");
            documentType.Add(17, "領収書");
            documentType.Add(18, "検収書");
            documentType.Add(19, "契約書");
            documentType.Add(20, "注文書");
            documentType.Add(21, "その他");
            DocumentTypeSource = documentType;

            // Save method choices have no key 1, and the blank entry at key 0 keeps property_name
            // empty, which also keeps Save disabled.
            var saveMethod = new Dictionary<int, string>()
            {
                { 0, ""},
                { 2, "電子取引"},
                { 3, "スキャナ保存"},
            };
            SaveMethodSource = saveMethod;
            this.RaisePropertyChanged(nameof(this.SaveMethodSource));
        }

        #region コンボボックス情報設定
        /// <summary>
        /// Typed as object, but the selection code casts each selected item to KeyValuePair&lt;int,
        /// string&gt;, so this source must stay a dictionary of int to string or the cast will
        /// throw.
        /// </summary>
        object _DocumentTypeSource;

        public object DocumentTypeSource
        {
            get { return this._DocumentTypeSource; }
            set
            {
                if (this._DocumentTypeSource == value)
                    return;
                this._DocumentTypeSource = value;
                this.RaisePropertyChanged(nameof(this.DocumentTypeSource));
            }
        }

        object _SelectedDocumentType;

        public object SelectedDocumentType
        {
            get { return this._SelectedDocumentType; }
            set
            {
                if (this._SelectedDocumentType == value)
                    return;
                this._SelectedDocumentType = value;
                this.RaisePropertyChanged(nameof(this.SelectedDocumentType));
                // The returned bool is discarded; the call is made for its side effect of writing
                // the selected text into Condition.document_type_name so Condition stays in step
                // with the combo.
                this.IsCanExecuteOpenConfirmCheck();
            }
        }

        object _SaveMethodSource;

        public object SaveMethodSource
        {
            get { return this._SaveMethodSource; }
            set
            {
                if (this._SaveMethodSource == value)
                    return;
                this._SaveMethodSource = value;
                this.RaisePropertyChanged(nameof(this.SaveMethodSource));
            }
        }

        object _SelectedSaveMethod;

        public object SelectedSaveMethod
        {
            get { return this._SelectedSaveMethod; }
            set
            {
                if (this._SelectedSaveMethod == value)
                    return;
                this._SelectedSaveMethod = value;
                this.RaisePropertyChanged(nameof(this.SelectedSaveMethod));
                // Same pattern as SelectedDocumentType, here copying the chosen save method text
                // into Condition.property_name.
                this.IsCanExecuteOpenConfirmCheck();
            }
        }
        #endregion

        #region SaveCommand
        private Livet.Commands.ViewModelCommand _saveCommand;

        public Livet.Commands.ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Built on first access; OpenConfirmWindow is the action and
                    // IsCanExecuteOpenConfirmCheck the can-execute predicate, which Livet
                    // re-queries each time RaiseCanExecuteChanged is called.
                    _saveCommand = new Livet.Commands.ViewModelCommand(this.OpenConfirmWindow, this.IsCanExecuteOpenConfirmCheck);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// 入力済項目精査
        /// </summary>
        /// <returns></returns>
        protected bool IsCanExecuteOpenConfirmCheck()
        {
            // Not a pure check: both combo texts are first written into Condition, overwriting
            // earlier values, and only then are the seven required fields tested.
            bool result = false;
            //SelectedSaveMethodのValueをCondition.property_nameにセットする
            Condition.property_name = (this.SelectedSaveMethod != null) ? ((KeyValuePair<int, string>)SelectedSaveMethod).Value : string.Empty;
            //SelectedDocumentTypeのValueをCondition.document_type_nameにセットする
            Condition.document_type_name = (this.SelectedDocumentType != null) ? ((KeyValuePair<int, string>)SelectedDocumentType).Value : string.Empty;
            // Nullable values are tested through ToString, which gives an empty string when they
            // hold no value; a null supplier_id fails, while amount_price 0 from Initialize gives
            // "0" and passes. Here supplier_id is filled only by a search or by the record passed
            // to the constructor, so Save stays disabled until a file and a linked record are both
            // present.
            if (!string.IsNullOrEmpty(Condition.fileName) &&
                !string.IsNullOrEmpty(Condition.property_name) &&
                !string.IsNullOrEmpty(Condition.document_type_name) &&
                !string.IsNullOrEmpty(Condition.amount_price.ToString()) &&
                !string.IsNullOrEmpty(Condition.supplier_id.ToString()) &&
                !string.IsNullOrEmpty(Condition.document_date.ToString()) &&
                !string.IsNullOrEmpty(Condition.receipt_date.ToString()))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 確認画面の表示処理
        /// </summary>
        public async void OpenConfirmWindow()
        {
            //SelectedSaveMethodのValueをCondition.property_nameにセットする
            Condition.property_name = (this.SelectedSaveMethod != null) ? ((KeyValuePair<int, string>)SelectedSaveMethod).Value : string.Empty;
            //SelectedDocumentTypeのValueをCondition.document_type_nameにセットする
            Condition.document_type_name = (this.SelectedDocumentType != null) ? ((KeyValuePair<int, string>)SelectedDocumentType).Value : string.Empty;
            // Every path below ends in the finally block, so the dialog closes after success, an
            // API error, a timeout or an exception alike.
            try
            {
                //電子保存API呼出
                var task = Task.Run(async () =>
                 {
                     // Runs the post off the UI thread; the API method shows its own error boxes
                     // through CurrentDispatcher before returning false.
                     return await CallNewEntryElectricStorageApiAsync();
                 });
                // The UI thread is not blocked while waiting, so the API call can show its own message boxes.
                if (await Task.WhenAny(task, Task.Delay(20000)) != task)
                {
                    // Reached when the 20000 ms delay finishes first, i.e. after 20 seconds; the
                    // post is not cancelled and can still complete and show its own messages after
                    // this timeout message and the dialog closing.
                    var timeoutMsgList = new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, "電子保存") };
                    ShowMessage.ShowMessages(timeoutMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                // False means CallNewEntryElectricStorageApiAsync has already shown a 4xx or 5xx
                // message, so nothing more is shown here.
                if (!await task)
                {
                    return;
                }
                
                //応答結果を確認後出力
                var errMsgList = new List<string> { ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E9999, "電子取引/スキャナ保存が完了しました。") };
                CurrentDispatcher.Invoke(() =>
                {
                    //メッセージボックス表示
                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                });
                
            }
            catch (Exception ex)
            {
                // The declaring type name, the exception message and the stack trace are logged.
                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.Message + ex.StackTrace);
                // The exception text is shown as a second line after the generic storage error.
                var exMsgList = new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, "電子保存"), ex.Message };
                ShowMessage.ShowMessages(exMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // The same ReturnType.Close value is passed on every path, so the dialog result
                // itself does not distinguish success from failure.
                this.DialogClose(SystemSettingEnum.ReturnType.Close);
            }
        }
        #endregion

        #region DialogCommand
        /// <summary>
        /// ダイアログを開く内容をここに記述します
        /// </summary>
        private Livet.Commands.ViewModelCommand _dialogCommand;

        /// <summary>
        /// [参照]ボタンを押下しFileExploreを表示する
        /// </summary>
        public Livet.Commands.ViewModelCommand DialogCommand
        {
            get
            {
                // Created lazily and given no can-execute predicate, so Livet treats the browse
                // command as always executable.
                return this._dialogCommand ?? (this._dialogCommand = new Livet.Commands.ViewModelCommand(() =>
                {
                    var ofdl = new System.Windows.Forms.OpenFileDialog();
                    ofdl.InitialDirectory = @"C:\";
                    // Cancelling leaves Condition unchanged; on OK the whole file is read into
                    // memory in one Read call and converted to base64, which takes four characters
                    // per three bytes, e.g. a 3-byte file becomes 4 characters.
                    if (ofdl.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        //選択ファイルをbase64形式に変換して戻す
                        //文字列で指定されたパスのファイルを開く
                        var file = new FileStream(ofdl.FileName,
                            System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        //ファイルサイズ分のバイト配列を作成
                        var bs = new byte[file.Length];
                        //一気に読み込む
                        file.Read(bs, 0, (int)file.Length);
                        //閉じる
                        file.Close();
                        //base64に変換
                        var strbase64 = System.Convert.ToBase64String(bs);
                        //strbase64を電子保存対象にセットする
                        Condition.fileName = ofdl.FileName;
                        // Condition ends up with three views of one file: fileName holds the full
                        // path, summary the bare name, and s3_path the base64 content rather than
                        // a path; for C:\docs\a.pdf summary becomes a.pdf.
                        string baseName = Path.GetFileName(Condition.fileName);
                        Condition.summary = baseName;
                        Condition.s3_path = strbase64;
                    }
                    // Disposed on both the OK and cancel paths.
                    ofdl.Dispose();
                }));
            }
        }

        /// <summary>
        /// 電子保存対象画像形式の確認
        /// </summary>
        /// <returns></returns>
        private bool checkImageFile(string base64string)
        {
            //電子保存対象をBitmapに変換する
            var base64convert = new Base64ImageConverter();
            try
            {
                // Success is judged only by whether Convert throws; the converted object is
                // discarded, and the remaining arguments are passed as null.
                var obj = base64convert.Convert(base64string, null, null, null);
            }
            catch (Exception)
            {
                //bitmap変換できなければ
                return false;
            }
            return true;
        }
        #endregion

        #region 電子保存に関するAPIリクエスト
        /// <summary>
        /// 電子保存をクエリPostするAPIをコールする
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CallNewEntryElectricStorageApiAsync()
        {
            // Posts a new object built from Condition rather than Condition itself; fileName is
            // not copied, is_ScanSave is set to true here, and the chosen save method travels only
            // as the property_name text.
            var obj = new t_electric_storages()
            {
                is_ScanSave = true,
                s3_path = this.Condition.s3_path,
                property_name = this.Condition.property_name,
                document_type = this.Condition.document_type,
                document_type_name = this.Condition.document_type_name,
                document_id = this.Condition.document_id,
                document_no = this.Condition.document_no,
                document_name = this.Condition.document_name,
                supplier_id = this.Condition.supplier_id,
                supplier_cd = this.Condition.supplier_cd,
                supplier_name = this.Condition.supplier_name,
                amount_price = this.Condition.amount_price,
                document_date = this.Condition.document_date,
                receipt_date = this.Condition.receipt_date,
                staff_id = this.Condition.staff_id,
                staff_cd = this.Condition.staff_cd,
                staff_name = this.Condition.staff_name,
                summary = this.Condition.summary,
            };
            // api post実行
            var response = await Task.Run(async () =>
            {
                // A new ElectricStorageService is created for each call, inside the worker task.
                var elecService = new ElectricStorageService();
                return await elecService.PostElectricStorageAsync(obj);
            });
            //サーバエラーはメッセージを表示して終了
            if (response.StatusCode >= 500)
            {
                // Status 500 and above: the generic storage error followed by the server's
                // ErrorMessage, which is added even when empty.
                var errMsgList = new List<string> {
                    ShowMessage.GetErrorMessage(MessageError.E0033, "電子保存"),
                    response.ErrorMessage
                };
                // This runs on a worker thread, so the box is shown on the UI thread through
                // CurrentDispatcher; Invoke waits until it is dismissed before false is returned.
                CurrentDispatcher.Invoke(() =>
                {
                    //メッセージボックス表示
                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                });
                return false;
            }
            else if (response.StatusCode >= 400)
            {
                // Status 400 to 499: the status code becomes the message argument, e.g. 404
                // formats E0033 with "404"; the server's text follows, or E0070 when the server
                // sent none.
                var errMsgList = new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, response.StatusCode.ToString()) };
                if (!string.IsNullOrEmpty(response.ErrorMessage))
                {
                    errMsgList.Add(response.ErrorMessage);
                }
                else
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                }
                CurrentDispatcher.Invoke(() =>
                {
                    //メッセージボックス表示
                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                });
                return false;
            }
            // Any status below 400 is treated as success.
            return true;
        }
        #endregion

        #region 対象削除コマンド
        private Livet.Commands.ViewModelCommand _eraseTargetCommand;
        public Livet.Commands.ViewModelCommand EraseTargetCommand
        {
            get
            {
                // Does nothing while IsBusy; otherwise clears the chosen file.
                return this._eraseTargetCommand ?? (this._eraseTargetCommand = new Livet.Commands.ViewModelCommand(() =>
                {
                    if (this.IsBusy)
                    {

                    }
                    else
                    {
                        this.EraseTarget();
                    }
                }));
            }
        }
        private void EraseTarget()
        {
            //対象テキスト削除
            Condition.fileName = string.Empty;
            // Emptying fileName fails the required-field check through the listener, so Save is
            // disabled until another file is chosen.
            Condition.s3_path = string.Empty;
        }
        #endregion

        #region 案件検索コマンド
        private Livet.Commands.ViewModelCommand _projectSearchCommand;
        public Livet.Commands.ViewModelCommand ProjectSearchCommand
        {
            get
            {
                if (_projectSearchCommand == null)
                {
                    _projectSearchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (this.IsBusy)
                        {
                            return;
                        }
                        this.ProjectSearch();
                    });
                }
                return _projectSearchCommand;
            }
        }
        public void ProjectSearch()
        {
            // ReturnModel is read straight after Raise, so this depends on the transition
            // returning only once the search window has closed; the using block then disposes the
            // search view model.
            using (var vm = new Z_3_1ViewModel(new t_project_basesCondition(), 0, 1))
            {
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vm, "ProjectSearchCommand"));

                switch (vm.ReturnModel.ReturnCode)
                {
                    // Code 0 means a project was picked; codes 1 and 9, and any other code, fall
                    // through with Condition untouched.
                    case 0:
                        //値表示
                        var data = (t_project_bases)vm.ReturnModel.DataClass;
                        Condition.document_id = data.id;                            //文書ＩＤ
                        Condition.document_no = data.project_code;                 //文書番号
                        Condition.document_name = data.project_name;                //文書名
                        // The fixed text "case" marks a project link, as "purchasing" marks a
                        // purchase link in PurchaseSearch.
                        Condition.document_type = "case";                           //文書区分
                        Condition.supplier_id = data.m_supplier_id;                 //先方ＩＤ
                        Condition.supplier_cd = data.supplier_code;                 //先方コード
                        Condition.supplier_name = data.supplier_name;               //先方名
                        Condition.staff_id = data.m_own_company_staff_id;           //自社社員ＩＤ
                        Condition.staff_cd = data.own_staff_cd;                     //自社社員コード
                        Condition.staff_name = data.own_staff_name;                 //自社社員名
                        // Marks the linked fields as filled from a record; EraseDocument sets it
                        // back to false.
                        IsReadOnlyVisibility = true;

                        break;
                    case 1:
                        break;
                    case 9:
                        break;
                }
            }
        }
        #endregion

        #region 購買検索コマンド
        private Livet.Commands.ViewModelCommand _purchaseSearchCommand;
        public Livet.Commands.ViewModelCommand PurchaseSearchCommand
        {
            get
            {
                if (_purchaseSearchCommand == null)
                {
                    _purchaseSearchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (this.IsBusy)
                        {
                            return;
                        }
                        this.PurchaseSearch();
                    });
                }
                return _purchaseSearchCommand;
            }
        }
        public void PurchaseSearch()
        {
            using (var vm = new Z_3_2ViewModel(new t_purchase_basesCondition(), 0))
            {
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vm, "PurchaseSearchCommand"));

                // Same flow as ProjectSearch, with the purchase search window and the purchase
                // field names; only code 0 changes Condition.
                switch (vm.ReturnModel.ReturnCode)
                {
                    case 0:
                        //値表示
                        var data = (t_purchase_bases)vm.ReturnModel.DataClass;
                        Condition.document_id = data.id;                            //文書ＩＤ
                        Condition.document_no = data.purchase_code;                 //文書番号
                        Condition.document_name = data.purchase_name;               //文書名
                        Condition.document_type = "purchasing";                     //文書区分
                        Condition.supplier_id = data.m_supplier_id;                 //先方ＩＤ
                        Condition.supplier_cd = data.supplier_cd;                   //先方コード
                        Condition.supplier_name = data.supplier_name;               //先方名
                        Condition.staff_id = data.m_own_company_staff_id;           //自社社員ＩＤ
                        Condition.staff_cd = data.staff_cd;                         //自社社員コード
                        Condition.staff_name = data.staff_name;                     //自社社員名
                        IsReadOnlyVisibility = true;

                        break;
                    case 1:
                        break;
                    case 9:
                        break;
                }
            }
        }
        #endregion

        #region 情報削除コマンド
        private Livet.Commands.ViewModelCommand _eraseDocumentCommand;
        public Livet.Commands.ViewModelCommand EraseDocumentCommand
        {
            get
            {
                return this._eraseDocumentCommand ?? (this._eraseDocumentCommand = new Livet.Commands.ViewModelCommand(() =>
                {
                    // Does nothing while IsBusy; otherwise removes the linked record.
                    if (this.IsBusy)
                    {

                    }
                    else
                    {
                        this.EraseDocument();
                    }
                }));
            }
        }
        private void EraseDocument()
        {
            // Undoes a project or purchase link; setting supplier_id to null fails the
            // required-field check, so Save is disabled until another search fills it.
            Condition.document_id = null;
            Condition.document_no = string.Empty;
            Condition.document_name = string.Empty;
            Condition.document_type = string.Empty;
            Condition.document_type = string.Empty;
            Condition.supplier_id = null;
            Condition.supplier_cd = string.Empty;
            Condition.supplier_name = string.Empty;
            Condition.staff_id = null;
            Condition.staff_cd = string.Empty;
            Condition.staff_name = string.Empty;
            IsReadOnlyVisibility = false;

        }
        #endregion

        #region 読取専用表示情報
        /// <summary>
        /// Starts false; set true by a search, or by the second constructor when the passed record
        /// already has a document_no.
        /// </summary>
        private bool _isReadOnlyVisibility = false;
        /// <summary>
        /// 読取専用表示
        /// </summary>
        public bool IsReadOnlyVisibility
        {
            get
            {
                return this._isReadOnlyVisibility;
            }
            set
            {
                if (this._isReadOnlyVisibility == value)
                    return;
                this._isReadOnlyVisibility = value;
                this.RaisePropertyChanged(nameof(this.IsReadOnlyVisibility));
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public M_5ViewModel()
        {
            // Captures the dispatcher of the constructing thread, which the API code uses to show
            // boxes from the worker task, so the view model has to be created on the UI thread.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            //ソース管理
            this.SetStatusDataSource();
            //最初に一回だけ初期化
            Initialize();
        }
        public M_5ViewModel(t_electric_storages _t_electric_storages)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            //ソース管理
            this.SetStatusDataSource();
            // Assigns the field directly, bypassing the setter, so no change notification or Save
            // re-query happens here.
            this._condition = _t_electric_storages;
            // A non-empty document_no means the passed record is already linked to a document, so
            // the linked fields open read-only.
            if (!string.IsNullOrEmpty(_condition.document_no))
            {
                IsReadOnlyVisibility = true;
            }
            //最初に一回だけ初期化
            Initialize();
        }

        public override void Initialize()
        {
            // Fills missing values so the required-field check can pass: amount_price becomes 0,
            // and both dates become the current local date and time.
            if (!Condition.amount_price.HasValue)
            {
                Condition.amount_price = default(decimal);
            }
            if (!Condition.document_date.HasValue)
            {
                Condition.document_date = DateTime.Now;
            }
            if (!Condition.receipt_date.HasValue)
            {
                Condition.receipt_date = DateTime.Now;
            }
            // Attached after the defaults above, so those assignments do not re-query Save through
            // the listener.
            this.SetListener();
        }
    }
}
