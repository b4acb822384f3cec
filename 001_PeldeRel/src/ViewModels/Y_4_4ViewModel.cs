/*
 * Edits a single m_lengths record. LoadedCommand fetches lengths from MLengthsServices and keeps
 * the first one, or a blank record. SaveCommand validates Lengths, posts it and reloads on
 * success. CloseCommand closes the Y_4_4 tab. Service calls run on a worker thread, and their
 * results are applied through the dispatcher captured in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Livet.Commands;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_4 要尺のビューモデル
    /// </summary>
    public class Y_4_4ViewModel : ViewModelBase
    {
        #region プロパティ
        private m_lengths _lengths = new m_lengths();
        /// <summary>
        /// 要尺
        /// </summary>
        public m_lengths Lengths
        {
            get { return _lengths; }
            set { _lengths = value; RaisePropertyChanged(nameof(Lengths)); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_4ViewModel()
        {
            // Must be constructed on the UI thread, because both continuations marshal back
            // through this dispatcher.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        #region コマンド
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// 画面ロード時に要尺を取得する
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get { return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(Search)); }
        }

        private ViewModelCommand _saveCommand;
        /// <summary>
        /// 保存
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            // IsCanControlCheck is the can-execute check, so Save is only available when it
            // allows.
            get { return _saveCommand ?? (_saveCommand = new ViewModelCommand(Save, IsCanControlCheck)); }
        }

        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じる
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => OwnTabClose("Y_4_4"))); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 要尺の取得処理
        /// </summary>
        private void Search()
        {
            var service = new MLengthsServices();
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                // A null condition is passed to the fetch.
                result = await service.GetLengthsAsync(null);
            }).ContinueWith(t => CurrentDispatcher.Invoke(() =>
            {
                // A fault, a missing result or a status of 400 or higher shows E0070 and keeps the
                // current Lengths.
                if (t.IsFaulted || result == null || result.StatusCode >= 400)
                {
                    // 画面全体に対するエラーメッセージ
                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                    return;
                }
                // A null body or an empty list falls back to a new m_lengths, so bindings never
                // see null. Only the first entry is kept.
                Lengths = JsonConvert.DeserializeObject<List<m_lengths>>(result.ResponseBody)?.FirstOrDefault() ?? new m_lengths();
            }));
        }

        /// <summary>
        /// 要尺の保存処理
        /// </summary>
        private void Save()
        {
            // If validation fails, the messages from RegistValid are shown in an error box and
            // nothing is sent.
            if (!Lengths.IsRegistValid())
            {
                ShowMessage.ShowMessages(Lengths.RegistValid(), System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            var service = new MLengthsServices();
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                result = await service.PostLengths(Lengths);
            }).ContinueWith(t => CurrentDispatcher.Invoke(() =>
            {
                // On failure, E0033 is shown with "保存" as its argument and the edited values stay
                // on screen.
                if (t.IsFaulted || result == null || result.StatusCode >= 400)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "保存" });
                    return;
                }
                // After a successful post, the record is fetched again, so the screen shows what
                // the service now returns.
                Search();
            }));
        }
        #endregion
    }
}
