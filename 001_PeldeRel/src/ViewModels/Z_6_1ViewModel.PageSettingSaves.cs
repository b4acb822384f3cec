/*
 * Copies the dialog's current choices from Model, plus this view model's CurrentRow, into one
 * named section of SettingManager.Config, and then calls SettingManager.Save. Each Save method
 * targets exactly one section, such as Setting_C_2 or Setting_L_2, and copies only the fields that
 * section has. Every method writes the honorific title, department, print seal, custom template
 * flag and CurrentRow, and every method ends with Save. All of them share two inputs: Model as the
 * source, and the single SettingManager.Config object as the target. Fields that Model holds but a
 * section lacks are not copied, and other sections are left untouched.
 */
using Infragistics.Controls.Charts;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet;
using Prism.Commands;
using System.Collections.Generic;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Z_6_1用のViewModel
    /// </summary>
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 直接法4-1A
        /// </summary>
        public void SaveC_2()
        {
            // Copies the widest field set in this group. It covers destination, honorific, sort,
            // order, single/multi, window, cover, item, deposit and completed-construction flags.
            // Each value is read from Model at call time, so the caller must have Model up to date
            // before calling.
            SettingManager.Config.Setting_C_2.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_C_2.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // The selected sort item is split into two stored fields: its Key goes to
            // SelectedSortItemKey and its Value to SelectedSortItemValue. When SelectedSortItem
            // holds no value, GetValueOrDefault gives the default pair instead of throwing, so
            // both fields are saved as their types' defaults, such as zero for a number or null
            // for a reference.
            SettingManager.Config.Setting_C_2.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_C_2.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            // Asc and Desc are stored as two separate flags exactly as Model holds them. This
            // method does not derive one from the other or check that only one is set.
            SettingManager.Config.Setting_C_2.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_C_2.Desc_IsChecked = Model.Desc_IsChecked;
            // Single and Multi are likewise copied as two independent flags, with no pairing logic
            // here.
            SettingManager.Config.Setting_C_2.Single_IsChecked = Model.Single_IsChecked;
            SettingManager.Config.Setting_C_2.Multi_IsChecked = Model.Multi_IsChecked;
            SettingManager.Config.Setting_C_2.ShowWindow_IsChecked = Model.ShowWindow_IsChecked;
            SettingManager.Config.Setting_C_2.ShowCover_IsChecked = Model.ShowCover_IsChecked;
            SettingManager.Config.Setting_C_2.ShowItem_IsChecked = Model.ShowItem_IsChecked;
            SettingManager.Config.Setting_C_2.ShowItemKaisou_IsChecked = Model.ShowItemKaisou_IsChecked;
            SettingManager.Config.Setting_C_2.ShowDepositAmount_IsChecked = Model.ShowDepositAmount_IsChecked;
            SettingManager.Config.Setting_C_2.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            SettingManager.Config.Setting_C_2.ShowCompleteConstruction_IsChecked = Model.ShowCompleteConstruction_IsChecked;
            SettingManager.Config.Setting_C_2.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_C_2.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_C_2.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            // The custom template row comes from this view model's own CurrentRow, not from Model.
            // Whatever row is current when Save is invoked is the one stored.
            SettingManager.Config.Setting_C_2.CustomTemplate_CurrentRow = CurrentRow;
            // Save comes last so that it runs only after every field above has been written into
            // Config.
            SettingManager.Save();
        }

        /// <summary>
        /// 直接法4-1B
        /// </summary>
        public void SaveC_3()
        {
            // Uses the same field set as SaveC_2, but drops the completed-construction flag. It
            // adds transfer information, receipt and payment due date flags, writing into
            // Setting_C_3 instead.
            SettingManager.Config.Setting_C_3.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_C_3.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // The sort pair is split into key and value the same way as in SaveC_2; an empty
            // selection stores the default key and value.
            SettingManager.Config.Setting_C_3.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_C_3.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_C_3.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_C_3.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_C_3.Single_IsChecked = Model.Single_IsChecked;
            SettingManager.Config.Setting_C_3.Multi_IsChecked = Model.Multi_IsChecked;
            SettingManager.Config.Setting_C_3.ShowWindow_IsChecked = Model.ShowWindow_IsChecked;
            SettingManager.Config.Setting_C_3.ShowCover_IsChecked = Model.ShowCover_IsChecked;
            SettingManager.Config.Setting_C_3.ShowItem_IsChecked = Model.ShowItem_IsChecked;
            SettingManager.Config.Setting_C_3.ShowItemKaisou_IsChecked = Model.ShowItemKaisou_IsChecked;
            SettingManager.Config.Setting_C_3.ShowDepositAmount_IsChecked = Model.ShowDepositAmount_IsChecked;
            SettingManager.Config.Setting_C_3.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            // These three flags (transfer information, receipt, payment due date) are what set the
            // C_3 section apart from C_2 in this file.
            SettingManager.Config.Setting_C_3.ShowTransferInformation_IsChecked = Model.ShowTransferInformation_IsChecked;
            SettingManager.Config.Setting_C_3.ShowReceipt_IsChecked = Model.ShowReceipt_IsChecked;
            SettingManager.Config.Setting_C_3.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_C_3.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_C_3.ShowPaymentDueDate_IsChecked = Model.ShowPaymentDueDate_IsChecked;
            SettingManager.Config.Setting_C_3.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            // CurrentRow is again taken from the view model at call time.
            SettingManager.Config.Setting_C_3.CustomTemplate_CurrentRow = CurrentRow;
            SettingManager.Save();
        }

        /// <summary>
        /// 直接法4-2A
        /// </summary>
        public void SaveD_1()
        {
            // Writes into Setting_D_1 and has no single/multi or cover flags. Next to the shared
            // sort and order fields, it stores the window, total amount, price amount and
            // in-charge flags.
            SettingManager.Config.Setting_D_1.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_D_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // An empty sort selection yields default key and value, as above.
            SettingManager.Config.Setting_D_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_D_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_D_1.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_D_1.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_D_1.ShowWindow_IsChecked = Model.ShowWindow_IsChecked;
            // Total amount and price amount are the two flags that D_1 shares with I_1 but not
            // with the C sections.
            SettingManager.Config.Setting_D_1.ShowTotalAmount_IsChecked = Model.ShowTotalAmount_IsChecked;
            SettingManager.Config.Setting_D_1.ShowPriceAmount_IsChecked = Model.ShowPriceAmount_IsChecked;
            SettingManager.Config.Setting_D_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            SettingManager.Config.Setting_D_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_D_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_D_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_D_1.CustomTemplate_CurrentRow = CurrentRow;
            // Persists after all of Setting_D_1 has been filled.
            SettingManager.Save();
        }

        /// <summary>
        /// 直接法4-2B
        /// </summary>
        public void SaveE_1()
        {
            // Uses the smallest field set that still carries destination, sort and order. SaveJ_2
            // and SaveK_1 copy exactly this same list of fields into their own sections.
            SettingManager.Config.Setting_E_1.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_E_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // Sort key and value are split here too, with defaults stored when nothing is
            // selected.
            SettingManager.Config.Setting_E_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_E_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_E_1.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_E_1.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_E_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            SettingManager.Config.Setting_E_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_E_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_E_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            // The template row is saved alongside the flags so that both land in Setting_E_1
            // before Save.
            SettingManager.Config.Setting_E_1.CustomTemplate_CurrentRow = CurrentRow;
            SettingManager.Save();
        }

        /// <summary>
        /// 直接法5-1A
        /// </summary>
        public void SaveI_1()
        {
            // Combines the C-style single/multi, window and cover flags with the D-style total and
            // price amount flags, and adds a deadline flag, all into Setting_I_1.
            SettingManager.Config.Setting_I_1.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_I_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // Same sort split; when SelectedSortItem is empty, both stored parts fall back to
            // their defaults.
            SettingManager.Config.Setting_I_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_I_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_I_1.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_I_1.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_I_1.Single_IsChecked = Model.Single_IsChecked;
            SettingManager.Config.Setting_I_1.Multi_IsChecked = Model.Multi_IsChecked;
            SettingManager.Config.Setting_I_1.ShowWindow_IsChecked = Model.ShowWindow_IsChecked;
            SettingManager.Config.Setting_I_1.ShowCover_IsChecked = Model.ShowCover_IsChecked;
            SettingManager.Config.Setting_I_1.ShowTotalAmount_IsChecked = Model.ShowTotalAmount_IsChecked;
            SettingManager.Config.Setting_I_1.ShowPriceAmount_IsChecked = Model.ShowPriceAmount_IsChecked;
            SettingManager.Config.Setting_I_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            // The deadline flag is written only by SaveI_1 and SaveI_2 in this file.
            SettingManager.Config.Setting_I_1.ShowDeadLine_IsChecked = Model.ShowDeadLine_IsChecked;
            SettingManager.Config.Setting_I_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_I_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_I_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_I_1.CustomTemplate_CurrentRow = CurrentRow;
            // Save follows the last assignment so that CurrentRow is included.
            SettingManager.Save();
        }

        /// <summary>
        /// 直接法5-1B
        /// </summary>
        public void SaveI_2()
        {
            // This is a shorter form of SaveI_1. It keeps the window and deadline flags but has no
            // single/multi, cover or amount flags.
            SettingManager.Config.Setting_I_2.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_I_2.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // Key and value of the sort item are stored separately, with defaults for an empty
            // selection.
            SettingManager.Config.Setting_I_2.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_I_2.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_I_2.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_I_2.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_I_2.ShowWindow_IsChecked = Model.ShowWindow_IsChecked;
            SettingManager.Config.Setting_I_2.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            SettingManager.Config.Setting_I_2.ShowDeadLine_IsChecked = Model.ShowDeadLine_IsChecked;
            SettingManager.Config.Setting_I_2.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_I_2.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_I_2.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_I_2.CustomTemplate_CurrentRow = CurrentRow;
            // Persists the Setting_I_2 values that were just written.
            SettingManager.Save();
        }

        /// <summary>
        /// 直接法5-2B
        /// </summary>
        public void SaveJ_2()
        {
            // Copies the same fields as SaveE_1 and SaveK_1, but into Setting_J_2, so each section
            // keeps its own saved choices.
            SettingManager.Config.Setting_J_2.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_J_2.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // The sort pair is split into key and value; no selection stores defaults.
            SettingManager.Config.Setting_J_2.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_J_2.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_J_2.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_J_2.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_J_2.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            SettingManager.Config.Setting_J_2.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_J_2.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_J_2.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_J_2.CustomTemplate_CurrentRow = CurrentRow;
            // Saved only after CurrentRow has been copied.
            SettingManager.Save();
        }

        /// <summary>
        /// 間接法1A
        /// </summary>
        public void SaveK_1()
        {
            // Same field list as SaveE_1 and SaveJ_2, written into Setting_K_1.
            SettingManager.Config.Setting_K_1.SelectedDistinationItem = Model.SelectedDistinationItem;
            SettingManager.Config.Setting_K_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // Same key/value split of the sort item, with a default pair when it is empty.
            SettingManager.Config.Setting_K_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key;
            SettingManager.Config.Setting_K_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;
            SettingManager.Config.Setting_K_1.Asc_IsChecked = Model.Asc_IsChecked;
            SettingManager.Config.Setting_K_1.Desc_IsChecked = Model.Desc_IsChecked;
            SettingManager.Config.Setting_K_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked;
            SettingManager.Config.Setting_K_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_K_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_K_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_K_1.CustomTemplate_CurrentRow = CurrentRow;
            // Save runs last, after every Setting_K_1 field above has been written.
            SettingManager.Save();
        }

        /// <summary>
        /// 納品請求A
        /// </summary>
        public void SaveF_1()
        {
            // Begins at the honorific title because the F and L sections store no destination,
            // sort or order fields. Only display flags and the template row are copied here.
            SettingManager.Config.Setting_F_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            // Brought-forward amount and tax amount are stored by all four F and L methods.
            SettingManager.Config.Setting_F_1.ShowBroughtForwardAmount_IsChecked = Model.ShowBroughtForwardAmount_IsChecked;
            SettingManager.Config.Setting_F_1.ShowTaxAmount_IsChecked = Model.ShowTaxAmount_IsChecked;
            SettingManager.Config.Setting_F_1.ShowTransferInformation_IsChecked = Model.ShowTransferInformation_IsChecked;
            // Own-company department priority and payment due date are stored only by the F
            // methods in this group.
            SettingManager.Config.Setting_F_1.ShowOwnCompanyDepartmentPriority_IsChecked = Model.ShowOwnCompanyDepartmentPriority_IsChecked;
            SettingManager.Config.Setting_F_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_F_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_F_1.ShowDetailedContent_IsChecked = Model.ShowDetailedContent_IsChecked;
            SettingManager.Config.Setting_F_1.ShowPaymentDueDate_IsChecked = Model.ShowPaymentDueDate_IsChecked;
            SettingManager.Config.Setting_F_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            // CurrentRow is copied last before Save, as in every method in this file.
            SettingManager.Config.Setting_F_1.CustomTemplate_CurrentRow = CurrentRow;
            SettingManager.Save();
        }

        /// <summary>
        /// 納品請求B
        /// </summary>
        public void SaveF_2()
        {
            // Copies the same fields as SaveF_1 but into Setting_F_2, so saving one of these
            // sections leaves the other's values as they were.
            SettingManager.Config.Setting_F_2.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            SettingManager.Config.Setting_F_2.ShowBroughtForwardAmount_IsChecked = Model.ShowBroughtForwardAmount_IsChecked;
            SettingManager.Config.Setting_F_2.ShowTaxAmount_IsChecked = Model.ShowTaxAmount_IsChecked;
            SettingManager.Config.Setting_F_2.ShowTransferInformation_IsChecked = Model.ShowTransferInformation_IsChecked;
            SettingManager.Config.Setting_F_2.ShowOwnCompanyDepartmentPriority_IsChecked = Model.ShowOwnCompanyDepartmentPriority_IsChecked;
            SettingManager.Config.Setting_F_2.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_F_2.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            // The detailed content flag is shared by the F and L sections only.
            SettingManager.Config.Setting_F_2.ShowDetailedContent_IsChecked = Model.ShowDetailedContent_IsChecked;
            SettingManager.Config.Setting_F_2.ShowPaymentDueDate_IsChecked = Model.ShowPaymentDueDate_IsChecked;
            SettingManager.Config.Setting_F_2.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_F_2.CustomTemplate_CurrentRow = CurrentRow;
            // Persists after all of Setting_F_2 has been filled.
            SettingManager.Save();
        }

        /// <summary>
        /// 請求明細A
        /// </summary>
        public void SaveL_1()
        {
            // Uses the F field set without the transfer information, own-company department
            // priority and payment due date flags, writing into Setting_L_1.
            SettingManager.Config.Setting_L_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            SettingManager.Config.Setting_L_1.ShowBroughtForwardAmount_IsChecked = Model.ShowBroughtForwardAmount_IsChecked;
            SettingManager.Config.Setting_L_1.ShowTaxAmount_IsChecked = Model.ShowTaxAmount_IsChecked;
            SettingManager.Config.Setting_L_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_L_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            // The detailed content flag is copied just like in the F methods.
            SettingManager.Config.Setting_L_1.ShowDetailedContent_IsChecked = Model.ShowDetailedContent_IsChecked;
            SettingManager.Config.Setting_L_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            SettingManager.Config.Setting_L_1.CustomTemplate_CurrentRow = CurrentRow;
            // Save follows the template row assignment.
            SettingManager.Save();
        }

        /// <summary>
        /// 請求明細B
        /// </summary>
        public void SaveL_2()
        {
            // Copies the same fields as SaveL_1, but targets Setting_L_2.
            SettingManager.Config.Setting_L_2.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem;
            SettingManager.Config.Setting_L_2.ShowBroughtForwardAmount_IsChecked = Model.ShowBroughtForwardAmount_IsChecked;
            SettingManager.Config.Setting_L_2.ShowTaxAmount_IsChecked = Model.ShowTaxAmount_IsChecked;
            SettingManager.Config.Setting_L_2.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked;
            SettingManager.Config.Setting_L_2.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked;
            SettingManager.Config.Setting_L_2.ShowDetailedContent_IsChecked = Model.ShowDetailedContent_IsChecked;
            SettingManager.Config.Setting_L_2.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked;
            // Like every section, L_2 stores the view model's CurrentRow rather than a Model
            // value.
            SettingManager.Config.Setting_L_2.CustomTemplate_CurrentRow = CurrentRow;
            // Save comes last, so the Setting_L_2 values written above are all in Config when it
            // runs.
            SettingManager.Save();
        }
    }
}
