/*
 * Opens the system package installer for an APK file. On API 30 and later, if install permission
 * is missing, it first sends the user to the unknown-sources settings screen and keeps the path in
 * a static field. The activity must then forward its result code to OnActivityResult so the
 * install can resume.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using AndroidX.Core.Content;
using Java.IO;
using Microsoft.Maui.ApplicationModel;

namespace AwesomeTVFree2.Services;

public static class apkInstallHelper
{
    /// <summary>
    /// Tags the settings-screen launch so that unrelated activity results are ignored.
    /// </summary>
    const int RequestCode = 200;
    static string pendingFilepath;

    public static void InstallAPK(string filepath)
    {
        if ((int)Build.VERSION.SdkInt >= 30 && !Platform.CurrentActivity.PackageManager.CanRequestPackageInstalls())
        {
            var intent = new Intent(Android.Provider.Settings.ActionManageUnknownAppSources);
            intent.SetData(Android.Net.Uri.Parse("package:" + Platform.CurrentActivity.PackageName));
            pendingFilepath = filepath;
            Platform.CurrentActivity.StartActivityForResult(intent, RequestCode);
            return;
        }

        installApk(filepath);
    }

    /// <summary>
    /// Installs the waiting APK once the user is back from the settings screen and allowed it.
    /// </summary>
    public static void OnActivityResult(int requestCode)
    {
        // If the user still denies permission, nothing is installed and the path stays pending.
        if (requestCode == RequestCode && Platform.CurrentActivity.PackageManager.CanRequestPackageInstalls())
            installApk(pendingFilepath);
    }

    static void installApk(string filepath)
    {
        var file = new Java.IO.File(filepath);
        var intent = new Intent(Intent.ActionView);
        // The authority must match a FileProvider declared by the app, and the read grant lets the
        // installer open the file.
        var apkUri = FileProvider.GetUriForFile(Platform.CurrentActivity,"com.evronia.awesometvfree2",file);
        intent.SetDataAndType(apkUri, "application/vnd.android.package-archive");
        intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
        Platform.CurrentActivity.StartActivity(intent);
    }
}
