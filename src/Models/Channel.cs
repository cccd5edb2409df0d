/*
 * One XMLTV channel; a programme names it by Id, and the view model finds it by DisplayName.
 */
using System.Xml.Serialization;

namespace AwesomeTVFree2.Models
{
    public class Channel
    {
        [XmlAttribute(AttributeName = "id")] public string Id { get; set; }

        [XmlElement(ElementName = "display-name")] public string DisplayName { get; set; }
    }
}
