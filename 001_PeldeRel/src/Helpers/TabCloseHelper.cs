/*
 * Closes tabs in the shared ViewModelBase.Tabs collection, asking first when a tab is mid-edit.
 * checkEditingTab acts only on window names starting with one of a fixed set of prefixes and tells
 * the caller whether closing was refused; FixedReportClose removes the "Z_6_2" tab with no check.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using System;
using System.Windows.Controls;
using System.Windows.Forms;

/// <summary>
/// タブを閉じるとき、対象画面の修正状態をチェック用のクラスです。
/// </summary>
/// 
namespace PeldeRel.Helpers
{
    public static class TabCloseHelper
    {
        /// <summary>
        /// 現在のタブの修正状態をチェック
        /// </summary>
        /// 
        /// <returns>
        /// 「いいえ」ボタン押下状態  trueを返却
        /// それ以外  falseを返却
        /// </returns>
        /// 
        public static bool checkEditingTab(string windowName)
        {
            bool closedWindow = false;
            //特定のタブ名の場合
            if (windowName.StartsWith("Y_1_2_2") || windowName.StartsWith("Y_1_3_2") || windowName.StartsWith("Y_1_5_2") || windowName.StartsWith("Y_1_6_2") || windowName.StartsWith("Y_2_1_2") || windowName.StartsWith("Y_3_1_2") || windowName.StartsWith("D_6_2") || windowName.StartsWith("E_3_1") || windowName.StartsWith("E_4_2") || windowName.StartsWith("G_6_2") || windowName.StartsWith("Y_1_2_2") || windowName.StartsWith("Y_1_3_2") || windowName.StartsWith("Y_2_1_2") )
            {
                int index = -1;
                //対象のタブを検索
                for (int i = ViewModelBase.Tabs.Count - 1; i >= 0; i--)
                {
                    // A tab matches by the exact name or by the name followed by "_"; the search
                    // runs from the end, so the most recently added match is handled.
                    if (windowName == ViewModelBase.Tabs[i].Name || ViewModelBase.Tabs[i].Name == windowName + "_")
                    {
                        index = i;
                        closedWindow = true;
                        break;
                    }
                }
                // A matching prefix with no open tab means nothing to close, and the caller gets
                // false.
                if (index == -1)
                {
                    return false;
                }
                //対象タブの画面
                System.Windows.Controls.UserControl selectTab = (System.Windows.Controls.UserControl)ViewModelBase.Tabs[index].Content;
                // The tab's content must be a UserControl whose DataContext is a ViewModelBase, or
                // the cast throws out of the method.
                if (((ViewModelBase)selectTab.DataContext).IsEditing())
                {
                    ViewModelBase.Tabs[index].IsSelected = true;
                    // The tab is brought to the front before the dialog so the user sees which
                    // screen is meant; No returns true and keeps the tab, any other answer removes
                    // it.
                    if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) == DialogResult.No)
                    {
                        return true;
                    }
                    ViewModelBase.Tabs.RemoveAt(index);
                    return false;
                }
                else if(closedWindow)
                {
                    // A tab that is not being edited is removed without asking.
                    ViewModelBase.Tabs.RemoveAt(index);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the last tab named "Z_6_2" and returns true, or returns false when none is open.
        /// </summary>
        public static bool FixedReportClose()
        {
            int index = -1;
            for (int i = ViewModelBase.Tabs.Count - 1; i >= 0; i--)
            {
                if (ViewModelBase.Tabs[i].Name == "Z_6_2")
                {
                    index = i;
                    break;
                }
            }
            if(index != -1)
            {
                ViewModelBase.Tabs.RemoveAt(index);
                return true;
            }
            return false;
        }
    }
}
