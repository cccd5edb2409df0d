/*
 * Starts the app by loading its XAML resources and opening a window around the navigation shell.
 */
using Microsoft.Maui.Controls.Xaml;

namespace AwesomeTVFree2
{
    public partial class App : Microsoft.Maui.Controls.Application
	{
		public App()
		{
			InitializeComponent();
		}


        protected override Microsoft.Maui.Controls.Window CreateWindow(Microsoft.Maui.IActivationState? activationState)
        {
            // Every call builds a new quitting window and shell.
            return new AtvWindow(new AppShell());
        }
    }
}
