/*
 * Talks to an account server through a caller-supplied HttpClient to log the device in, compare
 * the server's version number with the local one, save an update package to app data storage, and
 * hand that package to the Android installer. Every endpoint is built by appending a path to the
 * shared static ServerUrl, so that value must end with a slash. Updating needs DownloadUpdate to
 * run before PerformUpdate, because both use the same fixed file name in AppDataDirectory.
 */
using System.IO;
using System.Net.Http.Json;
using AwesomeTVFree2.Models;
using Microsoft.Maui.Storage;

namespace AwesomeTVFree2.Services;

public class AuthService
{
    /// <summary>
    /// The account and content server; its stand-in's address in the host and tests.
    /// </summary>
    public static string ServerUrl = "https://account.tvaccounts.example/";

    public async Task<string> GetId()
    {
        // Needs a current activity, since the ID is read through its ContentResolver.
        return Android.Provider.Settings.Secure.GetString(Platform.CurrentActivity.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
    }
    
    public async Task<LoginReturnModel> Login(string email,string password, HttpClient client)
    {
        var loginModel = new LoginModel
        {
            Email = email,
            Password = password,
            DeviceHardwareId = await GetId()
        };
        // Network failures throw from here and are not turned into a failed LoginReturnModel.
        var response = await client.PostAsJsonAsync(ServerUrl + "login",loginModel);
        if (response.IsSuccessStatusCode)
        {
            var content = await response.Content.ReadAsStringAsync();
            // The server's JSON property names must match LoginReturnModel exactly, because the
            // default serializer options are case-sensitive.
            return System.Text.Json.JsonSerializer.Deserialize<LoginReturnModel>(content);
        }
        else return new LoginReturnModel{Success = false, Message = "Error calling login server, try again shortly."};
    }

    public async Task<bool> VersionCheck(HttpClient client)
    {
        var response = await client.GetAsync(ServerUrl + "version");
        if (response.IsSuccessStatusCode)
        {
            var content = await response.Content.ReadAsStringAsync();
            // The body must be a bare integer: "9" against Version 8 gives true, while "8" or "v9"
            // gives false.
            if (int.TryParse(content, out var remoteVersion))
            {
                if (remoteVersion > VersionStoreService.Version) return true;
                else return false;
            }
            else return false;
        }
        else return false;
    }

    public async Task DownloadUpdate(HttpClient client)
    {
        var response = await client.GetAsync(new Uri(ServerUrl));
        // Any status other than 200 OK, including other 2xx codes, leaves any earlier file
        // untouched and reports nothing.
        if (response?.StatusCode is System.Net.HttpStatusCode.OK)
        {
            var bytes = ReadFully(response.Content.ReadAsStream());
            var filePath = Path.Combine(FileSystem.AppDataDirectory, "com.evronia.awesometvfree2.apk");
            // Overwrites the package from any earlier download.
            File.WriteAllBytes(filePath, bytes);
        }
    }

    public async Task PerformUpdate()
    {
        var filePath = Path.Combine(FileSystem.AppDataDirectory, "com.evronia.awesometvfree2.apk");
        apkInstallHelper.InstallAPK(filePath);
    }
    
    /// <summary>
    /// Copies in 16 KB chunks until Read returns 0 at the end of the stream, so short reads do not
    /// stop the loop.
    /// </summary>
    private byte[] ReadFully(Stream input)
    {        
        byte[] buffer = new byte[16 * 1024]; 
        using (MemoryStream ms = new MemoryStream()) 
        { 
            int read; 
            while ((read = input.Read(buffer, 0, buffer.Length))>0)
            {
                ms.Write(buffer, 0, read);
            } 
            return ms.ToArray(); 
        }
    }
}
