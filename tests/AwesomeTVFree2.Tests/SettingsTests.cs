/*
 * Drives the settings screen reached by center, right, right. It tests logging in against the
 * server's account list and the update button, with AndroidDevice recording the intents the app
 * starts and standing in for the install permission.
 */
using Android;
using AndroidHost;
using AwesomeTVFree2.Services;

namespace AwesomeTVFree2.Tests;

public class SettingsTests : TvTest
{
    [Fact]
    public void SaveLogsInShowsRefusalsAndServerErrorsAndKeepsTheAccount()
    {
        var tv = new Television(Server);
        Assert.Contains("> (Update)", Run(tv, "center", "right", "right"));
        // Types the email and a wrong password into the fields below the update button and saves.
        // The server's refusal is shown along with the subscription state.
        var screen = Run(tv, "down", "type viewer@example.com", "down", "type wrong", "down", "center");
        Assert.Contains("No active subscription", screen);
        Assert.Contains("Wrong email or password.", screen);

        // Enters the password the server's account list accepts, so the reply carries the
        // subscription's end date.
        screen = Run(tv, "up", "type remote-1234", "down", "center");
        Assert.Contains("Subscription active", screen);
        Assert.Contains("Logged in as viewer@example.com, subscribed until 2027-12-31.", screen);

        // Nothing is expected to answer on port 9 of the loopback address, so the request fails
        // and the app shows its own error.
        AuthService.ServerUrl = "http://127.0.0.1:9/";
        Assert.Contains("Login failed:", tv.Do("center"));
        Assert.DoesNotContain("[Email", tv.Do("left"));

        screen = Run(new Television(Server), "center", "right", "right");
        // The failed login did not clear the saved account. A restart shows the email and one star
        // per password character, eleven for remote-1234.
        Assert.Contains("[Email: viewer@example.com]\n[Password: ***********]", screen);
    }

    [Fact]
    public void UpdateInstallsTheDownloadedApkOnlyWhenTheServerHasANewerVersion()
    {
        // Installs start disallowed, so pressing update first opens the unknown-sources setting.
        // UserAllowsInstalls then lets the downloaded file be opened for install.
        Run(new Television(Server), "center", "right", "right", "center");
        Assert.Equal(["android.settings.MANAGE_UNKNOWN_APP_SOURCES", "android.intent.action.VIEW"], AndroidDevice.Started.Select(i => i.Action));
        var apk = AndroidDevice.Started[1].Data.LocalPath;
        Assert.Equal(Path.Combine(AndroidDevice.DataDir, "com.evronia.awesometvfree2.apk"), apk);
        // The file in the device data folder matches, byte for byte, the app.apk the server sends
        // for GET /.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "app.apk")), File.ReadAllBytes(apk));

        AndroidDevice.Started.Clear();
        // With the user refusing, only the settings intent is started and no install follows.
        AndroidDevice.InstallsAllowed = AndroidDevice.UserAllowsInstalls = false;
        Run(new Television(Server), "center", "right", "right", "center");
        Assert.Equal(["android.settings.MANAGE_UNKNOWN_APP_SOURCES"], AndroidDevice.Started.Select(i => i.Action));

        // At version 9 the server's version is no longer newer, so the update button is gone and
        // Save and login is selected.
        VersionStoreService.Version = 9;
        var screen = Run(new Television(Server), "center", "right", "right");
        Assert.DoesNotContain("(Update)", screen);
        Assert.Contains("> (Save and login)", screen);
    }
}
