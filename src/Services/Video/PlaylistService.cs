using System.Text.RegularExpressions;
using AwesomeTVFree2.Models;

namespace AwesomeTVFree2.Services.Video;

public class PlaylistService
{
    private static readonly Regex Attribute = new("([\\w-]+)=\"([^\"]*)\"");

    /// <summary>
    /// Reads an M3U playlist: each #EXTINF line gives a channel's attributes and, after the comma
    /// that follows them, its title; the next line that is no comment is its stream address.
    /// </summary>
    public List<AtvChannel> Parse(string m3u)
    {
        var channels = new List<AtvChannel>();
        AtvChannel channel = null;
        foreach (var line in m3u.Split('\n').Select(l => l.Trim()))
        {
            if (line.StartsWith("#EXTINF"))
            {
                var attributes = Attribute.Matches(line).ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                var rest = Attribute.Replace(line, "");
                channel = new AtvChannel
                {
                    Id = attributes.GetValueOrDefault("tvg-id"),
                    LogoUrl = attributes.GetValueOrDefault("tvg-logo"),
                    Group = attributes.GetValueOrDefault("group-title"),
                    Title = rest[(rest.IndexOf(',') + 1)..].Trim()
                };
            }
            else if (channel != null && line.Length > 0 && !line.StartsWith('#'))
            {
                channel.Url = line;
                channels.Add(channel);
                channel = null;
            }
        }
        return channels;
    }
}
