using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml;
using QuateLix.Model;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Client of the maker's registration and update web service.
    /// CheckVersion answers the service's text: "currentversion", "error", or the download address of
    /// a newer version. RegisterUser answers the service's reply node; a node named "error" is a
    /// failure and its text is shown to the user.
    /// </summary>
    public class Registrar
    {
        /// <summary>
        /// Address of the web service (placeholder host).
        /// </summary>
        public const string ServiceUrl = "https://support.example/registrar/";

        private static readonly Registrar _instance = new Registrar();

        private Registrar()
        {
        }

        public static Registrar Instance
        {
            get { return _instance; }
        }

        public bool HasInternetAccess
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        public string CheckVersion(string pid, string firmware, string appVersion)
        {
            return CheckVersion(pid, firmware, appVersion, false);
        }

        public string CheckVersion(string pid, string firmware, string appVersion, bool isNAS)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.QueryString.Add("pid", pid);
                    client.QueryString.Add("firmware", firmware);
                    client.QueryString.Add("version", appVersion);
                    client.QueryString.Add("nas", isNAS ? "1" : "0");
                    return client.DownloadString(ServiceUrl + "checkversion");
                }
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex.ToString());
                return "error";
            }
        }

        public XmlNode RegisterUser(RegistrationInfo info)
        {
            XmlDocument request = new XmlDocument();
            XmlElement root = request.CreateElement("registration");
            request.AppendChild(root);
            AddElement(root, "firstname", info.FirstName);
            AddElement(root, "lastname", info.LastName);
            AddElement(root, "email", info.Email);
            AddElement(root, "optin", info.IsOptIn ? "1" : "0");
            AddElement(root, "language", info.PreferredLanguage);
            AddElement(root, "serialnumber", info.SerialNumber);
            AddElement(root, "os", info.OperatingSystem);

            XmlDocument reply = new XmlDocument();
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "text/xml";
                    reply.LoadXml(client.UploadString(ServiceUrl + "register", request.OuterXml));
                }
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex.ToString());
                reply = new XmlDocument();
                XmlElement error = reply.CreateElement("error");
                error.InnerText = ex.Message;
                reply.AppendChild(error);
            }

            return reply.DocumentElement;
        }

        private static void AddElement(XmlElement parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value ?? string.Empty;
            parent.AppendChild(element);
        }
    }
}
