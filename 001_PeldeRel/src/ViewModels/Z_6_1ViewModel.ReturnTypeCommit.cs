using PeldeRel.Enums;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel
    {
        /// <summary>
        /// メール送信画面（M_3）の確定時の戻り値
        /// </summary>
        private const int ReturnTypeCommit = (int)SystemSettingEnum.ReturnType.Commit;
    }
}
