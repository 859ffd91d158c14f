using System;
using System.IO;
using System.Globalization;
using System.Resources;
using System.Xml;
using System.Collections;

namespace IBM.Data.Utilities
{
   /// <summary>
   /// This class encapsulates Informix resource strings.
   /// </summary>
   public class IfxResource : IEnumerator
   {
      /// <summary>
      /// Loads one XML message file and walks the child nodes under an XPath node as an enumerator.
      /// </summary>
      const string Ifx_PATH_KEY = "SOFTWARE\\IBM\\INFORMIX";
		
      public IfxResource()
         : this(CultureInfo.CurrentCulture, null, null, null, null)
      {
      }

      public IfxResource(string dirName, string fileName)
         : this(System.Globalization.CultureInfo.CurrentCulture, dirName, fileName, null, null)
      {
      }

      public IfxResource(string dirName, string fileName, string szMsgPath, string xpath)
         : this(System.Globalization.CultureInfo.CurrentCulture, dirName, fileName, szMsgPath, xpath)
      {
      }

      public IfxResource(System.Globalization.CultureInfo cultureInfo, string dirName, string fileName, string xpath)
         : this(cultureInfo, dirName, fileName, null, xpath)
      {
      }

      private XmlNode m_topNode = null;
      private XmlNode m_currNode = null;

      /// <summary>
      /// A null szMsgPath means the msg root is looked up; an empty root makes the file path
      /// relative to the working directory. Without a file name the resource holds no messages.
      /// </summary>
      public IfxResource(System.Globalization.CultureInfo cultureInfo, string dirName, string fileName, string szMsgPath, string xpath)
      {
         if (fileName == null)
            return;

         if (szMsgPath == null)
         {
            //
            // Get the product installation path.
            //
				IfxPathLocator ifxPathLocator = new IfxPathLocator();
				szMsgPath = ifxPathLocator.GetCSDKMsgRootPath();
         } 

         //
         // Get the resource file path.
         //
         string szResFilePath = Path.Combine(szMsgPath, dirName);
         //
         // Combine the path and the file name.
         //
         string szResFile = Path.Combine(szResFilePath, fileName);

         //
         // Open the file.
         //
         // Note:  DON'T USE STREAMREADER HERE--IT CAN AFFECT THE BYTE VALUES
         //  OF THE CHARACTERS (on Japanese--Shift JIS and EUC codesets).
         //
         //
         FileStream xmlStream = null;
         
         try
         {
            // The file is read as raw bytes so the XML loader, not a text reader, decides the
            // encoding.
            xmlStream = new FileStream(szResFile, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
         }
         catch (IOException)
         {
            // Only IOException is rewrapped; other failures such as access denial propagate
            // unchanged.
            throw new IOException("SQL0035N  The file \"" + szResFile + "\" cannot be opened.");
         }

         
         XmlDocument resDoc = null;
         try
         {
            resDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities.
            resDoc.XmlResolver = null;
            resDoc.Load(xmlStream);
         }
         catch (XmlException e)
         {
            // A parse error is printed and passed on to the caller.
            System.Console.WriteLine(e.Message);
            xmlStream.Close();
            throw;
         }

         xmlStream.Close();

         // A null or unmatched xpath leaves m_topNode null; GetString then always throws and
         // MoveNext returns false.
         if (xpath != null)
            m_topNode = resDoc.SelectSingleNode(xpath);
         m_currNode=m_topNode;
      }

      private string GetRegistryValue(string subKey, string keyName)
      {
         Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
         Microsoft.Win32.RegistryKey key  = null;
         string strPath = null;

         key = hklm.OpenSubKey(subKey);
         if (key != null)
         {
            strPath = (string)key.GetValue(keyName);
            key.Close();
         }
         return strPath;
      }

      private string GetMsgPath(CultureInfo cultureInfo, string szResFileName)
      {
         string szResPath;

         //
         // Get the product installation path from the registry.
         //
         string strPath     = "";
			IfxPathLocator ifxPathLocator = new IfxPathLocator();
			strPath = ifxPathLocator.GetCSDKInstallPath();

         if (strPath != null)
         {
            // GetCSDKInstallPath already appends the separator, so this check normally does
            // nothing.
            if (!strPath.EndsWith("\\"))
               strPath += Path.DirectorySeparatorChar;

            //
            // The toolset (full install) will be the first to try loading the
            // messages from.  If the messages can't be found in <csdk>/msg then
            // try loading them out of <csdk>/msg/<locale>.
            //
            szResPath = strPath + "msg" + Path.DirectorySeparatorChar;
            // The en_US fallback is chosen without checking that the file exists there.
            if (!File.Exists(Path.Combine(szResPath, szResFileName)))
            {
               // <csdk>/msg/<locale>
               szResPath = strPath + "msg" + Path.DirectorySeparatorChar + "en_US";
            }
         }
         else
         {
            szResPath = "";
         }

         return szResPath;
      }

		public string GetString(string stringID)
		{
			return GetString(stringID, null);
		}

		/// <summary>
		/// Placeholders are numbered from zero: "%0 of %1" with {"3","5"} becomes "3 of 5".
		/// </summary>
		public string GetString(string stringID, string[] subStrings)
		{
			try
			{
				string strResult = m_topNode.SelectSingleNode(stringID).InnerText.Trim();
				if(subStrings==null)
					return strResult;
				for (int i=subStrings.Length-1;i>=0;i--)
				{
					// The highest placeholder goes first, so "%10" is replaced before "%1".
					strResult=strResult.Replace("%" + i,subStrings[i]);
				}
				return strResult;
			}
			catch (Exception)
			{
				// Any failure, including a missing node or null top node, is reported as this
				// single message.
				throw new Exception("SQL10007N Message \""+stringID+"\" could not be retrieved.  Reason code: \"4\".");
			}
		}

		public object Current
		{
			get
			{
				// Current is invalid before the first MoveNext and after the end, as IEnumerator
				// requires.
				if (m_currNode==m_topNode || m_currNode==null)
					throw new InvalidOperationException();
				return (m_currNode.Name + ": " + m_currNode.InnerText.Trim());
			}
		}

		public bool MoveNext()
		{
			if (m_currNode==null)
				return false;
			if (m_currNode==m_topNode)
				m_currNode=m_topNode.FirstChild;
			else
				m_currNode=m_currNode.NextSibling;

			// XML comment nodes are skipped so only real message entries are enumerated.
			while (m_currNode != null && m_currNode.Name == "#comment")
				m_currNode=m_currNode.NextSibling;
		
			if (m_currNode!=null)
				return true;
			else
				return false;
		}

		public void Reset()
		{
			m_currNode=m_topNode;
		}

		public IEnumerator GetEnumerator()
		{
			return this;
		}
   }
}
