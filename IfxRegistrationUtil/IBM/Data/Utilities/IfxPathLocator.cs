/*
 * Finds the Informix client install folder from the INFORMIXDIR registry value, falling back to
 * the folder above the running executable, and derives the msg folder beneath it.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace IBM.Data.Utilities
{

   /// <summary>
   /// Locates paths for the Informix resources.
   /// </summary>
	internal sealed class IfxPathLocator
	{
      public IfxPathLocator()
      {
      }

      /// <summary>
      /// Returns null if the subkey cannot be opened, because every open error is swallowed. If the
      /// key opens but the value is missing, the result falls back to the executable's grandparent
      /// folder: C:\app\bin\tool.exe gives C:\app. A non-empty result always ends in a separator.
      /// </summary>
      public string GetCSDKInstallPath()
      {
         RegistryKey hklm = Registry.LocalMachine;
         RegistryKey key  = null;
         string strCSDKPath = null;
         string strSubKey = "SOFTWARE\\INFORMIX\\ENVIRONMENT";
         string strKeyName = "INFORMIXDIR";

         // Open the registry key
         try 
         {
            key = hklm.OpenSubKey(strSubKey);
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

         // Retrieve the registry value
         if (key != null)
         {
            try
            {
               strCSDKPath = (string)key.GetValue(strKeyName);
               key.Close();
            }
            catch (Exception)
            {
            }

            if ( strCSDKPath == null )
            {
               Process currentProcess = Process.GetCurrentProcess();
               string mainModuleFileName = currentProcess.MainModule.FileName;
               currentProcess.Close();
               string directoryName = Path.GetDirectoryName(mainModuleFileName);
               strCSDKPath = Path.GetDirectoryName(directoryName);
            }
         }

         if ((strCSDKPath != null) && (strCSDKPath != string.Empty) && !strCSDKPath.EndsWith("\\"))
         {
            strCSDKPath += Path.DirectorySeparatorChar;
         }

         return strCSDKPath;
      }

      /// <summary>
      /// Appends msg and a separator to the install path, so C:\ifx\ gives C:\ifx\msg\, and returns
      /// an empty string when that folder does not exist. A null install path concatenates as
      /// empty, so the check then tests a relative msg folder.
      /// </summary>
      public string GetCSDKMsgRootPath()
      {
         string strMsgPath = "";
         string csdkPath = GetCSDKInstallPath();

         strMsgPath = csdkPath + "msg" + Path.DirectorySeparatorChar;

         if (!Directory.Exists(strMsgPath))
            strMsgPath = "";

         return strMsgPath;
      }
	}
}
