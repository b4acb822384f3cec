// Stand-in for CSharpControls.Wpf (CSharpControls.Wpf.ToggleSwitch). Not the real library: an
// on/off switch built on the WPF ToggleButton, so a click flips IsChecked and it looks like a
// toggle button.
using System.Windows.Controls.Primitives;

namespace CSharpControls.Wpf
{
    /// <summary>On/off switch; <c>IsChecked</c> is its state.</summary>
    public class ToggleSwitch : ToggleButton
    {
    }
}
