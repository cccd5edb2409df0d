// Stand-in for the app's account and content server: POST login checks the account against
// data/accounts.json, GET / sends the update APK, and every other GET sends the file of that
// name under the data folder (version, streamlists, playlists, guides, streams) with "{server}"
// replaced by its own address. It prints each request.
using System.Net;
using System.Text;
using System.Text.Json;

namespace TvServer;

public class Server(string address, string dataDir)
{
    readonly HttpListener listener = new();

    record Account(string Email, string Password, string Until);

    public void Start()
    {
        listener.Prefixes.Add(address);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
                Answer(await listener.GetContextAsync());
        });
    }

    public void Stop() => listener.Close();

    void Answer(HttpListenerContext context)
    {
        var path = context.Request.Url!.AbsolutePath.TrimStart('/');
        var file = Path.Combine(dataDir, path == "" ? "app.apk" : path);
        var body = Array.Empty<byte>();
        if (path == "login" && context.Request.HttpMethod == "POST")
            body = Login(context.Request.InputStream);
        else if (path == "" && File.Exists(file))
            body = File.ReadAllBytes(file);
        else if (File.Exists(file))
            body = Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{server}", address));
        else
            context.Response.StatusCode = 404;
        Console.WriteLine($"TvServer: {context.Request.HttpMethod} /{path} {context.Response.StatusCode}");
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    byte[] Login(Stream request)
    {
        var login = JsonSerializer.Deserialize<Account>(request, JsonSerializerOptions.Web)!;
        var accounts = JsonSerializer.Deserialize<Account[]>(File.ReadAllText(Path.Combine(dataDir, "accounts.json")), JsonSerializerOptions.Web)!;
        var account = accounts.FirstOrDefault(a => a.Email == login.Email && a.Password == login.Password);
        return JsonSerializer.SerializeToUtf8Bytes(account == null
            ? new { Success = false, Message = "Wrong email or password." }
            : new { Success = true, Message = $"Logged in as {account.Email}, subscribed until {account.Until}." });
    }
}
