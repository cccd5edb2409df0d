/*
 * One XMLTV programme as XmlSerializer reads it: Channel holds its channel's id, and the view
 * model parses Start and Stop to pick the programme running now and the one after it.
 */
using System.Xml.Serialization;

namespace AwesomeTVFree2.Models
{
    public class Programme
    {
        /// <summary>
        /// XMLTV times, such as "20261213083000 +0100".
        /// </summary>
        [XmlAttribute(AttributeName = "start")] public string Start { get; set; }

        [XmlAttribute(AttributeName = "stop")] public string Stop { get; set; }

        [XmlAttribute(AttributeName = "channel")] public string Channel { get; set; }

        [XmlElement(ElementName = "title")] public string Title { get; set; }

        [XmlElement(ElementName = "desc")] public string Desc { get; set; }
    }
}
