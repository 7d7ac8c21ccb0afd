#pragma warning disable 1591

namespace VeltaZa.SceneViewer.Windows {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms.Integration;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class MainWindow : System.Windows.Window, System.IDisposable, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Menu menu;
        
        internal System.Windows.Controls.MenuItem FullScreen;
        
        internal System.Windows.Controls.MenuItem ControlsPannelMenu;
        
        internal System.Windows.Controls.MenuItem NavigationPannelMenu;
        
        internal System.Windows.Controls.MenuItem ShowFrame;
        
        internal System.Windows.Controls.MenuItem EnableShadows;
        
        internal System.Windows.Controls.MenuItem WorldBox;
        
        internal VeltaZa.SceneViewer.Controls.ViewpointsControl AvailableViews;
        
        internal System.Windows.Forms.Integration.WindowsFormsHost formsHost;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Viewer;component/windows/mainwindow.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            #line 27 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_OpenViewerFile);
            
            #line default
            #line hidden
                return;
            case 2:
            #line 34 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_CloseViewerFile);
            
            #line default
            #line hidden
                
            #line 34 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CanExecute_CloseViewerFile);
            
            #line default
            #line hidden
                return;
            case 3:
            #line 40 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_ExitViewer);
            
            #line default
            #line hidden
                return;
            case 4:
            #line 41 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_Reflection);
            
            #line default
            #line hidden
                return;
            case 5:
            #line 42 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_EnableShadows);
            
            #line default
            #line hidden
                return;
            case 6:
            #line 45 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_ToggleFullScreen);
            
            #line default
            #line hidden
                return;
            case 7:
            #line 49 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_Properties);
            
            #line default
            #line hidden
                return;
            case 8:
            #line 56 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_ControlPanel);
            
            #line default
            #line hidden
                return;
            case 9:
            #line 66 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.Executed_Help);
            
            #line default
            #line hidden
                return;
            case 10:
                this.menu = ((System.Windows.Controls.Menu)(target));
                return;
            case 11:
                this.FullScreen = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 12:
                this.ControlsPannelMenu = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 13:
                this.NavigationPannelMenu = ((System.Windows.Controls.MenuItem)(target));
            
            #line 88 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                this.NavigationPannelMenu.Click += new System.Windows.RoutedEventHandler(this.Click_NavigationPannel);
            
            #line default
            #line hidden
                return;
            case 14:
                this.ShowFrame = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 15:
                this.EnableShadows = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 16:
                this.WorldBox = ((System.Windows.Controls.MenuItem)(target));
            
            #line 102 "..\..\..\..\..\src\Viewer\Windows\MainWindow.xaml"
                this.WorldBox.Click += new System.Windows.RoutedEventHandler(this.Click_WorldBox);
            
            #line default
            #line hidden
                return;
            case 17:
                this.AvailableViews = ((VeltaZa.SceneViewer.Controls.ViewpointsControl)(target));
                return;
            case 18:
                this.formsHost = ((System.Windows.Forms.Integration.WindowsFormsHost)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
