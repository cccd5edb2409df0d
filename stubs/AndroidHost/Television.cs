// Stand-in for the Android TV that runs the app: it starts MainApplication and MainActivity as
// Android would, presses the remote's keys, types into the focused entry, taps buttons and
// reads the screen back as text.
using System.Diagnostics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AwesomeTVFree2;
using AwesomeTVFree2.Services;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls;

namespace AndroidHost;

public class Television
{
    static readonly Dictionary<string, Keycode> Keys = new()
    {
        ["up"] = Keycode.DpadUp, ["down"] = Keycode.DpadDown, ["left"] = Keycode.DpadLeft, ["right"] = Keycode.DpadRight,
        ["center"] = Keycode.DpadCenter, ["back"] = Keycode.Back, ["home"] = Keycode.Home
    };

    public MainActivity Activity { get; } = new();

    public Television(string server)
    {
        AuthService.ServerUrl = server;
        Looper.PrepareMainLooper();
        new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
        Activity.PerformCreate(null);
        Page = Shell.Current.CurrentPage;
        animations = Page.Window.Handler.MauiContext.Services.GetRequiredService<IAnimationManager>();
        Settle();
    }

    public Page Page { get; }
    readonly IAnimationManager animations;

    // Runs one typed command and returns the screen once the page has settled.
    public string Do(string command)
    {
        var (verb, text) = command.Split(' ', 2) is [var v, var t] ? (v, t) : (command, "");
        if (Keys.TryGetValue(verb, out var key))
            Activity.OnKeyDown(key, new KeyEvent(KeyEventActions.Down, key));
        else if (verb == "type" && Views<Entry>().FirstOrDefault(e => e.IsFocused) is { } entry)
            entry.Text = text;
        else if (verb == "tap" && Views<Button>().FirstOrDefault(b => b.Text == text && b.IsVisible) is IButtonController button)
            button.SendClicked();
        else if (verb == "leave")
            ((IWindow)Page.Window).Deactivated();
        else
            return $"Can't do \"{command}\": the commands are up down left right center back home, type TEXT (into the focused entry), tap TEXT (a button), leave.";
        Settle();
        return Screen();
    }

    // Runs the app's work until nothing is posted for a while, no command of the page's view
    // model runs, no HTTP request is under way and no animation moves.
    public void Settle()
    {
        do Looper.MainLooper.RunUntilIdle(TimeSpan.FromMilliseconds(200));
        while (requests > 0 || animations.Ticker.IsRunning || Page.BindingContext.GetType().GetProperties()
            .Select(p => p.GetValue(Page.BindingContext)).OfType<IAsyncRelayCommand>().Any(c => c.IsRunning));
    }

    static int requests;

    static Television() => ActivitySource.AddActivityListener(new ActivityListener
    {
        ShouldListenTo = source => source.Name == "System.Net.Http",
        Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
        ActivityStarted = _ => Interlocked.Increment(ref requests),
        ActivityStopped = _ => Interlocked.Decrement(ref requests)
    });

    IEnumerable<T> Views<T>() => Page.GetVisualTreeDescendants().OfType<T>();

    // The text of every visible label, entry, button and list (selected or focused marked with >),
    // and what the player plays.
    public string Screen()
    {
        var lines = new List<string>();
        Read(Page, lines);
        return string.Join('\n', lines);
    }

    static void Read(IVisualTreeElement element, List<string> lines)
    {
        if (element is VisualElement { IsVisible: false } or VisualElement { Opacity: 0 })
            return;
        var mark = element is VisualElement { IsFocused: true } ? "> " : "";
        switch (element)
        {
            case Label label when !string.IsNullOrEmpty(label.Text):
                lines.Add(label.Text);
                break;
            case Entry entry:
                lines.Add($"{mark}[{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]");
                break;
            case Button button:
                lines.Add($"{mark}({button.Text})");
                break;
            case MediaElement player:
                lines.Add($"Player: {player.CurrentState} {player.Source}");
                break;
            case SelectableItemsView list:
                foreach (var item in list.ItemsSource)
                {
                    var view = (View)list.ItemTemplate.CreateContent();
                    view.BindingContext = item;
                    var texts = new List<string>();
                    Read(view, texts);
                    lines.Add((item == list.SelectedItem ? "> " : "  ") + string.Join(' ', texts));
                }
                return;
        }
        foreach (var child in element.GetVisualChildren())
            Read(child, lines);
    }
}
