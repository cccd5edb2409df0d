/*
 * Builds the MAUI app with the Community Toolkit and its MediaElement, and registers the shell,
 * page, view model and services as singletons, so the view model and DownloadService are handed
 * one shared HttpClient, and the view model one AuthService, DownloadService, PlaylistService and
 * StorageService.
 */
using AwesomeTVFree2.Services;
using AwesomeTVFree2.Services.Network;
using AwesomeTVFree2.Services.Persistence;
using AwesomeTVFree2.Services.Video;
using AwesomeTVFree2.ViewModels;
using CommunityToolkit.Maui;

namespace AwesomeTVFree2;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseMauiCommunityToolkitMediaElement();

        builder.Services.AddSingleton<AppShell>();
        builder.Services.AddSingleton<MainPage>();
        builder.Services.AddSingleton<MainPageViewModel>();
        builder.Services.AddSingleton<AuthService>();
        builder.Services.AddSingleton<HttpClient>();
        builder.Services.AddSingleton<DownloadService>();
        builder.Services.AddSingleton<PlaylistService>();
        builder.Services.AddSingleton<StorageService>();

        return builder.Build();
    }
}
