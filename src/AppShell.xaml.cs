/*
 * Navigation shell whose layout comes from XAML, loaded by InitializeComponent.
 */
using Microsoft.Maui.Controls.Xaml;

namespace AwesomeTVFree2
{
    public partial class AppShell : Microsoft.Maui.Controls.Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
