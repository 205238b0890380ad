using System;
using System.Linq;
using System.Xml.Linq;

namespace QuateLix.Panels
{
    /// <summary>
    /// A function call between the welcome animation and the program, in the Flash player's external
    /// interface form: &lt;invoke name="..." returntype="xml"&gt;&lt;arguments&gt;&lt;string&gt;...&lt;/string&gt;&lt;/arguments&gt;&lt;/invoke&gt;.
    /// </summary>
    public class FlashFunction
    {
        public FlashFunction(string name)
        {
            Name = name;
            Arguments = new string[0];
        }

        public string Name { get; private set; }

        public string[] Arguments { get; set; }

        /// <summary>
        /// Reads a request of the movie. Strings and numbers give their text, true and false their name,
        /// anything else null.
        /// </summary>
        public static FlashFunction Deserialize(string request)
        {
            XElement invoke = XElement.Parse(request);
            FlashFunction function = new FlashFunction((string)invoke.Attribute("name"));
            XElement arguments = invoke.Element("arguments");
            if (arguments != null)
            {
                function.Arguments = arguments.Elements().Select(a =>
                    a.Name == "string" || a.Name == "number" ? a.Value :
                    a.Name == "true" || a.Name == "false" ? a.Name.LocalName : null).ToArray();
            }
            return function;
        }

        /// <summary>
        /// The call as the movie's CallFunction takes it; a null argument is sent as null.
        /// </summary>
        public override string ToString()
        {
            XElement invoke = new XElement("invoke", new XAttribute("name", Name), new XAttribute("returntype", "xml"),
                new XElement("arguments", Arguments.Select(a => null == a ? new XElement("null") : new XElement("string", a))));
            return invoke.ToString(SaveOptions.DisableFormatting);
        }
    }
}
