namespace VeltaZa.SceneViewer.Windows {
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class UnhandledExceptionWindow : System.Windows.Window {
        
        public UnhandledExceptionWindow() {
            this.InitializeComponent();
        }
        
        public string AdditionalInformation {
            get {
                return AdditionalDetails.Text;
            }
            set {
                AdditionalDetails.Text = value;
            }
        }
        
        private void expander_Expanded(object sender, RoutedEventArgs e) {
            Expander.Header = Application.Current.TryFindResource("unhandledExceptionWindow_Expander_LessInfo");
            scrollViewer.Visibility = Visibility.Visible;
        }
        
        private void expander_Collapsed(object sender, RoutedEventArgs e) {
            Expander.Header = Application.Current.TryFindResource("unhandledExceptionWindow_Expander_MoreInfo");
            scrollViewer.Visibility = Visibility.Collapsed;
        }
        
        private void OkButtonClickHandler(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
