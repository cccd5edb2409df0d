/*
 * Window that ends the whole app whenever it loses focus, moves to the background or stops.
 */
namespace AwesomeTVFree2
{
    public class AtvWindow : Microsoft.Maui.Controls.Window
    {
        public AtvWindow() : base() { }
        /// <summary>
        /// App.CreateWindow uses this overload with the shell as the root page.
        /// </summary>
        public AtvWindow(Microsoft.Maui.Controls.Page page) : base(page) { }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // The base handler runs first so the window's Deactivated event still fires before the
            // app quits.
            Microsoft.Maui.Controls.Application.Current.Quit();
        }

        protected override void OnBackgrounding(Microsoft.Maui.IPersistedState state)
        {
            base.OnBackgrounding(state);
            Microsoft.Maui.Controls.Application.Current.Quit();
        }
        protected override void OnStopped()
        {
            base.OnStopped();
            Microsoft.Maui.Controls.Application.Current.Quit();
        }
    }
}
