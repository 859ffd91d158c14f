using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace IBM.Data.Utilities
{
    /// <summary>
    /// Class for locating the Informix SDK client files
    /// </summary>
    internal sealed class IfxPathLocator
    {
        /// <summary>
        /// Creates a new IfxPathLocator instance
        /// </summary>
        public IfxPathLocator()
        {
        }

        /// <summary>
        /// Returns a String containing the installed path of the Informix SDK client files.
        /// </summary>
        /// <returns>Full pathname to the Informix SDK client files</returns>
        public string GetCSDKInstallPath()
        {
            // Open the registry for reading
            RegistryKey localKey = Registry.LocalMachine;
            RegistryKey subKey = null;
            // Variable used to hold the value between registry key attempts
            string retValue = null;

            // key used to open registry key
            String _informixEnvironmentKey = "SOFTWARE\\INFORMIX\\ENVIRONMENT";
            // value used to read the install information
            String _informixDirectoryKeyValue = "INFORMIXDIR";

            // Try opening the key
            try
            {
                // OpenSubKey returns null when the key is absent, and every exception is
                // swallowed, so in both cases subKey stays null and the method returns null.
                subKey = localKey.OpenSubKey(_informixEnvironmentKey);
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (Exception)
            {
            }

            // If subKey is not null, read the INFORMIXDIR registry value.
            // If that value can't be read, use the parent directory of the
            // directory that holds the running executable.
            if (subKey != null)
            {
                // Attempt to read the registry value subkey
                try
                {
                    retValue = (String)subKey.GetValue(_informixDirectoryKeyValue);
                    subKey.Close();
                }
                catch (Exception)
                {
                }

                // This fallback runs only when the ENVIRONMENT key exists but INFORMIXDIR cannot
                // be read. Example: an executable at C:\x\bin\tool.exe gives C:\x, which then
                // becomes C:\x\.
                if (retValue == null) // All attempts to get registry key failed - try other way
                {
                    Process currentProcess = Process.GetCurrentProcess();
                    string fullPath = currentProcess.MainModule.FileName;
                    currentProcess.Close();
                    string dbDir = System.IO.Path.GetDirectoryName(fullPath);
                    // Found it
                    retValue = System.IO.Path.GetDirectoryName(dbDir);
                }
            }

            // Callers append folder names directly, so a trailing separator is guaranteed. Null
            // and empty results are returned unchanged.
            if (retValue != null && retValue != string.Empty && !retValue.EndsWith("\\"))
            	retValue = retValue + System.IO.Path.DirectorySeparatorChar;	

            return retValue;
        }

        /// <summary>
        /// Returns a String containing the full path of the Informix SDK message file.
        /// </summary>
        /// <returns>Full pathname to he Informix SDK message file</returns>
        public string GetCSDKMsgRootPath()
        {
            // A null install path concatenates to the relative "msg\", which is then checked
            // against the current directory.
            string installDir = GetCSDKInstallPath();            
            string message = installDir + "msg" + System.IO.Path.DirectorySeparatorChar;
            // A missing folder yields an empty string, never null.
            if (!System.IO.Directory.Exists(message))
                message = "";
            return message;
        }

    }
}
