using Microsoft.Win32;
using System;
using System.IO;

namespace PELTELIN.CADD.Civil3D
{
    /// <summary>
    /// Folders of the CADD environment, read from HKEY_CURRENT_USER\Software\PELTELIN\CADD. Each
    /// ends with a directory separator, so file names can be appended directly.
    /// </summary>
    public class PELTELINAutoCADEnvironment
    {
        private const string RegistryKeyName = @"Software\PELTELIN\CADD";

        /// <summary>
        /// Local data folder (LocalDirectory); the plug-in's own folder when the value is absent.
        /// </summary>
        public static string LocalDirectoryReg
        {
            get { return ReadDirectory("LocalDirectory", Path.GetDirectoryName(typeof(PELTELINAutoCADEnvironment).Assembly.Location)); }
        }

        /// <summary>
        /// Projects folder (ProjectsDirectory); the user's documents folder when the value is absent.
        /// </summary>
        public static string ProjectsDirectoryReg
        {
            get { return ReadDirectory("ProjectsDirectory", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
        }

        private static string ReadDirectory(string valueName, string defaultDirectory)
        {
            string directory = defaultDirectory;

            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistryKeyName))
            {
                object value = registryKey?.GetValue(valueName);
                if (value != null)
                {
                    directory = value.ToString();
                }
            }

            if (!directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                directory = directory + Path.DirectorySeparatorChar;
            }

            return directory;
        }
    }
}
