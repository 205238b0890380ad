// Stand-in for the outside engine Tanagra: RegistryConfigInfo, the engine's values under HKCU\Software\Tanagra\Gartelix.
using Microsoft.Win32;

namespace Tanagra.BMU.Configuration
{
    public class RegistryConfigInfo
    {
        private const string KeyPath = @"Software\Tanagra\Gartelix";
        private static readonly RegistryConfigInfo instance = new RegistryConfigInfo();

        public static RegistryConfigInfo Instance
        {
            get { return instance; }
        }

        public object GetValue(string name, object def)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key == null ? def : key.GetValue(name, def);
            }
        }

        public void SetValue(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }
    }
}
