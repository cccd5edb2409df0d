/*
 * Maps XML rooted at a tv element: repeated channel and programme children, a numeric date
 * attribute and any text content.
 */
using System.Xml.Serialization;

namespace AwesomeTVFree2.Models
{
    [XmlRoot(ElementName = "tv")]
    public class Tv
    {
        /// <summary>
        /// With XmlElement on a list, channel elements sit directly under tv with no wrapper
        /// element, and each one becomes an entry.
        /// </summary>
        [XmlElement(ElementName = "channel")] public List<Channel> Channels { get; set; }

        [XmlElement(ElementName = "programme")] public List<Programme> Programmes { get; set; }

        [XmlAttribute(AttributeName = "date")] public long Date { get; set; }

        [XmlText] public string Text { get; set; }
    }
}
