// Stand-in for the outside library nas3g: the XmlSerializer classes of the RSS 2.0 alert feed of a network drive.
using System.Xml.Serialization;

namespace nas3g
{
    [XmlRoot("rss", Namespace = "", IsNullable = false)]
    public class rss
    {
        [XmlElement("channel")]
        public rssChannel[] channel;
    }

    public class rssChannel
    {
        [XmlElement("item")]
        public rssChannelItem[] item;
    }

    public class rssChannelItem
    {
        public string title { get; set; }
        public string link { get; set; }
        public string description { get; set; }
        public string pubDate { get; set; }
    }
}
