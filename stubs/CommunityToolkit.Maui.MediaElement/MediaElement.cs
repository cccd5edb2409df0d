// Stand-in for CommunityToolkit.Maui and its MediaElement (not served for plain net10.0). The
// player decodes no video: on a new source it reports Opening, requests the address, then
// Buffering and Playing, or Failed. EventToCommandBehavior and the builder calls work as the real ones.
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged in this stub, while the real call registers the toolkit's
        /// handlers and services.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
        public static MauiAppBuilder UseMauiCommunityToolkitMediaElement(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum MediaElementState { None, Opening, Buffering, Playing, Paused, Stopped, Failed }

    public class MediaStateChangedEventArgs(MediaElementState previousState, MediaElementState newState) : EventArgs
    {
        public MediaElementState PreviousState => previousState;
        public MediaElementState NewState => newState;
    }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class KeyboardExtensions
    {
        // A TV has no soft keyboard.
        public static bool IsSoftKeyboardShowing(this Microsoft.Maui.ITextInput targetView) => false;
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class MediaSource
    {
        public Uri Uri { get; private init; }
        public static MediaSource FromUri(string uri) => new() { Uri = new Uri(uri) };
        public override string ToString() => Uri.ToString();
    }

    public class MediaElement : View
    {
        static readonly HttpClient http = new();

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement),
            propertyChanged: (bindable, _, source) => ((MediaElement)bindable).Open((MediaSource)source));

        public MediaSource Source
        {
            get => (MediaSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay { get; set; }
        public MediaElementState CurrentState { get; private set; }
        public event EventHandler<MediaStateChangedEventArgs> StateChanged;

        public void Stop() => Report(MediaElementState.Stopped);

        async void Open(MediaSource source)
        {
            if (source == null)
                return;
            Report(MediaElementState.Opening);
            try
            {
                using var response = await http.GetAsync(source.Uri, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                Report(MediaElementState.Failed);
                return;
            }
            Report(MediaElementState.Buffering);
            Report(AutoPlay ? MediaElementState.Playing : MediaElementState.Paused);
        }

        void Report(MediaElementState state)
        {
            var previous = CurrentState;
            CurrentState = state;
            StateChanged?.Invoke(this, new MediaStateChangedEventArgs(previous, state));
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    // Runs Command whenever the attached view raises the event named EventName.
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string EventName { get; set; }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += (_, _) => BindingContext = bindable.BindingContext;
            var eventInfo = bindable.GetType().GetEvent(EventName);
            eventInfo.AddEventHandler(bindable, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, nameof(OnEvent)));
        }

        void OnEvent(object sender, EventArgs e)
        {
            if (Command?.CanExecute(null) == true)
                Command.Execute(null);
        }
    }
}
