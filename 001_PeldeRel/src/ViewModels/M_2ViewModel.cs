/*
 * Empty internal view model with only a parameterless constructor and no state.
 */
namespace PeldeRel.ViewModels
{
    internal class M_2ViewModel
    {
        #region Constructor
        public M_2ViewModel()
        {
        }
        #endregion Constructor
    }
}
