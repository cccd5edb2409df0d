namespace AwesomeTVFree2.Models
{
    /// <summary>
    /// One country's stream list: its M3U playlist and its XMLTV guide.
    /// </summary>
    public class StreamList
    {
        public string Name { get; set; }
        public string PlaylistUrl { get; set; }
        public string GuideUrl { get; set; }
    }
}
