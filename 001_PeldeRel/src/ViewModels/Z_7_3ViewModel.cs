/*
 * A dialog view model that saves a slip-detail condition as a template. The save command checks
 * that a template name is present, then runs a template lookup on a background task. Its
 * continuation decides whether to ask about overwriting an existing template or confirming a new
 * one, showing each prompt through the stored dispatcher. On confirmation the condition goes into
 * the return model and the dialog closes with a Change result; a No answer leaves the dialog open.
 * The command, the lookup and the returned result all share the one condition field.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class Z_7_3ViewModel : DialogViewModelBase
    {
        #region フィールド

        private ViewModelCommand _saveCommand;
        /// <summary>
        /// Initialised here so Condition is non-null even when the parameterless constructor is
        /// used.
        /// </summary>
        private SlipDetailForCondition _condition = new SlipDetailForCondition();

        #endregion

        #region 初期処理

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public Z_7_3ViewModel()
        {

        }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public Z_7_3ViewModel(SlipDetailForCondition inCondition)
        {
            // Captures the creating thread's dispatcher. The lookup continuation in IsTemplate
            // does not run on that thread, so it shows messages and closes the dialog through this
            // dispatcher.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // A null argument is replaced by an empty condition, so later member accesses on it
            // need no null check.
            this.Condition = inCondition ?? new SlipDetailForCondition();
            this.ReturnModel.ReturnCode = 9;
        }

        public override void DialogClose(SystemSettingEnum.ReturnType param = SystemSettingEnum.ReturnType.Close)
        {
            base.DialogClose(param);
        }

        #endregion

        #region コマンド
        /// <summary>
        /// 保存コマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return this._saveCommand ?? (this._saveCommand = new ViewModelCommand(() =>
                {
                    // Logging comes before the busy check, so clicks ignored while busy are still
                    // logged.
                    this.AddOperationLog("Z_7_3", "Save", FormTitle + "登録");
                    if (IsBusy)
                    {
                        return;
                    }

                    // An empty or whitespace-only name stops the save with a required-field error
                    // naming the field, before any service call.
                    if (string.IsNullOrWhiteSpace(this._condition.TemplateName))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0001, new[] { "名称" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        return;
                    }
                    // Returns as soon as the lookup task is started; the outcome is handled later
                    // in the task's continuation.
                    this.IsTemplate();                    
                    return;
                }));
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// テンプレート登録判定
        /// </summary>
        private void IsTemplate()
        {
            var result = new ApiResultModel();
            var service = new SlipTemplateService();
            // The lambda replaces the captured result, which the continuation reads only after
            // this task has finished.
            Task task = Task.Run(async () =>
            {
                result = await service.GetTemplateAsync(_condition);
            });

            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                // A faulted task also counts as completed, so the fault check inside is what
                // separates failure from success.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        return;
                    }

                    // Only 2xx statuses go on to the save decision; any other status shows the
                    // same error as a failed call.
                    if (200 <= result.StatusCode && result.StatusCode < 300)
                    {
                        if (result != null && result.ResponseBody != null)
                        {
                            // 既存データの上書き確認
                            if (result.TotalCount > 0)
                            {
                                // Invoke blocks until the UI thread returns, so ret holds the
                                // user's answer when the next line runs.
                                System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                                this.CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0007);
                                }));

                                if (ret == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                                // When overwriting a match while no id is set, the id is taken
                                // from the response. This expects a JSON array of objects. For
                                // [{"id":12,...}], the first record's first property value, 12,
                                // becomes TemplateId. A zero value moves on to the next object,
                                // and the loop stops at the first positive id.
                                if (this.Condition.TemplateId == 0)
                                {
                                    var json = (JArray)JsonConvert.DeserializeObject(result.ResponseBody);
                                    if (json != null)
                                    {
                                        foreach (var records in json)
                                        {
                                            foreach (var record in (IEnumerable<JToken>)records)
                                            {
                                                var idItem = record.First;
                                                if (idItem == null) break;
                                                this._condition.TemplateId = (int)idItem;
                                                break;
                                            }
                                            if (this._condition.TemplateId > 0) break;
                                        }
                                    }
                                }

                            }
                            else if (this._condition.TemplateId > 0)
                            {
                                // No match was found but the condition already carries an id, so
                                // the user still confirms the overwrite.
                                System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                                this.CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0007);
                                }));

                                if (ret == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                            }
                            // 新規作成の場合で、UIで保存ダイアログ表示が有効な場合は登録確認ダイアログを表示
                            else if (SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag)
                            {
                                // For a new template the confirmation appears only when the
                                // setting enables it; otherwise the save goes ahead without
                                // asking.
                                System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                                this.CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "テンプレート", "登録" });
                                }));

                                if (ret == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                            }

                            // Every branch not declined reaches here. The condition, with any id
                            // filled in above, is handed back and the dialog closes with a Change
                            // result.
                            this.CurrentDispatcher.Invoke(new Action(() =>
                            {
                                this.ReturnModel.DataClass = this._condition;
                                this.DialogClose(SystemSettingEnum.ReturnType.Change);
                            }));
                            return;
                        }
                    }
                    else
                    {
                        // A non-2xx status gives the same error as a faulted call.
                        this.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                    }
                }
            });

        }
        #endregion

        #region プロパティ
        public SlipDetailForCondition Condition
        {
            get { return this._condition; }
            set
            {
                // Reference comparison; change notification fires only when a different instance
                // is assigned.
                if (this._condition != value)
                {
                    this._condition = value;
                    this.RaisePropertyChanged(nameof(this.Condition));
                }
            }
        }

        #endregion
    }
}
