/*
 * Lets a page handle an Android key press, given its key code and event.
 */
using Android.Views;

namespace AwesomeTVFree2;

public interface IPageKeyDown
{
     public bool OnPageKeyDown(Keycode keyCode, KeyEvent e);

}
