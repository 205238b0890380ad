// Stand-in for the outside library WDUtilities (also written DalreZo): versions of the program's files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace WDUtilities
{
    public static class ComponentInfo
    {
        /// <summary>
        /// The version information of the assembly's file and of the assemblies it references
        /// that lie beside it.
        /// </summary>
        public static List<FileVersionInfo> GetComponentInfo(Assembly assembly)
        {
            List<FileVersionInfo> components = new List<FileVersionInfo>();
            components.Add(FileVersionInfo.GetVersionInfo(assembly.Location));

            string folder = Path.GetDirectoryName(assembly.Location);
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                foreach (string extension in new string[] { ".dll", ".exe" })
                {
                    string file = Path.Combine(folder, reference.Name + extension);
                    if (File.Exists(file))
                        components.Add(FileVersionInfo.GetVersionInfo(file));
                }
            }
            return components;
        }

        /// <summary>
        /// The version information of the programs and libraries in a folder; none when the
        /// folder isn't there.
        /// </summary>
        public static List<FileVersionInfo> GetComponentInfo(string folder)
        {
            List<FileVersionInfo> components = new List<FileVersionInfo>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    string extension = Path.GetExtension(file);
                    if (string.Equals(extension, ".dll", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(extension, ".exe", StringComparison.OrdinalIgnoreCase))
                    {
                        components.Add(FileVersionInfo.GetVersionInfo(file));
                    }
                }
            }
            return components;
        }

        /// <summary>
        /// The version of the product that Windows Installer installed under the upgrade code;
        /// without such a product, the product version of the assembly's file.
        /// </summary>
        public static string GetProductVersion(string upgradeCode, Assembly assembly)
        {
            try
            {
                StringBuilder productCode = new StringBuilder(39);
                if (MsiEnumRelatedProducts(upgradeCode, 0, 0, productCode) == 0)
                {
                    StringBuilder version = new StringBuilder(64);
                    int length = version.Capacity;
                    if (MsiGetProductInfo(productCode.ToString(), "VersionString", version, ref length) == 0)
                        return version.ToString();
                }
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
            return FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
        }

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiEnumRelatedProducts(string upgradeCode, int reserved, int index, StringBuilder productCode);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiGetProductInfo(string product, string property, StringBuilder value, ref int length);
    }
}
