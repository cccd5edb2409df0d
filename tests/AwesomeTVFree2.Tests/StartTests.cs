/*
 * Checks the start screen, key handling in the activity, and quitting, each on a fresh Television.
 */
using Android.Views;
using AndroidHost;
using AwesomeTVFree2.ViewModels;

namespace AwesomeTVFree2.Tests;

public class StartTests : TvTest
{
    [Fact]
    public void StartShowsPromoStreamListsVersionAndTime()
    {
        var tv = new Television(Server);

        Assert.IsType<MainPageViewModel>(Assert.IsType<MainPage>(tv.Page).BindingContext);
        var screen = tv.Screen();
        Assert.Contains("Fast VPN ready", screen);
        Assert.Contains("> Poland\n  Germany\n  Italy", screen);
        Assert.Contains("Version 8", screen);
        Assert.Contains(DateTime.Now.ToString("HH:"), screen);
    }

    [Fact]
    public void KeysReachThePageAndOnlyHandledOnesStopThere()
    {
        var tv = new Television(Server);

        // OnKeyDown returns true when the page handled the key, but the move itself shows only
        // after Settle.
        Assert.True(tv.Activity.OnKeyDown(Keycode.DpadRight, new KeyEvent(KeyEventActions.Down, Keycode.DpadRight)));
        // A key code the page does not handle returns false.
        Assert.False(tv.Activity.OnKeyDown((Keycode)66, new KeyEvent(KeyEventActions.Down, (Keycode)66)));
        tv.Settle();
        Assert.Contains("> Germany", tv.Screen());
    }

    [Fact]
    public void HomeQuitsAndStopsThePlayerAndLeavingQuits()
    {
        var tv = new Television(Server);
        // Home while a channel plays finishes the activity and stops the player.
        var screen = Run(tv, "center", "right", "center", "home");
        Assert.True(tv.Activity.IsFinishing);
        Assert.Contains("Player: Stopped", screen);

        tv = new Television(Server);
        // Leaving the app finishes the activity too.
        tv.Do("leave");
        Assert.True(tv.Activity.IsFinishing);
    }
}
