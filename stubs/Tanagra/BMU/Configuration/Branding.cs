// Stand-in for the outside engine Tanagra: Branding, the product and company names and the product data folder.
using System;
using System.IO;

namespace Tanagra.BMU.Configuration
{
    public class Branding
    {
        public enum NameType
        {
            Product,
            Company
        }

        private static readonly Branding instance = new Branding();

        public static Branding Instance
        {
            get { return instance; }
        }

        public string GetName(NameType type)
        {
            return type == NameType.Product ? "Gartelix" : "Tanagra";
        }

        /// <summary>
        /// %APPDATA%\Tanagra\Gartelix
        /// </summary>
        public static string GetProductDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                instance.GetName(NameType.Company), instance.GetName(NameType.Product));
        }
    }
}
