using Android.App;
using Android.Content;
using Android.Views;
using AwesomeTVFree2.Services;

namespace AwesomeTVFree2;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true)]
public class MainActivity : MauiAppCompatActivity
{
    /// <summary>
    /// Hands each remote key to the current page; a key the page handles goes no further.
    /// </summary>
    public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
    {
        if (Shell.Current?.CurrentPage is IPageKeyDown page && page.OnPageKeyDown(keyCode, e))
            return true;
        return base.OnKeyDown(keyCode, e);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
        base.OnActivityResult(requestCode, resultCode, data);
        apkInstallHelper.OnActivityResult(requestCode);
    }
}
