/*
 * A progress window whose bar resets to 0 on showing and fills to 100 on hiding, and which can be
 * hidden but not closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace VeltaZa.SceneViewer.Windows
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
		/// <summary>
		/// Passes straight through to the bar, so it needs no dependency property.
		/// </summary>
		public bool IsIndeterminate { get { return pb.IsIndeterminate; } set { pb.IsIndeterminate = value; } }
		/// <summary>
		/// Registered as an int with a default of 0.
		/// </summary>
		public static readonly DependencyProperty ProgressPercentageProperty = 
			DependencyProperty.Register( "ProgressPercentage" , typeof(int) , typeof(ProgressWindow) , new UIPropertyMetadata(0) );

		public int ProgressPercentage
		{
			get { return (int) GetValue(ProgressPercentageProperty); }
			set { SetValue( ProgressPercentageProperty , value ); }
		}

		public ProgressWindow()
        {
            InitializeComponent();
		}

		private void OnVisibilityChanged( object sender , DependencyPropertyChangedEventArgs e )
		{
			// Switches on the window's own Visibility, not on the event arguments.
			switch ( Visibility )
			{
				case System.Windows.Visibility.Collapsed:
				case System.Windows.Visibility.Hidden:
					pb.Value = 100;
					break;
				case System.Windows.Visibility.Visible:
					pb.Value = 0;
					break;
			}
		}

		protected override void OnClosing( CancelEventArgs e )
		{
			base.OnClosing( e );
			// Cancelling every close keeps this instance reusable; callers dismiss it by hiding.
			e.Cancel = true;
		}
	}
}
