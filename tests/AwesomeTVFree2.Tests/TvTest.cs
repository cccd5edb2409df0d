using System.Net;
using System.Net.Sockets;
using Android;
using AndroidHost;
using AwesomeTVFree2.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AwesomeTVFree2.Tests;

/// <summary>
/// Each test starts the app on the stand-in TV, as AndroidHost does, against one TvServer on a
/// free local port, with an empty data folder of its own.
/// </summary>
public abstract class TvTest
{
    protected static readonly string Server = StartServer();

    protected TvTest()
    {
        AndroidDevice.DataDir = Directory.CreateTempSubdirectory().FullName;
        AndroidDevice.InstallsAllowed = false;
        AndroidDevice.UserAllowsInstalls = true;
        AndroidDevice.Started.Clear();
        VersionStoreService.Version = 8;
    }

    static string StartServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        new TvServer.Server(address, Path.Combine(AppContext.BaseDirectory, "data")).Start();
        return address;
    }

    // Runs the commands one after another and returns the last screen.
    protected static string Run(Television tv, params string[] commands)
    {
        var screen = "";
        foreach (var command in commands)
            screen = tv.Do(command);
        return screen;
    }
}
