// Stand-in for the outside engine Tanagra: XMLSettings, a section/key settings file saved on every change.
using System.IO;
using System.Xml;

namespace Tanagra.Utility
{
    public class XMLSettings
    {
        /// <summary>
        /// The file holds &lt;Settings&gt;&lt;Section name=".."&gt;&lt;Key name=".." value=".."/&gt;.
        /// A missing file reads as empty and is created by the first save.
        /// </summary>
        public class Settings
        {
            private readonly string name;
            private readonly string xmlFileName;

            public Settings(string name, string xmlFileName)
            {
                this.name = name;
                this.xmlFileName = xmlFileName;
            }

            public string XMLFileName
            {
                get { return xmlFileName; }
            }

            public string GetSettingStr(string section, string key, string def)
            {
                lock (typeof(Settings))
                {
                    XmlElement element = Find(Load(), section, key, false);
                    return element == null ? def : element.GetAttribute("value");
                }
            }

            public void SaveSettingStr(string section, string key, string value)
            {
                lock (typeof(Settings))
                {
                    XmlDocument doc = Load();
                    Find(doc, section, key, true).SetAttribute("value", value);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(xmlFileName)));
                    doc.Save(xmlFileName);
                }
            }

            public void SaveSettingInt(string section, string key, int value)
            {
                SaveSettingStr(section, key, value.ToString());
            }

            public void DeleteKey(string section, string key)
            {
                lock (typeof(Settings))
                {
                    XmlDocument doc = Load();
                    XmlElement element = Find(doc, section, key, false);
                    if (element != null)
                    {
                        element.ParentNode.RemoveChild(element);
                        doc.Save(xmlFileName);
                    }
                }
            }

            private XmlDocument Load()
            {
                XmlDocument doc = new XmlDocument();
                if (File.Exists(xmlFileName))
                {
                    doc.Load(xmlFileName);
                }
                else
                {
                    doc.AppendChild(doc.CreateElement("Settings"));
                }
                return doc;
            }

            private static XmlElement Find(XmlDocument doc, string section, string key, bool create)
            {
                XmlElement sectionElement = Child(doc.DocumentElement, "Section", section, create);
                return sectionElement == null ? null : Child(sectionElement, "Key", key, create);
            }

            private static XmlElement Child(XmlElement parent, string tag, string name, bool create)
            {
                foreach (XmlNode node in parent.ChildNodes)
                {
                    XmlElement element = node as XmlElement;
                    if (element != null && element.Name == tag && element.GetAttribute("name") == name)
                    {
                        return element;
                    }
                }
                if (!create)
                {
                    return null;
                }
                XmlElement added = parent.OwnerDocument.CreateElement(tag);
                added.SetAttribute("name", name);
                parent.AppendChild(added);
                return added;
            }
        }
    }
}
