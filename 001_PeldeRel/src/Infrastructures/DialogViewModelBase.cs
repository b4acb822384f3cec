/*
 * Base class for dialog view models. A dialog records its result on ReturnModel and closes through
 * the Livet messenger, and the window's closing handler asks DialogClosing whether unsaved edits
 * may be dropped. Subclasses override IsEditing and ClearClick to supply their own edit check and
 * clearing.
 */
using Livet.Messaging.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using System.Windows.Forms;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// ダイアログ画面のViewModel基底クラス
    /// </summary>
    public class DialogViewModelBase : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogViewModelBase()
        {
            // Created in the constructor so that DialogClose can write ReturnCode on any instance.
            ReturnModel = new CommonPageDataCollection();
        }

        /// <summary>
        /// ダイアログを閉じます。戻り値はReturnModel.ReturnCodeに設定されます。
        /// </summary>
        /// <param name="param">戻り値</param>
        public virtual void DialogClose(ReturnType param = ReturnType.Close)
        {
            // Stored as a plain number, so callers compare it with 0, 1, 5, 9 and so on. With no
            // argument it is 9 (Close).
            ReturnModel.ReturnCode = (int)param;
            // The result is set before the close message is raised, so it is already in place when
            // the caller reads ReturnModel after the window closes.
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
        }

        /// <summary>
        /// 検索条件のクリア
        /// </summary>
        /// <param name="model">イベント情報</param>
        protected virtual void ClearClick(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
        }

        /// <summary>
        /// クリアボタン（ClearCommand）から画面ごとのClearClickを呼びます。
        /// </summary>
        /// <param name="model">イベント情報</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The clear command reaches ClearClick, whose default passes control back to the base
            // ClearClickAsync. A subclass that overrides ClearClick replaces the base clearing
            // unless it calls base.
            ClearClick(model);
        }

        /// <summary>
        /// 編集されているか確認
        /// </summary>
        /// <returns>編集があるか</returns>
        protected new virtual bool IsEditing()
        {
            // Declared with new, so it hides the base IsEditing. DialogClosing calls this version,
            // which means dialogs must override this method.
            return false;
        }

        /// <summary>
        /// ウィンドウが閉じられる時の処理。編集中の場合は破棄してよいか確認します。
        /// </summary>
        /// <returns>閉じてよい場合はtrue</returns>
        public bool DialogClosing()
        {
            if (IsEditing())
            {
                // Closing is refused only when the user answers No; any other answer lets the
                // window close.
                return ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) != DialogResult.No;
            }
            return true;
        }
    }
}
