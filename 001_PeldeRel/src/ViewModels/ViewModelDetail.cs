using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Detail-screen base that tracks whether the screen is still initialising.
    /// </summary>
    public class ViewModelDetail : ViewModelBase
    {
        /// <summary>
        /// Starts as true for each new instance.
        /// </summary>
        public bool IsInitialize { get; set; } = true;
    }
}
