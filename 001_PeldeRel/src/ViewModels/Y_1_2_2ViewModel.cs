/*
 * Backs the edit screen for a single own-company staff record. It loads the record by id, lets the
 * user edit it and attach a stamp image, saves or deletes it through OwnCompanyStaffServices, and
 * checks on focus-out whether a typed staff code already exists. Each server call runs in
 * Task.Run, followed by a ContinueWith that reports errors and clears IsBusy; dialogs and window
 * closing go through the dispatcher captured in the constructor. Whenever _ownCompanyStaffs is
 * replaced, SetListner must run again so field edits keep refreshing the save commands. Results go
 * back to the caller through PeldeRelWindow.CurrentProperties under parent name + "|Y_1_2_2".
 */
using PeldeRel.Converters;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using static PeldeRel.Enums.MessageError;
using static PeldeRel.Enums.MessageQuestion;
using static PeldeRel.Enums.CodeNameBoxEnum;
using PeldeRel.Models.Common;
using PeldeRel.Enums;
using System.Dynamic;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Screen behaviour depends on ProcessingFlag (create, copy or otherwise) and on the id passed
    /// in. IsBusy, from the base class, makes saving, deleting, Loaded and the code lookup return
    /// early while a server call is running.
    /// </summary>
    public class Y_1_2_2ViewModel : ViewModelBase
    {
        #region フィールド

        /// <summary>削除ボタン・はい・いいえのフラグ</summary>
        private bool _isEnableDelete = false;
        /// <summary>部ID（ドロップダウン使用チェック時に無効化・背景変更）</summary>
        private bool _IsDepartmentFlag = false;

        /// <summary>状態</summary>
        private bool _statusFlg = false;

        /// <summary>自社担当者管理モデル</summary>
        private m_own_company_staffs _ownCompanyStaffs = new m_own_company_staffs();
        /// <summary>１つ前の遷移元名</summary>
        private string _parentWindowName = string.Empty;

        /// <summary>（Y_1_0_0〜Y_1_4_0）に返却するモデル</summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        /// <summary>（Y_1_0_0〜Y_1_4_0）に返却する処理区分</summary>
        private int _returnType = (int)PeldeRel.Enums.PageReturnCodeEnum.Type.NONE;

        /// <summary>Loadedコマンド</summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>保存・はいいえダイアログボックス表示/共通ボタン制御クラス呼び出しコマンド</summary>
        private ViewModelCommand _saveCommand;
        /// <summary>保存して明細をクリアボタン・保存ダイアログボックス表示/共通ボタン制御クラス呼び出しコマンド</summary>
        private ViewModelCommand _continueToSaveCommand;
        /// <summary>保存して閉じるボタン・保存ダイアログボックス表示/自画面を閉じるコマンド</summary>
        private ViewModelCommand _saveAndCloseCommand;
        /// <summary>削除ボタン・はいいえダイアログボックス表示/共通ボタン制御クラス呼び出しコマンド</summary>
        private ViewModelCommand _deleteCommand;
        /// <summary>閉じるボタン・編集ダイアログボックス表示/共通ボタン制御クラス呼び出しコマンド/自画面を閉じるコマンド</summary>
        private ViewModelCommand _closeCommand;
        /// <summary>自社担当者入力欄フォーカスアウト・存在チェック用メソッド</summary>
        private ViewModelCommand _existsOwnCompanyStaffsCommand;
        /// <summary>部入力欄フォーカスアウト・存在チェック用メソッド</summary>
        private ViewModelCommand _existsDepartmentsCommand;
        /// <summary>部検索ボタン・子画面（部マスター）表示メソッド呼び出し</summary>
        private ViewModelCommand _DepartSearchCommand;
        /// <summary>印影・画像呼び出し用のコマンド</summary>
        private ViewModelCommand _dialogCommand;
        /// <summary>クリアボタン</summary>
        private ViewModelCommand _dialogClearCommand;

        /// <summary>自画面の名称</summary>
        private const string MyWindowName = "Y_1_2_2";
        /// <summary>参照画面の名称（登録時の新規登録画面の参照などで使用）</summary>
        private const string ReferenceWindowName = "Y_1_2_2_";

        //Create フォーカス可不可用
        private bool _isFocusable = false;

        #endregion フィールド

        #region プロパティ

        /// <summary>自社担当者管理</summary>
        public m_own_company_staffs OwnCompanyStaffs
        {
            get { return _ownCompanyStaffs; }
            set
            {
                // This compares references, so assigning the same instance raises nothing. It does
                // not attach change listeners to the new instance; SetListner does that.
                if (_ownCompanyStaffs != value)
                {
                    _ownCompanyStaffs = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>削除ボタン・はい・いいえのフラグ</summary>
        public bool IsEnableDelete
        {
            get { return _isEnableDelete; }
            set
            {
                if (_isEnableDelete != value)
                {
                    _isEnableDelete = value;
                    RaisePropertyChanged();
                }
            }
        }

        //Create フォーカス可不可プロパティ
        public bool IsFocusable
        {
            get { return _isFocusable; }
            set
            {
                if (_isFocusable != value)
                {
                    _isFocusable = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>部ID（ドロップダウン使用チェック時に無効化・背景変更）</summary>
        public bool IsDepartmentFlag
        {
            get { return _IsDepartmentFlag; }
            set
            {
                if (_IsDepartmentFlag != value)
                {
                    _IsDepartmentFlag = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>状態</summary>
        public bool StatusFlg
        {
            get
            {
                return _statusFlg;
            }
            set
            {
                // Returning early on an unchanged value also skips the write to invalid_flag, so
                // setting the same value leaves the model's flag as it was loaded.
                if (_statusFlg == value)
                {
                    return;
                }
                _statusFlg = value;
                // True marks the record INVALIDITY and false marks it VALIDITY, which keeps the
                // status checkbox and the model field in step.
                _ownCompanyStaffs.invalid_flag = value ? (byte)PeldeRel.Enums.StatusFlagEnum.Type.INVALIDITY : (byte)PeldeRel.Enums.StatusFlagEnum.Type.VALIDITY;
                RaisePropertyChanged();
            }
        }

        #region 印影・画像呼び出し用のプロパティ

        /// <summary>くり返し枚様画像サイズ</summary>
        private string _lblImageSize;
        /// <summary>くり返し枚様データサイズ</summary>
        private string _lblDataSize;
        /// <summary>くり返し枚様背景シェイプ</summary>
        private string _visibilityShape;
        /// <summary>くり返し枚様画像</summary>
        private string _visibilityImage;
        /// <summary>ロゴ画像パス</summary>
        private string _logoImageBase64;

        /// <summary>くり返し枚様画像サイズ</summary>
        public string LblImageSize
        {
            get { return _lblImageSize; }
            set
            {
                _lblImageSize = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>くり返し枚様データサイズ</summary>
        public string LblDataSize
        {
            get { return _lblDataSize; }
            set
            {
                _lblDataSize = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>くり返し枚様背景シェイプ</summary>
        public string VisibilityShape
        {
            // Holds the ToString of a System.Windows.Visibility value. Only SizeSet assigns it,
            // always opposite to VisibilityImage.
            get { return _visibilityShape; }
            set
            {
                _visibilityShape = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>くり返し枚様画像</summary>
        public string VisibilityImage
        {
            get { return _visibilityImage; }
            set
            {
                _visibilityImage = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>ロゴ画像パス</summary>
        public string LogoImageBase64
        {
            get { return _logoImageBase64; }
            set
            {
                // Unlike the flag properties above, this raises the change on every assignment,
                // even with an equal value.
                _logoImageBase64 = value;
                RaisePropertyChanged();
            }
        }

        #endregion 印影・画像呼び出し用のプロパティ

        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// This constructor sets nothing and does not call Initialize, so no record is loaded from
        /// it.
        /// </summary>
        public Y_1_2_2ViewModel()
        { }
        public Y_1_2_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // The search, save, delete and lookup continuations use this dispatcher to show
            // dialogs and close the window, so it should be the thread that owns the window.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;   // 呼び元スレッドのディスパッチャを保持しておく
            ProcessingFlag = paramProcessingFlag;
            // A null or 0 id makes Initialize treat the screen as a new record and skip the server
            // load.
            _ownCompanyStaffs.id = paramId;
            _parentWindowName = paramParentName;
            //親ウィンドウ名
            Initialize();
        }

        #region Initialize

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Without a processing flag nothing is set up: no busy state, no listeners and no
            // default return model.
            if (ProcessingFlag == null)
            {
                return;
            }
            //読み取り専用制御
            Task.Run(() =>
               {
                   // This is started without being awaited, so the read-only check may finish
                   // after the rest of Initialize has run.
                   AfterOpenReadOnlyCheck("保存");
               });

            // Busy stays on until the search continuation clears it, or until just below for a new
            // record.
            IsBusy = true;

            // 「登録 or 複製」
            if (ProcessingFlag == (int)PeldeRel.Enums.ProcessingFlagEnum.Type.CREATE
                || ProcessingFlag == (int)PeldeRel.Enums.ProcessingFlagEnum.Type.COPY)
            {
                // A record that is being created or copied has nothing on the server to delete.
                IsEnableDelete = false;
            }
            else
            {
                IsEnableDelete = true;
            }
            // 検索対象のIDがnull or 0 なら登録
            if (_ownCompanyStaffs.id == null || _ownCompanyStaffs.id == 0)
            {
                // A new record is never loaded, so listeners are attached to the empty model here.
                // After a load, SetOwnCompanyStaffs attaches them instead.
                SetListner();
                IsBusy = false;
            }
            else
            {
                SearchOwnCompanyStaffs();
            }
            // Until Close or a successful save overwrites it, the screen reports NONE with a
            // CREATE flag.
            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = (int)PeldeRel.Enums.PageReturnCodeEnum.Type.NONE,
                ProcessingFlag = (int)PeldeRel.Enums.ProcessingFlagEnum.Type.CREATE
            };
            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                // department_flag is read from the system settings attached to the logged-in user.
                byte departmentFlag = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting.department_flag;
                IsDepartmentFlag = (departmentFlag == (int)DepartmentDdlFlagEnum.Type.VALID);
                // Example: a VALID setting gives IsDepartmentFlag true and a department row 45
                // high. Any other value gives false and collapses the row to 0.
                DepartmentHeight = (departmentFlag == (int)DepartmentDdlFlagEnum.Type.VALID) ? 45 : 0;
            }
            return;
        }

        #endregion

        #region LoadedCommand

        /// <summary>Loadedコマンド</summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Picks up a value left in CurrentProperties under "Y_1_2_2|Y_1_3_2". This is the
                // same parent|child key form that SetReturnProperty writes for this screen's own
                // caller.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // 保存中は遷移しない
                    if (IsBusy)
                    {
                        // While a call is running, the stored value is left in place so a later
                        // Loaded can still apply it.
                        return;
                    }

                    // 値が返却された場合
                    string key = MyWindowName + "|Y_1_3_2";
                    if (PeldeRelWindow.CurrentProperties.Contains(key))
                    {
                        // The stored value must be a CommonPageDataCollection; any other type
                        // throws on this cast.
                        CommonPageDataCollection returnPagedata = ((CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key]);
                        if (returnPagedata != null && returnPagedata.ReturnCode != null)
                        {
                            // データが返却された場合
                            if ((int)returnPagedata.ReturnCode == (int)PageReturnCodeEnum.Type.CHECKED
                                && returnPagedata.DataClass != null)
                            {
                                // 取得した値を明細に反映する
                                m_departments department = (m_departments)returnPagedata.DataClass;
                                // Only a CHECKED result carrying a department copies its id, code
                                // and name into the staff record. Other results stay in the
                                // dictionary, because only this branch removes the key.
                                OwnCompanyStaffs.m_department_id = department.id;
                                OwnCompanyStaffs.department_cd = department.department_cd;
                                OwnCompanyStaffs.department_name = department.department_name;
                                // Raised for the whole object so bindings re-read the copied
                                // department fields. The key is then removed so the next Loaded
                                // does not apply the same pick again.
                                RaisePropertyChanged(() => OwnCompanyStaffs);
                                //値が返却された事を示すプロパティを削除
                                PeldeRelWindow.CurrentProperties.Remove(key);
                            }
                        }
                    }
                }));
            }
        }
        #endregion

        #region 保存命令

        /// <summary>
        /// 保存・はいいえダイアログボックス表示/共通ボタン制御クラス呼び出しコマンド
        /// 保存ボタン
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new ViewModelCommand(() =>
                {
                    // With (true, false), the screen stays open after a successful save unless it
                    // was opened as a child dialog, in which case it closes.
                    SaveButtonAction(true, false);
                }, () =>
                {
                    // Enabled only when the record passes IsRegistValid and the base-class control
                    // check. The listeners from SetListner re-evaluate this as fields change.
                    return IsCanExecValidateCheck() && IsCanControlCheck();
                }));
            }
        }

        /// <summary>
        /// 保存して明細をクリアボタン
        /// </summary>
        public ViewModelCommand ContinueToSaveCommand
        {
            get
            {
                // Nothing is sent to the server here. The command only clears the form for a new
                // entry, after asking for confirmation when IsEditing reports unsaved changes.
                return _continueToSaveCommand ?? (_continueToSaveCommand = new ViewModelCommand(() =>
                {
                    // 保存していない明細データが存在する場合
                    if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                    // 新規登録画面へ遷移する
                    this.OwnCompanyStaffs = new PeldeRel.Models.m_own_company_staffs();
                    // A blank model is serialised and fed back through SetOwnCompanyStaffs so the
                    // usual reset path runs: listeners attached, IsChanged cleared, and
                    // SetLastUpdId called with the empty record's values.
                    SetOwnCompanyStaffs(JsonConvert.SerializeObject(this.OwnCompanyStaffs));
                    StatusFlg = false;
                    SetListner();
                    // SetOwnCompanyStaffs turns delete on, so it is switched off again because the
                    // blank record has no id.
                    IsEnableDelete = false;
                    RaiseCanExecuteChanged();
                }, () =>
                {
                    // Not offered when the screen was opened as a child dialog.
                    return IsEnabledExtraSaveButton && IsCanControlCheck();
                }));
            }
        }
        /// <summary>
        /// 保存命令
        /// </summary>
        /// <param name="isReturnToPrevScreen">入力中のデータをクリアして初期表示状態に戻すか</param>
        private void SaveButtonAction(bool isReturnToPrevScreen, bool isForceClose)
        {
            //<!--Added by 1.39 START -->
            AddOperationLog(MyWindowName, "Save", FormTitle + "登録");
            //<!--Added by 1.39 END -->
            if (IsBusy)
            {
                // The operation log above is written even when the press is ignored here because
                // of the busy state.
                return;
            }
            //////////////ロストフォーカスの検索中チェック/////////////
            if (LostFocusSearchingList.Count() != 0)
            {
                //データ登録に失敗しました(){0}
                // () の中の文字列を切り出す
                List<string> errMsgList = new List<string>();
                // Entries in LostFocusSearchingList mean a focus-out lookup has not finished.
                // ExistsOwnCompanyStaffs adds its entry before its call and removes it in its
                // continuation. The save is refused, and E0054 lists the pending names joined by
                // commas.
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand
                    , MessageBoxDefaultButton.Button1);
                return;
            }

            // SaveCommand passes (true, false) and SaveAndCloseCommand passes (false, true).
            // SaveOwnCompanyStaffs decides what happens after a successful save from these two
            // flags.
            SaveOwnCompanyStaffs(isReturnToPrevScreen, isForceClose);
            return;
        }

        /// <summary>
        /// 保存して閉じる命令
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                return _saveAndCloseCommand ?? (_saveAndCloseCommand = new ViewModelCommand(() =>
                {
                    // With force close set, a successful save closes the window whether or not it
                    // is a child dialog.
                    SaveButtonAction(false, true);
                }, () =>
                {
                    // All three must hold: not a child dialog, valid input, and the control check.
                    return IsEnabledExtraSaveButton && IsCanExecValidateCheck() && IsCanControlCheck();
                }));
            }
        }

        /// <summary>保存して閉じるボタン 可/不可</summary>
        public bool IsEnabledExtraSaveButton
        {
            // IsFromDialog comes from the base class. This property also gates
            // ContinueToSaveCommand.
            get
            {
                // 子画面からの場合は不可
                return !IsFromDialog;
            }
        }
        #endregion 保存命令

        #region 削除命令

        /// <summary>
        /// 削除ボタン
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // CanExecute uses only IsCanControlCheck. IsEnableDelete is a separate bound
                // property and is not part of this check.
                return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() =>
                {
                    //<!--Added by 1.39 START -->
                    AddOperationLog(MyWindowName, "Delete", FormTitle + "削除");
                    //<!--Added by 1.39 END -->
                    if (IsBusy)
                    {
                        return;
                    }
                    // DeleteOwnCompanyStaffs itself returns without a dialog for a record that has
                    // no id.
                    DeleteOwnCompanyStaffs();

                },IsCanControlCheck));
            }
        }

        #endregion 削除命令

        #region "閉じる命令"

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // _returnType stays NONE until a save succeeds and then becomes HAS_REGIST_DATA,
                // so closing after a save still tells the caller that data was registered.
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    // 遷移元への返却用の値をセットする
                    SetReturnProperty(_returnType, ProcessingFlag);
                    if (ProcessingFlag == (int)PeldeRel.Enums.ProcessingFlagEnum.Type.COPY
                        || ProcessingFlag == (int)PeldeRel.Enums.ProcessingFlagEnum.Type.CREATE)
                    {
                        // Created or copied records close under the screen's own name; all others
                        // close under the reference name "Y_1_2_2_".
                        CloseClick(MyWindowName);
                    }
                    else
                    {
                        CloseClick(ReferenceWindowName);
                    }
                }));
            }
        }

        /// <summary>
        /// データが編集されているか判断するためのオーバーライドメソッド
        /// </summary>
        /// <returns></returns>
        public override bool IsEditing()
        {
            // The result depends entirely on the model's IsChanged flag, which SetOwnCompanyStaffs
            // and a successful save reset to false.
            if (_ownCompanyStaffs == null || !_ownCompanyStaffs.IsChanged)
            {
                return false;
            }
            return true;
        }

        #endregion "閉じる命令"

        #region 存在チェック命令

        /// <summary>自社担当者コード入力欄フォーカスアウト・存在チェック用メソッド
        /// </summary>
        public ViewModelCommand ExistsOwnCompanyStaffsCommand
        {
            get
            {
                return _existsOwnCompanyStaffsCommand ?? (_existsOwnCompanyStaffsCommand = new ViewModelCommand(() =>
                {
                    // Skipped while busy or when the code is blank, so the reset branch at the top
                    // of ExistsOwnCompanyStaffs runs only when that method is called directly.
                    if (!IsBusy && !String.IsNullOrWhiteSpace(OwnCompanyStaffs.staff_cd))
                    {
                        ExistsOwnCompanyStaffs();
                    }

                }));
            }
        }

        #endregion 存在チェック命令

        #region 印影・画像呼び出し用のコマンド

        /// <summary>
        /// 印影・画像呼び出し用のコマンド
        /// </summary>
        public ViewModelCommand DialogCommand
        {
            get
            {
                // クリックされたら画像チューザー呼び出し
                return _dialogCommand ?? (_dialogCommand = new ViewModelCommand(() =>
                {
                    // The pattern after the bar is *.*, so every file is listed. Whether the
                    // chosen file is an image is decided by checkImageFile further down.
                    OpenFileDialog filedlg = new OpenFileDialog();
                    filedlg.Title = "画像選択";
                    filedlg.InitialDirectory = @"C:\";
                    // 画像ファイル
                    filedlg.Filter = "画像ファイル(*.img;*.png)|*.*";
                    // OKボタンがクリックされたとき
                    if (filedlg.ShowDialog() == DialogResult.OK)
                    {
                        //ファイルの読み込み
                        FileStream fs = new FileStream(filedlg.FileName, FileMode.Open, FileAccess.Read);
                        // The array is sized to the whole file length. Its Base64 form is about a
                        // third longer; for example, a 3,000-byte file becomes 4,000 characters.
                        Byte[] b = new Byte[fs.Length];
                        fs.Read(b, 0, (int)fs.Length);
                        fs.Close();
                        //Base64文字列に変換
                        string stringConversion = System.Convert.ToBase64String(b);
                        // 画像として表示できなければ、表示処理を終了する
                        if (checkImageFile(stringConversion) == false)
                        {
                            //ファイルを開くことができません。
                            ShowMessage.ShowErrorMessages(E0003, new string[] { "画像ファイル" }, MessageBoxDefaultButton.Button1);
                            // When the data is not a readable image, nothing in the model changes.
                            // The dialog is disposed here because the return skips the Dispose
                            // further down.
                            filedlg.Dispose();
                            return;                     // 表示処理を終了する
                        }
                        //Filepathをセット
                        _ownCompanyStaffs.stamp_image_file = filedlg.FileName;
                        //Base64文字列をセット
                        LogoImageBase64 = stringConversion;
                        // The path, the Base64 text and the displayed image are set together.
                        // stamp_image is not touched here, while DialogClearCommand nulls all
                        // three model fields.
                        _ownCompanyStaffs.stamp_image_base64 = stringConversion;
                        // SizeSet reads stamp_image_base64, so it must run after that field is
                        // set.
                        SizeSet();
                    }
                    filedlg.Dispose();
                }));
            }
        }

        /// <summary>
        /// クリアボタン
        /// </summary>
        public ViewModelCommand DialogClearCommand
        {
            get
            {
                return _dialogClearCommand ?? (_dialogClearCommand = new ViewModelCommand(() =>
                {
                    // The visibility properties are not reset here; only SizeSet changes them.
                    LogoImageBase64 = null;
                    LblImageSize = null;
                    LblDataSize = null;
                    _ownCompanyStaffs.stamp_image_file = null;
                    _ownCompanyStaffs.stamp_image_base64 = null;
                    _ownCompanyStaffs.stamp_image = null;
                }));
            }
        }

        /// <summary>
        /// 入力された文字列から画像に変換できるかを判断する処理
        /// </summary>
        /// <param name="base64string"></param>
        /// <returns>正常に変換できた場合はtrue,変換できなかった場合はfalseを返却する</returns>
        private bool checkImageFile(string base64string)
        {
            // Only whether Convert throws matters; the returned bitmap is discarded. The converter
            // is called with a null target type, parameter and culture.
            Base64ImageConverter converter = new Base64ImageConverter();
            try
            {
                var bitmap = converter.Convert(base64string, null, null, null);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion 印影・画像呼び出し用のコマンド

        #region メソッド

        /// <summary>
        /// 返却用のプロパティを設定する
        /// </summary>
        /// <param name="returnCode"></param>
        /// <param name="processFlag"></param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // The result is stored in two places: ReturnModel on the base class, and the shared
            // CurrentProperties dictionary under parent + "|Y_1_2_2". For example, a parent named
            // P finds it at "P|Y_1_2_2". Each call replaces the previous value, and model is
            // passed only by a successful save.
            var returnModel = new CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model,
            };
            ReturnModel = returnModel;
            PeldeRelWindow.CurrentProperties[_parentWindowName + "|" + MyWindowName] = returnModel;
        }

        /// <summary>
        /// コマンドのイベントを発生させる
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // DeleteCommand is not refreshed here; its enabled state follows IsCanControlCheck
            // alone.
            SaveCommand.RaiseCanExecuteChanged();
            ContinueToSaveCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// プロパティ値更新時のリスナーを設定する
        /// </summary>
        private void SetListner()
        {
            // The handlers are bound to the instance held at call time. Once _ownCompanyStaffs is
            // replaced they keep watching the old object, so each new instance needs its own call.
            // Every listed field change re-evaluates the three save commands so the buttons follow
            // IsRegistValid.
            PropertyChangedEventListener listener = new PropertyChangedEventListener(_ownCompanyStaffs);
            listener.RegisterHandler(() => _ownCompanyStaffs.staff_cd, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.staff_name, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.m_department_id, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.department_cd, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.department_name, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.mobile_number, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.email, (s, e) => { RaiseCanExecuteChanged(); });
            // Of the stamp fields, only stamp_image is watched.
            listener.RegisterHandler(() => _ownCompanyStaffs.stamp_image, (s, e) => { RaiseCanExecuteChanged(); });
            listener.RegisterHandler(() => _ownCompanyStaffs.invalid_flag, (s, e) => { RaiseCanExecuteChanged(); });
        }

        /// <summary>
        /// サーバに接続し自社担当者情報を取得する
        /// </summary>
        public void SearchOwnCompanyStaffs()
        {
            // Initialize already filters out 0 and null. A null id still reaches the call below
            // and is sent as 0.
            if (_ownCompanyStaffs.id == 0)
            {
                return;
            }

            // サービスクラスのインスタンスを生成する
            OwnCompanyStaffServices service = new OwnCompanyStaffServices();
            // 非同期処理で自社担当者情報を取得
            ApiResultModel result = new ApiResultModel();
            // result is written inside the background task and read in the continuation, which
            // starts only after that task ends. If the call throws, result stays the empty model
            // created above.
            var mainTask = Task.Run(async () =>
            {
                result = await service.GetOwnCompanyStaffsByIdAsync((_ownCompanyStaffs.id == null) ? 0 : (int)_ownCompanyStaffs.id);
            });
            // ContinueWith fires when the task ends in any state, so IsCompleted holds. IsFaulted
            // then separates a thrown exception, such as a timeout, from an HTTP error status.
            Task.WhenAll(mainTask).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    // タイムアウトなどサーバと接続できない場合
                    if (taskResult.IsFaulted)
                    {
                        //クラウド会計サーバへの接続に失敗しました。
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            // Only the dialog is marshalled to the UI thread. The branch checks
                            // and the IsBusy reset run on the continuation's thread.
                            ShowMessage.ShowErrorMessages(E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //500のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 500)
                    {
                        // Status codes are tested from the top down: 500 and above first, then 400
                        // and above, and anything lower counts as success. Example: 503 shows the
                        // search failure text plus the server's message.
                        List<string> errMsgList = new List<string>();
                        //検索に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //400のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        //検索に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { result.StatusCode.ToString() }));
                        // For a 4xx status the code itself fills the E0033 placeholder, for
                        // example "404". When the server sent no message, the E0070 connection
                        // text is added in its place.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            //クラウド会計サーバへの接続に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(E0070, null));
                        }
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    // 正常処理
                    else
                    {
                        // 自社担当者情報をセット
                        SetOwnCompanyStaffs(result.ResponseBody);
                    }
                    // Busy is cleared on every path, including failures, which releases the flag
                    // set in Initialize or by the code lookup.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// サーバから取得した自社担当者情報を画面のプロパティに格納
        /// </summary>
        /// <param name="body"></param>
        private void SetOwnCompanyStaffs(string body)
        {
            // An empty JSON array means no record, so the current model, listeners and flags are
            // left untouched.
            if ("[]".Equals(body))
            {
                return;
            }

            try
            {
                // The body is first read as one object. If that throws, it is read as an array and
                // its first element is used; when the array is empty, the previous model stays.
                this._ownCompanyStaffs = JsonConvert.DeserializeObject<m_own_company_staffs>(body);
                // Only the single-object path copies the code and name from the nested department.
                // The array path keeps whatever flat fields the element already has.
                if (_ownCompanyStaffs.department != null)
                {
                    this._ownCompanyStaffs.department_cd = _ownCompanyStaffs.department.department_cd;
                    this._ownCompanyStaffs.department_name = _ownCompanyStaffs.department.department_name;
                }
            }
            catch
            {
                var list = JsonConvert.DeserializeObject<List<m_own_company_staffs>>(body);

                if (list != null && list.Count > 0)
                {
                    this._ownCompanyStaffs = list.FirstOrDefault();
                }
            }
            // Example: an invalid_flag equal to INVALIDITY checks the status box, and any other
            // value clears it.
            this.StatusFlg = _ownCompanyStaffs.invalid_flag == (int)PeldeRel.Enums.StatusFlagEnum.Type.INVALIDITY;
            // Image and size labels are refreshed only when the record carries stamp data.
            if (_ownCompanyStaffs.stamp_image_base64 != null)
            {
                LogoImageBase64 = _ownCompanyStaffs.stamp_image_base64;
                SizeSet();
            }
            // The loaded record's updated_user and updated_at are passed to the base class.
            SetLastUpdId(_ownCompanyStaffs.updated_user, _ownCompanyStaffs.updated_at);
            // Listeners must be attached after the field was replaced above; otherwise edits to
            // the new record would not refresh the save buttons.
            SetListner();
            // Cleared after the assignments above so the freshly loaded record does not count as
            // an edit in IsEditing.
            _ownCompanyStaffs.IsChanged = false;
            // Any record passed in here is treated as deletable. ContinueToSaveCommand switches
            // this off again for its blank record.
            IsEnableDelete = true;
            // The field was replaced directly, bypassing the property setter, so the change is
            // raised by hand.
            RaisePropertyChanged(() => OwnCompanyStaffs);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 自社担当者情報入力必須チェック
        /// </summary>
        /// <returns>自社担当者情報入力に不備がある場合にはfalse</returns>
        private bool IsCanExecValidateCheck()
        {
            // Used by the CanExecute of SaveCommand and SaveAndCloseCommand. The detailed messages
            // come from RegistValid at save time.
            return _ownCompanyStaffs.IsRegistValid();
        }

        /// <summary>
        /// 自社担当者情報保存処理
        /// </summary>
        /// <param name="isReturnToPrevScreen">入力中のデータをクリアして初期表示状態に戻すか</param>
        public void SaveOwnCompanyStaffs(bool isReturnToPrevScreen, bool isForceClose)
        {
            // 登録処理を行うか確認ダイアログを表示
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "自社担当者", "登録" }) == DialogResult.No)
            {
                // Answering No leaves the form as it is, with no server call.
                return;
            }

            // 入力値をチェックしメッセージリストを作成する
            List<string> errMsgList = _ownCompanyStaffs.RegistValid();

            // メッセージがある場合はメッセージを表示して終了
            if (errMsgList.Count > 0)
            {
                // Validation runs after the confirmation dialog. A failure shows every message at
                // once and sends nothing.
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                , MessageBoxDefaultButton.Button1);
                return;
            }
            // Set only after confirmation and validation pass, so a refused save never leaves the
            // screen busy.
            IsBusy = true;

            // サービスクラスのインスタンスを生成する
            OwnCompanyStaffServices service = new OwnCompanyStaffServices();

            ApiResultModel result = new ApiResultModel();

            // 非同期処理で自社担当者登録処理を行う
            var mainTask = Task.Run(async () =>
            {
                // There is no branch between new and existing records: the model is sent exactly
                // as edited.
                result = await service.PostOwnCompanyStaffsByOrKeyAsync(_ownCompanyStaffs);
            });
            Task.WhenAll(mainTask).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    // タイムアウトなどサーバと接続できない場合
                    if (resultTask.IsFaulted)
                    {
                        //クラウド会計サーバへの接続に失敗しました。
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(E0070, null,
                                MessageBoxDefaultButton.Button1);
                        }));
                        // Cleared here and again after the branches; both assignments set it
                        // false.
                        IsBusy = false;
                    }
                    //500のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 500)
                    {
                        // For a 5xx status the placeholder gets the code followed by " 登録", for
                        // example "500 登録", and then the server's message.
                        errMsgList = new List<string>();
                        //更新に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { result.StatusCode + " 登録" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke((Action)(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                                , MessageBoxDefaultButton.Button1);
                            }));
                    }
                    //404のエラーが返却されると排他エラーメッセージを表示する
                    else if (result.StatusCode == (int)HttpStatusCode.NotFound)
                    {
                        // 404 is tested before the general 4xx branch and is reported as an update
                        // by another user (E0067), without the server's text.
                        CurrentDispatcher.Invoke((Action)(() =>
                            {
                                //他のユーザによって更新されています。データを再読み込みし、再度操作を行ってください。
                                ShowMessage.ShowErrorMessages(E0067, null);
                            }));
                    }
                    //400のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 400)
                    {
                        // Other 4xx codes, such as 400 or 409, show the code and the server
                        // message, or E0070 when there is none.
                        errMsgList = new List<string>();
                        //更新に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { result.StatusCode + " " }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            //クラウド会計サーバへの接続に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(E0070, null));
                        }
                        CurrentDispatcher.Invoke((Action)(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                                , MessageBoxDefaultButton.Button1);
                            }));
                    }
                    // 正常の場合
                    else
                    {
                        // モデルを更新する
                        SetOwnCompanyStaffs(result.ResponseBody);

                        //データを保存しました。
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            // The response body has already replaced the model at this point. The
                            // screen therefore shows the record the server returned, and delete is
                            // enabled.
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null
                                , MessageBoxDefaultButton.Button1);
                        }));

                        // Remembered so that a later CloseCommand reports HAS_REGIST_DATA instead
                        // of NONE.
                        _returnType = (int)PeldeRel.Enums.PageReturnCodeEnum.Type.HAS_REGIST_DATA;
                        // 返却用プロパティに値をセットする
                        SetReturnProperty((int)PageReturnCodeEnum.Type.HAS_REGIST_DATA,
                            ProcessingFlag, _ownCompanyStaffs);
                        // SetOwnCompanyStaffs already cleared this flag; it is cleared again here
                        // so IsEditing is false before any close.
                        _ownCompanyStaffs.IsChanged = false;
                        // isForceClose wins over isReturnToPrevScreen. With neither set, the form
                        // is replaced by an empty record.
                        if (isForceClose)
                        {
                            CurrentDispatcher.Invoke((Action)(() =>
                            {
                                CloseClick(MyWindowName);
                            }));
                        }
                        else if (isReturnToPrevScreen)
                        {
                            // 呼び出し元が子画面の場合は子画面を閉じる
                            if (IsFromDialog)
                            {
                                // Outside a child dialog, a plain save keeps the screen open and
                                // shows the saved record.
                                CurrentDispatcher.Invoke((Action)(() =>
                                {
                                    CloseClick(MyWindowName);
                                }));
                            }
                        }
                        else
                        {
                            // Assigned through the property, so the view is notified, but no
                            // listeners are attached to this new instance.
                            OwnCompanyStaffs = new PeldeRel.Models.m_own_company_staffs();
                            StatusFlg = false;
                        }
                    }
                    // Runs on every outcome. On the success path it runs after the dialogs above
                    // have returned, because Invoke waits for them.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// サーバに接続し自社担当者情報を削除する
        /// </summary>
        public void DeleteOwnCompanyStaffs()
        {
            // A record with no id has never been saved, so there is nothing to delete and no
            // dialog appears.
            if (_ownCompanyStaffs.id == null || _ownCompanyStaffs.id == 0)
            {
                return;
            }

            // 削除ボタン押下時にYES/NOダイアログを表示する
            if (ShowMessage.OpenDeleteConfirmDialg("自社担当者", false) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            
            // サービスクラスのインスタンスを生成する
            OwnCompanyStaffServices service = new OwnCompanyStaffServices();
            // 非同期処理で削除処理を行う
            ApiResultModel result = new ApiResultModel();
            // Busy is set only after the user confirms, so a cancelled delete leaves the screen
            // usable.
            IsBusy = true;
            var mainTask = Task.Run(async () =>
            {
                result = await service.DeleteOwnCompanyStaffsAsync((_ownCompanyStaffs.id == null) ? 0 : (int)_ownCompanyStaffs.id);
            });
            // Uses the same order of checks as the search: fault, then 5xx, then 4xx. Unlike the
            // save, there is no separate 404 branch.
            Task.WhenAll(mainTask).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    // タイムアウトなどサーバと接続できない場合
                    if (resultTask.IsFaulted)
                    {
                        //クラウド会計サーバへの接続に失敗しました。
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(E0070, null,
                                MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //500のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        //削除に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { "削除" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //400のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        //削除に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { result.StatusCode.ToString() }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            //クラウド会計サーバへの接続に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(E0070, null));
                        }
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    // 正常処理
                    else
                    {
                        // 返却用のプロパティに値をセットする
                        SetReturnProperty((int)PageReturnCodeEnum.Type.HAS_DELETE_DATA,
                            ProcessingFlag);

                        // The parent is given HAS_DELETE_DATA before the window closes. The close
                        // runs in the same dispatcher call, right after the message.
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null
                                , MessageBoxDefaultButton.Button1);
                            CloseClick(MyWindowName);
                        }));
                    }
                    // Also reached after a successful delete, once the window close call has
                    // returned.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// サーバに接続し自社担当者存在チェックを行う
        /// </summary>
        public void ExistsOwnCompanyStaffs()
        {
            // 自社担当者コードが未入力の場合は画面の値を初期化する
            if (String.IsNullOrWhiteSpace(this._ownCompanyStaffs.staff_cd))
            {
                // The blank model is set on the field only: no property change is raised and no
                // listeners are attached.
                _ownCompanyStaffs = new PeldeRel.Models.m_own_company_staffs();
                return;
            }
            // サービスクラスのインスタンスを生成する
            OwnCompanyStaffServices service = new OwnCompanyStaffServices();
            // Marks the lookup as pending. SaveButtonAction refuses to save while this entry is
            // present.
            LostFocusSearchingList.Add(EnumDisplayName.GetName<CodeNameBoxEnum.Type>(CodeNameBoxEnum.Type.OwnCompanyStaff));
            // 非同期処理で自社担当者存在チェックを行なう
            ApiResultModel result = new ApiResultModel();
            var mainTask = Task.Run(async () =>
            {
                // The code is read inside the background task, so the value sent is the one held
                // when the task runs.
                result = await service.GetOwnCompanyStaffsByCodeAsync(_ownCompanyStaffs.staff_cd);
            });
            // When the server finds no record with this code, the success branch does nothing
            // beyond clearing the pending mark.
            Task.WhenAll(mainTask).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    // タイムアウトなどサーバと接続できない場合
                    if (resultTask.IsFaulted)
                    {
                        //クラウド会計サーバへの接続に失敗しました。
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(E0070, null,
                                MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //500のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        //検索に失敗しました。500 検索
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { result.StatusCode.ToString() + " 検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //400のエラーが返却された場合はメッセージを表示する
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        //検索に失敗しました。400
                        errMsgList.Add(ShowMessage.GetErrorMessage(E0033, new string[] { result.StatusCode.ToString() + " " }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            //クラウド会計サーバへの接続に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(E0070, null));
                        }
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error
                            , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    // 正常処理
                    else
                    {
                        // A TotalCount above zero means the code is already used, and
                        // IsExistsInTabs from the base class must also return true before the user
                        // is asked.
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            // 既に自社担当者が存在している場合
                            if (result.TotalCount > 0 && IsExistsInTabs())
                            {
                                // 保存済みのデータを表示してもいいですか？
                                if (ShowMessage.ShowQuestionMessages(Q0020) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    // Busy is set before loading so the reload below owns it;
                                    // SearchOwnCompanyStaffs clears it when its own call finishes.
                                    IsBusy = true;
                                    // 取得したデータをセットする
                                    SetOwnCompanyStaffs(result.ResponseBody);
                                    // The code lookup may return an array, which
                                    // SetOwnCompanyStaffs reduces to its first element. That
                                    // element's id then drives a full reload by id.
                                    SearchOwnCompanyStaffs();
                                }
                                // 自社担当者コードの値をクリアする
                                else
                                {
                                    // Declining clears only the code and keeps the rest of the
                                    // entered data.
                                    this._ownCompanyStaffs.staff_cd = string.Empty;
                                    this.IsEnableDelete = false;
                                }
                                // This returns from the dispatcher lambda only; the removal below
                                // still runs.
                                return;
                            }
                        }));
                    }
                }
                // Runs for every outcome, including errors, and only after the dispatcher work
                // above has finished. A save attempted while the question dialog is open is
                // therefore still refused.
                LostFocusSearchingList.Remove(EnumDisplayName.GetName<CodeNameBoxEnum.Type>(CodeNameBoxEnum.Type.OwnCompanyStaff));

            });
        }
        /// <summary>
        /// くり返し枚様サイズセット
        /// </summary>
        public void SizeSet()
        {

            // Base64 データを分解して byte 型配列に格納する
            if (_ownCompanyStaffs.stamp_image_base64 != null)
            {
                // DialogCommand checks the data with checkImageFile before calling this, but the
                // load path in SetOwnCompanyStaffs calls it without that check.
                byte[] bytePicture = Convert.FromBase64String(_ownCompanyStaffs.stamp_image_base64);
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(bytePicture)))
                {
                    double picWidth = img.Width;
                    double picHeight = img.Height;
                    // The size is the decoded byte count, not the length of the Base64 text.
                    double pic = bytePicture.LongLength;
                    string Size;

                    //画像容量計算
                    if ((pic / 1024) >= 1024)
                    {
                        // Example: 2,097,152 bytes is 2048 KB, which is at least 1024, so it shows
                        // "2.00 MB". 512,000 bytes stays below that and shows "500.00 KB".
                        pic = (pic / 1024) / 1024;
                        Size = $"{pic:f2} MB";
                    }
                    else
                    {
                        pic = pic / 1024;
                        Size = $"{pic:f2} KB";
                    }
                    // Height comes first: an image 400 wide and 300 high shows "300 x 400".
                    LblImageSize = "画像サイズ　: " + picHeight + " x " + picWidth;
                    LblDataSize = "データサイズ   : " + Size;
                    // When an image exists it is shown and the placeholder shape is hidden; the
                    // else branch reverses both.
                    VisibilityImage = Visibility.Visible.ToString();
                    VisibilityShape = Visibility.Hidden.ToString();
                }
            }
            else
            {
                // With no image, the labels keep their captions and show no values.
                LblImageSize = "画像サイズ　:";
                LblDataSize = "データサイズ   :";
                VisibilityImage = Visibility.Hidden.ToString();
                VisibilityShape = Visibility.Visible.ToString();
            }
        }
        /// <summary>
        /// Set once in Initialize from the department flag. As a plain auto-property it raises no
        /// change notification.
        /// </summary>
        public int DepartmentHeight { get; set; }
        #endregion メソッド

        #endregion メソッド
    }

}
