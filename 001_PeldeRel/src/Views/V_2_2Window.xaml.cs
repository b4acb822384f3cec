/*
 * Dialog window whose close can be stopped by its view model. On Closing, it casts the DataContext
 * to DialogViewModelBase and cancels the close when DialogClosing returns false.
 */
namespace PeldeRel.Views
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using PeldeRel.Infrastructures;

    /// <summary>
    /// V_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class V_2_2Window : Window
    {
        public V_2_2Window()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        private object vm
        {
            get { return this.DataContext; }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A DataContext of any other type makes the cast throw, and a null DataContext gives a
            // NullReferenceException.
            e.Cancel = !((DialogViewModelBase)vm).DialogClosing();
        }
    }
}
