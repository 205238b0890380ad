using System.Xml.Linq;

namespace QuateLix.Gartelix
{
    /// <summary>
    /// What a plan backs up: the source volume (e.g. "Data (D:)"), the machine and the category id. The
    /// plan's rules keep its text form as "PlanInfo=&lt;text&gt;"; Deserialize reads that text back.
    /// </summary>
    public class PlanInfo
    {
        public string Volume { get; set; }

        public string Machine { get; set; }

        public string Category { get; set; }

        public override string ToString()
        {
            XElement info = new XElement("PlanInfo",
                                         new XElement("Volume", Volume),
                                         new XElement("Machine", Machine),
                                         new XElement("Category", Category));

            return info.ToString(SaveOptions.DisableFormatting);
        }

        public static PlanInfo Deserialize(string text)
        {
            XElement element = XElement.Parse(text);
            PlanInfo info = new PlanInfo();

            info.Volume = (string)element.Element("Volume");
            info.Machine = (string)element.Element("Machine");
            info.Category = (string)element.Element("Category");

            return info;
        }
    }
}
