#pragma warning disable 1591

namespace PeldeRel.Views {
    
    
    /// <summary>
    /// F_3Window
    /// </summary>
    public partial class F_3Window : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        internal System.Windows.Controls.Image HelpImage;
        
        
        internal System.Windows.Controls.Primitives.Popup HelpPopup;
        
        
        internal PeldeRel.Controls.XamComboEditorEx searchCondition;
        
        
        internal System.Windows.Controls.Expander Search;
        
        
        internal CSharpControls.Wpf.ToggleSwitch UnorderdToggle;
        
        
        internal System.Windows.Controls.Image NotOrderImage;
        
        
        internal System.Windows.Controls.Primitives.Popup NotOrderPopup;
        
        
        internal System.Windows.Controls.Expander Detail;
        
        
        internal System.Windows.Controls.Button AllCheckOnButton;
        
        
        internal System.Windows.Controls.Button AllCheckOffButton;
        
        
        internal System.Windows.Controls.Button ClearButton;
        
        
        internal System.Windows.Controls.ToolTip ClearToolTip;
        
        
        internal Infragistics.Windows.DataPresenter.XamDataGrid XDG;
        
        
        internal System.Windows.Controls.CheckBox checkBoxPurchaseNameColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxPropertyColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxPurchaseManageCodeColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxSupplierCodeColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxSupplierNameColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxOwnStaffNameColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxStatusColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxOrderStatusColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxOrderTotalAmountColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxPurchaseTotalAmountColumnVisibility;
        
        
        internal System.Windows.Controls.CheckBox checkBoxStatusDateColumnVisibility;
        
        
        internal System.Windows.Controls.Button buttonOpenDetail;
        
        
        internal System.Windows.Controls.Button buttonOpenElectronic;
        
        
        internal System.Windows.Controls.Label lastupdater;
        
        
        internal System.Windows.Controls.ContextMenu ReportListMenu;
        
        
        internal System.Windows.Controls.ContextMenu ReportMenu;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/CotonaviBrowser;component/views/f_3window.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 10 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            ((PeldeRel.Views.F_3Window)(target)).Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.HelpImage = ((System.Windows.Controls.Image)(target));
            
            #line 21 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            this.HelpImage.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HelpImage_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 3:
            this.HelpPopup = ((System.Windows.Controls.Primitives.Popup)(target));
            return;
            case 4:
            this.searchCondition = ((PeldeRel.Controls.XamComboEditorEx)(target));
            return;
            case 5:
            this.Search = ((System.Windows.Controls.Expander)(target));
            
            #line 46 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            this.Search.Collapsed += new System.Windows.RoutedEventHandler(this.SearchCollapsed);
            
            #line default
            #line hidden
            return;
            case 6:
            this.UnorderdToggle = ((CSharpControls.Wpf.ToggleSwitch)(target));
            return;
            case 7:
            this.NotOrderImage = ((System.Windows.Controls.Image)(target));
            
            #line 118 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            this.NotOrderImage.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.NotOrderImage_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 8:
            this.NotOrderPopup = ((System.Windows.Controls.Primitives.Popup)(target));
            return;
            case 9:
            this.Detail = ((System.Windows.Controls.Expander)(target));
            
            #line 137 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            this.Detail.Expanded += new System.Windows.RoutedEventHandler(this.DetailExpanded);
            
            #line default
            #line hidden
            return;
            case 10:
            this.AllCheckOnButton = ((System.Windows.Controls.Button)(target));
            return;
            case 11:
            this.AllCheckOffButton = ((System.Windows.Controls.Button)(target));
            return;
            case 12:
            this.ClearButton = ((System.Windows.Controls.Button)(target));
            
            #line 142 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            this.ClearButton.Click += new System.Windows.RoutedEventHandler(this.ClearButton_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.ClearToolTip = ((System.Windows.Controls.ToolTip)(target));
            return;
            case 14:
            this.XDG = ((Infragistics.Windows.DataPresenter.XamDataGrid)(target));
            
            #line 203 "..\..\..\..\..\..\KsCloudBrowser\Views\F_3Window.xaml"
            this.XDG.FieldPositionChanged += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.FieldPositionChangedEventArgs>(this.XamDataPresenter1_FieldPositionChanged);
            
            #line default
            #line hidden
            return;
            case 15:
            this.checkBoxPurchaseNameColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 16:
            this.checkBoxPropertyColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 17:
            this.checkBoxPurchaseManageCodeColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 18:
            this.checkBoxSupplierCodeColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 19:
            this.checkBoxSupplierNameColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 20:
            this.checkBoxOwnStaffNameColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 21:
            this.checkBoxStatusColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 22:
            this.checkBoxOrderStatusColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 23:
            this.checkBoxOrderTotalAmountColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 24:
            this.checkBoxPurchaseTotalAmountColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 25:
            this.checkBoxStatusDateColumnVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 26:
            this.buttonOpenDetail = ((System.Windows.Controls.Button)(target));
            return;
            case 27:
            this.buttonOpenElectronic = ((System.Windows.Controls.Button)(target));
            return;
            case 28:
            this.lastupdater = ((System.Windows.Controls.Label)(target));
            return;
            case 29:
            this.ReportListMenu = ((System.Windows.Controls.ContextMenu)(target));
            return;
            case 30:
            this.ReportMenu = ((System.Windows.Controls.ContextMenu)(target));
            return;
            }
            this._contentLoaded = true;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
    }
}

#pragma warning restore 1591
