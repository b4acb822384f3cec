/*
 * Screen logic for a cover letter ("送付状") tab that inherits its project state from C_2ViewModel
 * and only adds saving and an edit guard. After the user confirms, SaveToLetter posts the
 * project's letter on a worker task. A continuation then maps the outcome to an error dialog or to
 * storing the new id. Dialogs are sent back through the Dispatcher captured in the constructor, so
 * the constructor must run on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using static PeldeRel.Helpers.ShowMessage;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// C_2_8画面の画面クラス
    /// </summary>
    public class C_2_8ViewModel : C_2ViewModel
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2_8ViewModel()
        {
            // Captured here because the save continuation runs on a thread-pool thread and needs
            // this Dispatcher to show message boxes.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            NameOfSelf = "送付状";
            // Prepends the screen name to whatever NameOfSaveToSelf already holds from the base
            // class.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;
            // Pattern ids above 4 select the compact layout: id 5 gives height 268 and width 1060,
            // while id 4 gives height 428 and width 890.
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;
        }

        #endregion Constructor

        /// <summary>
        /// データ初期化
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// 送付状登録処理
        /// </summary>
        protected override void SaveToLetter()
        {
            //「登録」メッセージ出力
            if (!ShowSaveMessage())
            {
                // A declined confirmation leaves IsBusy and the letter untouched.
                return;
            }

            var pdServices = new ProjectDetailServices();
            var result = new ApiResultModel();
            List<string> errMsgList = new List<string>();

            var task = Task.Run(async () =>
            {
                IsBusy = true;

                // The letter is tied to the current project id just before posting, so it always
                // carries the id of the project now on screen.
                ProjectDetail.t_project_slip_letter.t_project_base_id = ProjectDetail.id;
                result = await pdServices.PostSlipLettersAsync(ProjectDetail.t_project_slip_letter);
            });
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                //登録に失敗
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted == true)
                    {
                        //接続エラー
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowErrorMessages(MessageError.E0070);
                        });
                        IsBusy = false;

                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                        errMsgList = new List<string>();
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode == 404)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                        CurrentDispatcher.Invoke(() =>
                        {
                            //登録対象の更新日時と画面表示中の更新日時が異なる
                            ShowErrorMessages(MessageError.E0067);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                        errMsgList = new List<string>();

                        if (string.IsNullOrEmpty(result.ErrorMessage) == false)
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            // Falls back to the E0070 text when the server sent no error text, so
                            // the dialog is never empty.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        });
                    }
                    //登録に成功
                    else
                    {
                        //取得したIDをセット
                        var id = JsonConvert.DeserializeObject<int>(result.ResponseBody);
                        ProjectDetail.t_project_slip_letter.id = id;

                        //保持データと編集データを同期
                        SetIsChanged(ProjectDetail.t_project_slip_letter, false);
                        // Refreshing the stored copy after clearing the change flag makes the
                        // saved letter the new baseline for later change checks.
                        _projectDetailCopy.t_project_slip_letter = ProjectDetail.t_project_slip_letter.Clone();
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 画面編集がEnableかどうかを確認する
        /// </summary>
        public override bool IsEditable
        {
            get
            {
                // Editing requires both the base rule and the non-cost-tab rule to allow it.
                if (!base.IsEditable) return false;
                if (!IsEditableInNotCostTab) return false;
                return true;
            }
        }
    }
}
