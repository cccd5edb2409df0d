namespace AwesomeTVFree2.Models
{    
/// <summary>
/// Contains data from playlist
/// </summary>

public class AtvChannel
{
    /// <summary>
    /// Each property stays null until the playlist reader sets it.
    /// </summary>
    public string Id { get; set; }
    public string LogoUrl { get; set; }
    public string Group { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }
}
}
