// Stand-in for the outside engine Tanagra: RegisteredProvider, the providers listed in providers\RegisteredProviders.xml.
using Tanagra.Utility;

namespace Tanagra.DataClad.Providers
{
    public class RegisteredProvider
    {
        private readonly string name;

        private RegisteredProvider(string name)
        {
            this.name = name;
        }

        public static XMLSettings.Settings LoadRegisteredProviderSettings(string xmlPath)
        {
            return new XMLSettings.Settings(string.Empty, xmlPath);
        }

        public static RegisteredProvider GetRegisteredProvider(string providersDir, string name, string kind)
        {
            return new RegisteredProvider(name);
        }

        /// <summary>
        /// The stand-in has the one provider Tanagra.HardDisk; any other name gives null.
        /// </summary>
        public static IProvider LoadProvider(string providersDir, RegisteredProvider provider)
        {
            return provider.name == "Tanagra.HardDisk" ? new HardDiskProvider() : null;
        }
    }
}
