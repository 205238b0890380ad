namespace QuateLix.XmlTools
{
    /// <summary>
    /// Receives the elements that XmlContentReader reads.
    /// </summary>
    public interface IXmlContentHandler
    {
        void HandleElementStart(XmlContentReader reader, string name, XmlAttributes attributes);
        void HandleElementEnd(XmlContentReader reader, string name, string text);
    }
}
