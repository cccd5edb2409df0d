using System.Text.Json;
using AwesomeTVFree2.Models;

namespace AwesomeTVFree2.Services.Persistence;

/// <summary>
/// What the app keeps across restarts.
/// </summary>
public class SavedState
{
    public string Username { get; set; }
    public string Password { get; set; }
    public List<TvGuideModel> Last5 { get; set; } = new();
    public List<TvGuideModel> Favorites { get; set; } = new();
}

/// <summary>
/// Keeps SavedState in one JSON file in the app's data folder, beside the downloaded update.
/// </summary>
public class StorageService
{
    private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "awesometvfree2.json");

    public SavedState Load() =>
        File.Exists(FilePath) ? JsonSerializer.Deserialize<SavedState>(File.ReadAllText(FilePath)) : new SavedState();

    public void Save(SavedState state) => File.WriteAllText(FilePath, JsonSerializer.Serialize(state));
}
