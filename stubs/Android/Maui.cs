// Stand-in for the Android half of Microsoft.Maui (MauiApplication, MauiAppCompatActivity,
// Platform.CurrentActivity) and for the platform parts plain net10.0 lacks: the main looper and
// its dispatcher, handlers that carry the MauiContext and take focus, and the app's file system.
using System.Collections.Concurrent;
using System.Reflection;
using Android;
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace Android.OS
{
    // The main thread's message queue: all that the app posts runs here, one piece at a time.
    public class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
        public static Looper MainLooper { get; private set; }

        public static void PrepareMainLooper() => SetSynchronizationContext(MainLooper = new Looper());
        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        // Runs what is posted until nothing more comes for the given time.
        public void RunUntilIdle(TimeSpan quiet)
        {
            while (queue.TryTake(out var work, quiet))
                work.Item1(work.Item2);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class PlatformExtensions
    {
        extension(Platform)
        {
            public static Activity CurrentActivity => Activity.Current;
        }
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) { }

        public static MauiApplication Current { get; private set; }
        public IServiceProvider Services { get; private set; }
        public IApplication Application { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            DispatcherProvider.SetCurrent(new LooperDispatcherProvider());
            typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [new AppFileSystem()]);
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            Application.Handler = new StubHandler(new MauiContext(Services));
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        IWindow window;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var context = new MauiContext(MauiApplication.Current.Services);
            window = MauiApplication.Current.Application.CreateWindow(new ActivationState(context));
            window.Handler = new StubHandler(context);
            window.Created();
            window.Activated();
            var page = ((IShellContentController)((Shell)window.Content).CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            foreach (var view in page.GetVisualTreeDescendants().OfType<View>().Where(v => v is Entry or Button))
                view.Handler = new StubHandler(context);
            ((IPageController)page).SendAppearing();
        }

        // The window is destroyed and its page taken off the screen, so the page unloads.
        protected override void OnDestroy()
        {
            window.Destroying();
            ((Window)window).Page = null;
        }
    }

    // A handler with no platform view: it carries the MauiContext, gives focus to its view and
    // ends the activity when the application is told to terminate.
    public class StubHandler(IMauiContext context) : IViewHandler
    {
        static IView focused;

        public IMauiContext MauiContext => context;
        public IElement VirtualView { get; private set; }
        IView IViewHandler.VirtualView => VirtualView as IView;
        public object PlatformView => null;
        public object ContainerView => null;
        public bool HasContainer { get; set; }

        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = view;
        /// <summary>
        /// Ignores property updates and measures every view as zero size, unlike MAUI's handlers,
        /// which push each change to a native view.
        /// </summary>
        public void UpdateValue(string property) { }
        public void DisconnectHandler() => VirtualView = null;
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }

        public void Invoke(string command, object args)
        {
            if (args is FocusRequest request)
            {
                if (focused != null)
                    focused.IsFocused = false;
                focused = (IView)VirtualView;
                focused.IsFocused = true;
                request.TrySetResult(true);
            }
            else if (command == "Terminate")
                Activity.Current.Finish();
        }
    }

    class AppFileSystem : IFileSystem
    {
        public string AppDataDirectory => Directory.CreateDirectory(AndroidDevice.DataDir).FullName;
        /// <summary>
        /// Throws NotSupportedException, whereas MAUI's FileSystem.CacheDirectory returns the app's
        /// cache folder.
        /// </summary>
        public string CacheDirectory => throw new NotSupportedException();
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new NotSupportedException();
        public Task<bool> AppPackageFileExistsAsync(string filename) => throw new NotSupportedException();
    }

    class LooperDispatcherProvider : IDispatcherProvider
    {
        public IDispatcher GetForCurrentThread() => SynchronizationContext.Current is Looper looper ? new LooperDispatcher(looper) : null;
    }

    class LooperDispatcher(Looper looper) : IDispatcher
    {
        public bool IsDispatchRequired => SynchronizationContext.Current != looper;

        public bool Dispatch(Action action)
        {
            looper.Post(_ => action(), null);
            return true;
        }

        /// <summary>
        /// Delayed dispatch and timers throw NotSupportedException here; MAUI's Android dispatcher
        /// supports both.
        /// </summary>
        public bool DispatchDelayed(TimeSpan delay, Action action) => throw new NotSupportedException();
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}
