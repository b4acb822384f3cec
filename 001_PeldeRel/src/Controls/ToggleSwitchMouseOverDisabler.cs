/*
 * Provides an attached bool property that, once set to true on a Control, waits for its Loaded
 * event and then empties the MouseOver animation of its template. The handler finds the template's
 * root element, looks in its CommonStates group for the MouseOver state and gives that state an
 * empty Storyboard, so hovering animates nothing. Setting the property back to false neither
 * undoes the change nor detaches the Loaded handler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeldeRel.Controls
{
    public static class ToggleSwitchMouseOverDisabler
    {
        public static readonly DependencyProperty DisableMouseOverProperty =
            DependencyProperty.RegisterAttached("DisableMouseOver", typeof(bool), typeof(ToggleSwitchMouseOverDisabler), 
                new PropertyMetadata(false, OnDisableMouseOverChanged));

        public static bool GetDisableMouseOver(DependencyObject obj)
        {
            return (bool)obj.GetValue(DisableMouseOverProperty);
        }

        public static void SetDisableMouseOver(DependencyObject obj, bool value)
        {
            obj.SetValue(DisableMouseOverProperty, value);
        }

        private static void OnDisableMouseOverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Control control && (bool)e.NewValue)
            {
                // Work is deferred to Loaded because the template's visual children exist only
                // after it has been applied.
                control.Loaded += Control_Loaded;
            }
        }

        private static void Control_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception here is swallowed, so the control keeps its normal hover look; for
            // example, GetChild throws when the control has no visual child.
            try
            {
                if (sender is Control control)
                {
                    if (VisualTreeHelper.GetChild(control, 0) is FrameworkElement frameworkRoot)
                    {
                        // Visual state groups are declared on the template root, not on the
                        // control itself, so they are read from the first child.
                        System.Collections.IList groups = VisualStateManager.GetVisualStateGroups(frameworkRoot);
                        foreach (VisualStateGroup stateGroup in groups)
                        {
                            if (stateGroup.Name == "CommonStates")
                            {
                                VisualState mouseOverState = 
                                    stateGroup.States.OfType<VisualState>().FirstOrDefault(s => s.Name == "MouseOver");

                                if (mouseOverState != null)
                                {
                                    // An empty storyboard rather than removing the state keeps the
                                    // state name valid for GoToState calls while doing nothing
                                    // visible.
                                    mouseOverState.Storyboard = new Storyboard();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
