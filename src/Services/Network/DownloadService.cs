/*
 * Fetches the server's stream lists as JSON, a playlist as raw text, and an XMLTV guide
 * deserialized into Tv. For the guide, a failed request becomes GuideDownloadException and
 * unreadable XML becomes GuideParsingException, each with the cause's message, so a caller can
 * catch just these two and show why.
 */
using System.Net.Http.Json;
using System.Xml.Serialization;
using AwesomeTVFree2.Models;
using AwesomeTVFree2.ViewModels;

namespace AwesomeTVFree2.Services.Network;

public class DownloadService(HttpClient client)
{
    public async Task<List<StreamList>> GetStreamLists() =>
        await client.GetFromJsonAsync<List<StreamList>>(AuthService.ServerUrl + "streamlists");

    public Task<string> GetPlaylist(string url) => client.GetStringAsync(url);

    public async Task<Tv> GetGuide(string url)
    {
        string xml;
        try
        {
            xml = await client.GetStringAsync(url);
        }
        catch (HttpRequestException e)
        {
            throw new GuideDownloadException($"Guide could not be downloaded: {e.Message}");
        }

        try
        {
            // XmlSerializer wraps XML it can't read in InvalidOperationException.
            return (Tv)new XmlSerializer(typeof(Tv)).Deserialize(new StringReader(xml));
        }
        catch (InvalidOperationException e)
        {
            throw new GuideParsingException($"Guide could not be read: {e.Message}");
        }
    }
}
