namespace ibm.db2.vsnet.gui.HelpUtility
{
	using System;
	using System.Windows.Forms;
	using System.Xml;
	using System.IO;
	internal class HelpReg
	{
		#region Global Variables (Contains all the namespaces, collections, and related definitions) and other helper variables

		public static string LOG_FILE_NAME = "HelpRegLog.txt";
		private const string LANG_ID_NAME_SPACE ="TKLangID";
		/* Global Variables */
		private MSHelpServices.IHxRegister				 m_objReg;
		private MSHelpServices.IHxRegisterSession		 m_objRegSession;
		private XmlDocument								 m_helpXML;
		private System.Globalization.CultureInfo		 m_cultureInfo;
		private string									 m_language;
		private int										 m_LCID;
		private XmlNode									 m_TopNode;
		
		// definition for collections
		private string[]								 m_colNameSpaces;
		private string[]								 m_colFileNames;
		private string[]								 m_colDescriptions;
		
		// Definition for HTML Help Titles
		private string[]								 m_titleNameSpaces;
		private string[]								 m_titleFileNames;
		private string[]								 m_titleIndexFileNames;
		private string[]								 m_titleIDs ;
		
		// Definition for HTML Help Plug-ins
		private string[]								 m_plugParentNameSpaces;
		private string[]								 m_plugChildNameSpaces;
		private string[]								 m_plugChildHXTFile;
		private string[]								 m_plugHXAFileNames;
		
		// Definition for HTML Help Filters
		private string[]								 m_filterNameSpaces;
		private string[]								 m_filterTitles;	
		private string[]								 m_filterValues;
		private string[]								 m_filterAttributes;


		private string									 m_errors;
		private string									 m_logString;
		private System.Windows.Forms.ProgressBar		 m_pBar;
		private System.Windows.Forms.Label				 m_info;
		private string									 m_xmlInputFileName;
		public	 bool									 Verbose =false;
		private string									 m_langID_;
		public	 string									 HelpLogFullFileName;
		#endregion

		#region Helper methods
		
		/* Constructor */ 
		public HelpReg(string xmlInputFileName, System.Windows.Forms.ProgressBar pBar, System.Windows.Forms.Label info, string language, bool verbose)
		{
			this.Verbose = verbose;   
			this.m_pBar = pBar;
			this.m_info = info;
			this.m_xmlInputFileName = xmlInputFileName;
			this.m_language = language;
		}

		public string Errors
		{
			get
			{
				return m_errors;
			}
			set
			{
				// The setter appends rather than replaces, so the getter returns every error so
				// far. Once any error is set, Errors stays non-null for the life of this object,
				// and every later registration step returns early.
				m_errors += value + "\r\n";
				LogString = value;
				if(Verbose)
				{
					// In verbose mode each error opens a modal box, which stops the work until the
					// user dismisses it.
					MessageBox.Show(value, CNLS.loadString("ERR_TITLE"));
				}

			}
		}

		public string LogString
		{
			get
			{
				return m_logString;
			}
			set
			{
				// Each message is appended to the full log, and the label shows only the newest
				// line. Refresh repaints the label at once, so progress is visible during long COM
				// calls on the UI thread.
				m_logString += value + "\r\n";
				if(m_info != null)
				{
					m_info.Text = value;
					m_info.Refresh();
				}
			}
		}

		private bool validateFileExistence(string fileName)
		{ 
			if (!File.Exists(fileName))
			{
				Errors = CNLS.loadString("ERR_FILE_NOT_FOUND") + fileName;
				return false;
			}
			else
			{
				// On success, the file's creation time is set to now as a side effect of the
				// check.
				File.SetCreationTime(fileName, System.DateTime.Now);
				return true;
			}
		}

		public string LanguageLocale
		{
			get
			{
				return m_language;
			}
			set
			{
				m_language  = value;	
			}		
		}

		/// <summary>
		/// Selects the LOCALE node for langId, or for the current locale when langId is null.
		/// Returns null when there is no such node, when it has no COLLECTION, or when the first
		/// collection's file is missing while registering. This null is what makes the caller fall
		/// back to en-US. It also sets m_language, m_LCID and m_langID_ as side effects.
		/// </summary>
		private XmlNode getTheTopNode(string langId, out string xpath, bool register)
		{
			if (langId != null)
			{
				LanguageLocale = langId;
			}
			if (LanguageLocale != null)
			{
				m_cultureInfo = new System.Globalization.CultureInfo(LanguageLocale);
			}
			else
			{
				// With no locale given, the current UI culture is used. Its name, such as "de-DE",
				// becomes the LANGUAGE value looked up in the XML.
				m_cultureInfo = System.Globalization.CultureInfo.CurrentUICulture;
				m_language = m_cultureInfo.ToString();
			}

			m_LCID = m_cultureInfo.LCID; 
			xpath = "/HELP/LOCALE[@LANGUAGE=\"" + m_language + "\"]";
			XmlNode tempNode = m_helpXML.SelectSingleNode(xpath);
			if (tempNode == null) return null;
			m_TopNode = tempNode;

			//
			// Check to see if there is a LANG ID to be used.
			//
			XmlNode theLangIDNode = m_TopNode.SelectSingleNode(xpath + "/TKLangID" );
			if (theLangIDNode != null)
			{
				string langIdString = theLangIDNode.InnerText;
				if (langIdString != null && langIdString.Trim().Length > 0)
				{
					//
					// Set the proper proper Language ID
					//
					m_LCID = System.Int32.Parse(langIdString.Trim());
				}
			}
			// Every localized namespace gets this suffix. For example, LCID 1033 gives ".1033", so
			// namespace "Docs" becomes "Docs.1033". Plug-in parent namespaces are the one kind
			// used without it.
			m_langID_ = "." + m_LCID;

			// The first collection must name a file, which must exist when registering
			XmlNodeList   theNodeList;
			theNodeList = m_TopNode.SelectNodes(xpath + "/COLLECTIONS//COLLECTION");
		
			if (theNodeList == null || theNodeList.Count == 0) return null;
			XmlNode colNode = theNodeList[0];
			// Only the first collection is checked here. Compile checks the others later.
			string fileName = Path.Combine(IBM.Data.Utilities.X_CNLS.GetTheDB2Path(), colNode.SelectSingleNode("FILE_NAME").InnerText);

			if (fileName == null || fileName.Trim().Length == 0)
			{
				return null;
			}
			if (register && !File.Exists(fileName))
			{
				return null;
			}				
			return tempNode;
		}

		/// <summary>
		/// Parses the XML into the parallel arrays for collections, titles, plug-ins and filters.
		/// In each group, index i refers to the same node in every array. Returns false only when
		/// the input file is missing or not well-formed, or a usable locale is missing. Validation
		/// problems go to Errors instead, and the caller checks that afterwards.
		/// </summary>
		private bool Compile(bool register)
		{
			int count;
			string tempStr;
			string myTempDirectory = System.Environment.GetEnvironmentVariable("TEMP");
			if (myTempDirectory == null)
			{
				// With no TEMP variable, the log name is relative to the current directory.
				HelpLogFullFileName = HelpReg.LOG_FILE_NAME;
			}
			else
			{
				HelpLogFullFileName = Path.Combine(myTempDirectory, HelpReg.LOG_FILE_NAME);
			}

			LogString = CNLS.loadString("HLP_OPENING_FILE") + m_xmlInputFileName;
			if (!validateFileExistence(m_xmlInputFileName))
			{
				return false;
			}
			// FileShare.ReadWrite lets the file be opened even while another process has it open
			// for writing.
			FileStream fileStream = new  FileStream(m_xmlInputFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			m_helpXML = new XmlDocument();
			// Resolution of external entities and DTD references is switched off, so loading the
			// file reads only the file itself.
			m_helpXML.XmlResolver = null;
			try
			{
				m_helpXML.Load(fileStream);
			}
			catch (XmlException error)
			{
				Errors = CNLS.loadString("ERR_REG_FAILED") + HelpLogFullFileName + "\r\n" + error.Message;
				return false;
			}
			finally
			{
				fileStream.Close();
			}
			
			string xpath;

			// The first try uses the caller's language. The second tries US English, and it
			// overwrites LanguageLocale and the LCID.
			m_TopNode = getTheTopNode(null, out xpath, register);
			if (m_TopNode == null)
			{
				m_TopNode = getTheTopNode("en-US", out xpath, register);
			}
			if (m_TopNode == null)
			{
				return false;
			}
			
			XmlNode theLangIDNode = m_TopNode.SelectSingleNode(xpath + "/TKLangID" );
			if (theLangIDNode != null)
			{
				string langIdString = theLangIDNode.InnerText;
				if (langIdString != null && langIdString.Trim().Length > 0)
				{
					//
					// Set the proper proper Language ID
					//
					m_LCID = System.Int32.Parse(langIdString.Trim());
				}
			}
			m_langID_ = "." + m_LCID;

			// Checks:
			// - The collection must contain a valid ns
			// - The file name may not be null
			// - If file does not exist on the file system
			// - If the description is value 
		
			// Get collections names,file,descriptions
			LogString = "\r\n" + CNLS.loadString("HLP_EXTRACTING_COLLECTIONS");
			XmlNodeList colNodeList;
			colNodeList = m_TopNode.SelectNodes(xpath + "/COLLECTIONS//COLLECTION");
		
			m_colNameSpaces		= new string[colNodeList.Count];
			m_colFileNames		= new string[colNodeList.Count];
			m_colDescriptions	= new string[colNodeList.Count];
			count = 0;

			System.Collections.SortedList fileNameList = new System.Collections.SortedList();
			foreach(XmlNode tempNode in colNodeList)
			{
				// Get NameSpace and check if it is null
				m_colNameSpaces[count] = tempNode.SelectSingleNode("NAMESPACE").InnerText + m_langID_;
				LogString = "\t" + CNLS.loadString("HLP_NAMESPACE_EXTRACTED") + m_colNameSpaces[count];
				if (m_colNameSpaces[count]==null ||  m_colNameSpaces[count].Trim() == m_langID_)
				{
					Errors = CNLS.loadString("ERR_INVALID_NAMESPACE");
				}
							
				// Get FileName and check if it is null
				m_colFileNames[count] = Path.Combine(IBM.Data.Utilities.X_CNLS.GetTheDB2Path(), tempNode.SelectSingleNode("FILE_NAME").InnerText);
				LogString = "\t" + CNLS.loadString("HLP_COLLECTION_EXTRACTED") + m_colFileNames[count]; 
				if (m_colFileNames[count]==null ||  m_colFileNames[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_COLFILE");				  
				}
				else if (register) 
				{
					validateFileExistence(m_colFileNames[count]);
				}
					
				// Get the description and check if it is null
				m_colDescriptions[count] = tempNode.SelectSingleNode("DESCRIPTION").InnerText ; 
				LogString = "\t" + CNLS.loadString("HLP_DESCRIPTION_EXTRACTED") + m_colDescriptions[count] + "\r\n";  
				if (m_colDescriptions[count]==null ||  m_colDescriptions[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_COLDESC");
				}
				// Errors holds everything so far, not just this node's problems. After the first
				// bad node, every later node takes this branch and is never checked for
				// duplicates.
				if (Errors != null)
				{
					count++;
					continue;
				}

				/* The namespaces and file names can only be specified once */
				string uniqueKey = m_colNameSpaces[count] + "-" + m_colFileNames[count];
				if(fileNameList.Contains(uniqueKey))
				{
					Errors = CNLS.loadString("ERR_DUP_COL") + uniqueKey;
				} 
				else 
				{
					fileNameList.Add(uniqueKey, uniqueKey);
					count++;
				}
			}

			// Checks:
			// - The title must contain a valid ns
			// - The file name may not be null
			// - If file does not exist on the file system 
			// - If the index file name is null
			// - The index file does not exist on the file system
			// - The  title id can not be null
		
			// Get title names,files,index files,ids
			LogString = CNLS.loadString("HLP_EXTRACTING_TITLES");
			XmlNodeList titleNodeList;
			titleNodeList = m_TopNode.SelectNodes(xpath + "/TITLES//TITLE");
		
			m_titleNameSpaces   = new string[titleNodeList.Count];
			m_titleFileNames    = new string[titleNodeList.Count];
			m_titleIndexFileNames = new string[titleNodeList.Count];
			m_titleIDs			 = new string[titleNodeList.Count];
			count = 0;
			fileNameList.Clear();
			foreach(XmlNode tempNode in titleNodeList)
			{
			
				// Get NameSpace and check if it is null
				m_titleNameSpaces[count] = tempNode.SelectSingleNode("NAMESPACE").InnerText + m_langID_;
				LogString = "\t" + CNLS.loadString("HLP_NAMESPACE_EXTRACTED") + m_titleNameSpaces[count]; 
				if (m_titleNameSpaces[count]==null ||  m_titleNameSpaces[count].Trim() == m_langID_)
				{
					Errors = CNLS.loadString("ERR_INVALID_TITLENS");
				}
				
				// Get FileName and check if it is null
				m_titleFileNames[count] = Path.Combine(IBM.Data.Utilities.X_CNLS.GetTheDB2Path(), tempNode.SelectSingleNode("FILE_NAME").InnerText); 
				LogString = "\t" + CNLS.loadString("HLP_TITLEFILE_EXTRACTED") + m_titleFileNames[count]; 
				if (m_titleFileNames[count]==null || m_titleFileNames[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_TITLEFILE");
				} 
				else if (register)
				{
					validateFileExistence(m_titleFileNames[count]);
				}
					
												
				// Get the index file name ( possible null )
				tempStr = tempNode.SelectSingleNode("INDEX_FILE_NAME").InnerText; 
				if (tempStr == null || tempStr.Trim().Length == 0)
				{
					// A single space marks "no index file". RegisterTheTitles trims it to empty
					// and passes null to the help system.
					m_titleIndexFileNames[count] = " ";
				}
				else
				{
					m_titleIndexFileNames[count] = Path.Combine(IBM.Data.Utilities.X_CNLS.GetTheDB2Path(), tempStr); 
					if (register)
					{
						validateFileExistence(m_titleIndexFileNames[count]);
					}
				}				
				LogString = "\t" + CNLS.loadString("HLP_TITLEINDEX_EXTRACTED") + m_titleIndexFileNames[count]; 
					
				// Get the title name ( ID )
				m_titleIDs[count] = tempNode.SelectSingleNode("TITLE_ID").InnerText ; 
				LogString = "\t" + CNLS.loadString("HLP_TITLE_ID_EXTRACTED") + m_titleIDs[count] + "\r\n" ;
				if (m_titleIDs[count]==null ||  m_titleIDs[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_TITLEID");	
				}
				if (Errors != null)
				{
					count++;
					continue;
				}
				/* The namespaces and file names can only be specified once */
				string uniqueKey = m_titleNameSpaces[count] + "-" + m_titleFileNames[count] +"-" +m_titleIDs[count];
				if(fileNameList.Contains(uniqueKey))
				{
					Errors = CNLS.loadString("ERR_DUP_TITLE") + uniqueKey;
				} 
				else 
				{
					fileNameList.Add(uniqueKey, uniqueKey);
					count++;
				}
			}

			// Checks:
			// - Parent Namespace is not null
			// - The plugin must contain a valid child ns
			// - The hxt file name may not be null
			// - If hxt file does not exist on the file system
			// - If the hxa file name is not null
			// - The hxa file does not exist on the file system
		
			// Get plug-in namespaces and files

			LogString = CNLS.loadString("HLP_EXTRACTING_PLUGINS");
			XmlNodeList plugNodeList;
			plugNodeList = m_TopNode.SelectNodes(xpath + "/PLUGINS//PLUGIN");
		
			m_plugParentNameSpaces	   = new string[plugNodeList.Count];
			m_plugChildNameSpaces      = new string[plugNodeList.Count];
			m_plugHXAFileNames         = new string[plugNodeList.Count];
			m_plugChildHXTFile          = new string[plugNodeList.Count];
			count = 0;
			fileNameList.Clear();	
			foreach(XmlNode tempNode in plugNodeList)
			{

				// Get NameSpace and check if it is null
				m_plugParentNameSpaces[count] = tempNode.SelectSingleNode("PARENT_NAMESPACE").InnerText; 
				LogString = "\t" + CNLS.loadString("HLP_PARENT_NAMESPACE_EXTRACTED") + m_plugParentNameSpaces[count]; 
				if (m_plugParentNameSpaces[count]==null ||  m_plugParentNameSpaces[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_PLUGNS");
				} 
				
				// Get NameSpace and check if it is null
				m_plugChildNameSpaces[count] = tempNode.SelectSingleNode("CHILD_NAMESPACE").InnerText + m_langID_; 
				LogString = "\t" + CNLS.loadString("HLP_CHILD_NAMESPACE_EXTRACTED") + m_plugChildNameSpaces[count]; 
				if (m_plugChildNameSpaces[count]==null ||  m_plugChildNameSpaces[count].Trim() == m_langID_)
				{
					Errors = CNLS.loadString("ERR_INVALID_PLUGCNS");
				}
							
				// Get FileName and check if it is null
				m_plugHXAFileNames[count] = Path.Combine(IBM.Data.Utilities.X_CNLS.GetTheDB2Path(), tempNode.SelectSingleNode("HXA_FILE_NAME").InnerText); 
				LogString = "\t" + CNLS.loadString("HLP_HXAFILE_NAME_EXTRACTED") + m_plugHXAFileNames[count]; 
				if (m_plugHXAFileNames[count]==null ||  m_plugHXAFileNames[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_PLUGHXA");				  
				}
				else if (register)
				{
					validateFileExistence(m_plugHXAFileNames[count]);
				}
									
					
				// Get the hxt file name ( empty means default )
				tempStr = tempNode.SelectSingleNode("HXT_FILE_NAME").InnerText ; 
				// An empty value or any casing of "_DEFAULT" becomes the literal "_DEFAULT". It is
				// not combined with the install path, and it is kept as-is in the registration
				// call.
				if (tempStr == null || tempStr.Length == 0 || tempStr.Trim().ToUpper().Equals("_DEFAULT"))
				{
					m_plugChildHXTFile[count] = "_DEFAULT";
				}
				else
				{
					tempStr = Path.Combine(IBM.Data.Utilities.X_CNLS.GetTheDB2Path(), tempStr);
					m_plugChildHXTFile[count] = tempStr;
					if (register)
					{
						validateFileExistence(m_plugChildHXTFile[count]);
					}
				}
				LogString = "\t" + CNLS.loadString("HLP_HXTFILE_NAME_EXTRACTED") + m_plugChildHXTFile[count] + "\r\n" ; 
				if (Errors != null)
				{
					count++;
					continue;
				}
				/* The namespaces and file names can only be specified once */
				string uniqueKey = m_plugParentNameSpaces[count] + "-" + m_plugChildNameSpaces[count] +"-" + m_plugHXAFileNames[count] + "-" +m_plugChildHXTFile[count];
				if(fileNameList.Contains(uniqueKey))
				{
					Errors = CNLS.loadString("ERR_DUP_PLUGIN") + uniqueKey;
				} 
				else 
				{
					fileNameList.Add(uniqueKey, uniqueKey);
					count++;
				}
			}
		
			// Checks:
			// - The filter must contain a valid ns
			// - The filter name may not be null
			// - The filter custome field may not be null
			LogString = CNLS.loadString("HLP_EXTRACTING_FILTERS");
			XmlNodeList filterNodeList;
			filterNodeList = m_TopNode.SelectNodes(xpath + "/FILTERS//FILTER");
		
			m_filterTitles   = new string[filterNodeList.Count];
			m_filterValues   = new string[filterNodeList.Count];
			m_filterAttributes = new string[filterNodeList.Count];
			m_filterNameSpaces = new string[filterNodeList.Count];
			count = 0;
			fileNameList.Clear();
	
			foreach(XmlNode tempNode in filterNodeList)
			{

				// Get NameSpace and check if it is null
				m_filterNameSpaces[count] = tempNode.SelectSingleNode("NAMESPACE").InnerText + m_langID_;
				LogString = "\t" + CNLS.loadString("HLP_NAMESPACE_EXTRACTED")  + m_filterNameSpaces[count] ;
				if (m_filterNameSpaces[count]==null ||  m_filterNameSpaces[count].Trim() == m_langID_)
				{
					Errors = CNLS.loadString("ERR_INVALID_FILTERNS");
				}
							
				// Get the filter title and check if it is null
				m_filterTitles[count] = tempNode.SelectSingleNode("FILTER_TITLE").InnerText; 
				LogString = "\t" + CNLS.loadString("HLP_FILTER_TITLE")  + m_filterTitles[count] ;
				if (m_filterTitles[count]==null ||  m_filterTitles[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_FILTERTITLE");				  
				}
									
				
				// Get the filter value and check if it is null
				m_filterValues[count] = tempNode.SelectSingleNode("FILTER_VALUE").InnerText ; 
				LogString = "\t" + CNLS.loadString("HLP_FILTER_VALUES") + m_filterValues[count] ;
				if (m_filterValues[count]==null ||  m_filterValues[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_FILTERVALUE");
				}

				// Get the filter attribute and check if it is null
				m_filterAttributes[count] = tempNode.SelectSingleNode("FILTER_ATTRIBUTE").InnerText ; 
				LogString = "\t" + CNLS.loadString("HLP_FILTER_ATTRIBUTES") + m_filterAttributes[count] ;
				if (m_filterAttributes[count]==null ||  m_filterAttributes[count].Trim().Length == 0)
				{
					Errors = CNLS.loadString("ERR_INVALID_FILTERATTR");
				}

				if (Errors != null)
				{
					count++;
					continue;
				}
				/* The namespaces and file names can only be specified once */
				string uniqueKey = m_filterNameSpaces[count] + "-" + m_filterTitles[count]+"-" +m_filterValues[count] + "-" + m_filterAttributes[count]  ;
				if(fileNameList.Contains(uniqueKey))
				{
					Errors = CNLS.loadString("ERR_DUP_FILTER") + uniqueKey;
				} 
				else 
				{
					fileNameList.Add(uniqueKey, uniqueKey);
					count++;
				}
			}
			LogString = "\r\n";

			return true;
		}

		private void removeNameSpaces(string[] nameSpaces)
		{
			// Each namespace is removed only if it is registered, so removing names that are
			// already gone is not an error.
			if (Errors != null) return;
			try
			{
				// Unregister the namespaces. This is for cleanup purposes.
				m_objRegSession.CreateTransaction("");
				int count;
				for (count=0; count < nameSpaces.Length; count ++)
				{
					if(m_objReg.IsNamespace(nameSpaces[count]))
					{
						m_objReg.RemoveNamespace(nameSpaces[count]);
						LogString = CNLS.loadString("HLP_REMOVING_NAME_SPACE") + nameSpaces[count]; 
					}
				}
				m_objRegSession.CommitTransaction();
			}
			catch(Exception error)
			{
				// Reverts everything in this transaction, so namespaces removed before the failure
				// are restored.
				m_objRegSession.RevertTransaction();
				Errors = CNLS.loadString("ERR_REG_FAILED") + HelpLogFullFileName + "\r\n" + error.Message ;
			}
		}
		
		
		private void RegisterNameSpaceAndCollections(bool register)
		{
			if (Errors != null) return;
			// Register the namespaces and the collections
			try
			{
				if (!register)
				{
					// removeNameSpaces opens and commits its own transaction, which is why this
					// returns before one is created here.
					removeNameSpaces(m_colNameSpaces);
					return;
				}
				m_objRegSession.CreateTransaction("");
				for (int count=0; count < m_colNameSpaces.Length; count ++)
				{
					// Register the namespaces and collections files.
					string fileName = m_colFileNames[count];
					LogString = CNLS.loadString("HLP_REGISTERING_NAMESPACE") + m_colNameSpaces[count] + "/" + fileName + "/" + m_colDescriptions[count] ; 
					m_objReg.RegisterNamespace(m_colNameSpaces[count],
						fileName,
						m_colDescriptions[count]);
					if ( m_pBar != null) m_pBar.PerformStep();
				}
				 
				m_objRegSession.CommitTransaction();
			}
			catch(Exception error)
			{
				m_objRegSession.RevertTransaction();
				Errors = CNLS.loadString("ERR_REG_FAILED") + HelpLogFullFileName + "\r\n" + error.Message;
			}
		}

		private void RegisterTheTitles(bool register)
		{
			if (Errors != null) return;

			// Register the titles
			try
			{
				m_objRegSession.CreateTransaction("");
				for (int count=0; count < m_titleNameSpaces.Length; count ++)
				{
					// Register namespaces, title files, index files and titleids
					// check if there is a source namespace for the title.
					if (!m_objReg.IsNamespace(m_titleNameSpaces[count]))
					{
						// A title whose namespace is not registered is skipped with a warning and
						// does not advance the progress bar.
						LogString = CNLS.loadString("HLP_WARNING_NO_TITLE_NAMESPACE") + m_titleNameSpaces[count];
						continue;
					}
					if (register)
					{
						LogString = CNLS.loadString("HLP_REGISTERING_TITLES") + m_titleNameSpaces[count] + "/" + m_titleFileNames[count]  + "/" + m_titleIndexFileNames[count] ; 
					}
					else
					{
						LogString = CNLS.loadString("HLP_UNREGISTERING_TITLES") + m_titleNameSpaces[count] + "/" + m_titleFileNames[count];
					}
					
					string tmpIndex = m_titleIndexFileNames[count].Trim();
					if (tmpIndex != null && tmpIndex.Length == 0)
					{
						tmpIndex = null;
					}
					if (register)
					{
						try
						{
							// A failure for one title is only logged. It does not set Errors, so
							// the remaining titles still register and the transaction still
							// commits.
							m_objReg.RegisterHelpFileSet(m_titleNameSpaces[count],
								m_titleIDs[count],
								m_LCID,
								m_titleFileNames[count],
								tmpIndex,
								null,
								null,
								0,
								0,
								0,
							    0);

						}
						catch (Exception e)
						{
							LogString = CNLS.loadString("HLP_TITLE_WARNING_REG") + m_titleIDs[count] + "/" + m_titleNameSpaces[count] + "/" + m_titleFileNames[count]  + "/" + m_titleIndexFileNames[count]  +" >>>" + e.Message;
						}
					}
					else
					{//Try to un-register 
						try
						{
							m_objReg.RemoveHelpFile(m_titleNameSpaces[count], m_titleIDs[count], m_LCID);
						}
						catch (Exception e)
						{
							LogString = CNLS.loadString("HLP_WARNING_TITLE_UNREG") + m_titleNameSpaces[count] + "/" + m_titleFileNames[count] +" >>>" + e.Message;
						}
					}
					if ( m_pBar != null) m_pBar.PerformStep();
				}
				 
				m_objRegSession.CommitTransaction();
			}
			catch(Exception error)
			{
				m_objRegSession.RevertTransaction();
				Errors = CNLS.loadString("ERR_REG_FAILED")+ HelpLogFullFileName + "\r\n" + error.Message ;
			}
		}
		
	
		private void RegisterThePlugins(bool register)
		{
			if (Errors != null) return;
			// Register the plug-ins
			try
			{
				m_objRegSession.CreateTransaction("");
				int count;
				MSHelpServices.IHxPlugIn PlugIn = (MSHelpServices.IHxPlugIn)m_objRegSession.GetRegistrationObject(MSHelpServices.HxRegisterSession_InterfaceType.HxRegisterSession_IHxPlugIn);
				for (count=0; count < m_plugParentNameSpaces.Length; count ++)
				{
					// check if there is a parent namespace for the plugin.
					if (!m_objReg.IsNamespace(m_plugParentNameSpaces[count]))
					{
						LogString = CNLS.loadString("HLP_WARNING_NO_PLUGP_NAMESPACE") + m_plugParentNameSpaces[count];
						continue;
					}
					//  check if there is a child namespace for the plugin.
					if (!m_objReg.IsNamespace(m_plugChildNameSpaces[count]))
					{
						LogString = CNLS.loadString("HLP_WARNING_NO_PLUGC_NAMESPACE") + m_plugChildNameSpaces[count];
						continue;
					}
					if (register)
					{
						LogString = CNLS.loadString("HLP_REGISTERING_PLUGINS") + m_plugParentNameSpaces[count] + "/"
							+ m_plugChildNameSpaces[count]  + "/" + m_plugChildHXTFile[count] + "/" + m_plugHXAFileNames[count]; 
						try
						{	
							// Plugin are for all languages.
							PlugIn.RegisterHelpPlugIn(m_plugParentNameSpaces[count],
								"_DEFAULT",
								m_plugChildNameSpaces[count],
								m_plugChildHXTFile[count],
								m_plugHXAFileNames[count],
								0); 
						}
						catch (Exception e)
						{
							LogString = CNLS.loadString("HLP_WARNING_REG_NOTOK") + m_plugParentNameSpaces[count]  + "/" + m_plugChildNameSpaces[count]
								+ "/" + m_plugChildHXTFile[count] + "/" + m_plugHXAFileNames[count] + e.Message ;		
						}
					}
					else
					{
						// Try to un-register
						LogString = CNLS.loadString("HLP_UNREGISTERING_PLUGINS") + m_plugParentNameSpaces[count]  + "/" + m_plugChildNameSpaces[count]
							+ "/" + m_plugChildHXTFile[count] + "/" + m_plugHXAFileNames[count];
						try
						{	
							PlugIn.RemoveHelpPlugIn(m_plugParentNameSpaces[count], "_DEFAULT", m_plugChildNameSpaces[count], m_plugChildHXTFile[count], m_plugHXAFileNames[count]); 
						}
						catch (Exception e)
						{
							LogString = CNLS.loadString("HLP_WARNING_UNREG") + m_plugParentNameSpaces[count]  + "/" + m_plugChildNameSpaces[count]
								+ "/" + m_plugChildHXTFile[count]  + "/" + m_plugHXAFileNames[count] + ' ' + e.Message ;
						}
					}
					if ( m_pBar != null) m_pBar.PerformStep();
				}
				 
				m_objRegSession.CommitTransaction();
			}
			catch(Exception error)
			{
				m_objRegSession.RevertTransaction();
				Errors = CNLS.loadString("ERR_REG_FAILED")+ HelpLogFullFileName + "\r\n" + error.Message;
			}
		}

		private void RegisterTheFilters(bool register)
		{
			if (Errors != null) return;
			// Register the filters
			try
			{
				m_objRegSession.CreateTransaction("");
				string customFieldValue;
				int count;
				MSHelpServices.IHxFilters filters = (MSHelpServices.IHxFilters)m_objRegSession.GetRegistrationObject(MSHelpServices.HxRegisterSession_InterfaceType.HxRegisterSession_IHxFilters);
				for (count=0; count < m_filterNameSpaces.Length; count ++)
				{
					// check if there is a namespace for the filter.
					if (!m_objReg.IsNamespace(m_filterNameSpaces[count]))
					{
						LogString = CNLS.loadString("HLP_WARNING_NO_FILT_NAMESPACE") + m_filterNameSpaces[count] + "/" + m_filterTitles[count] ;
						continue;
					}
					// The filters object is bound to one namespace at a time, so it is set again
					// for every filter before use.
					filters.SetNamespace(m_filterNameSpaces[count]);
					// Builds the filter expression from attribute and value. For example,
					// attribute "Product" and value "DB2" give "Product"="DB2", quotes included.
					customFieldValue = "\"" + m_filterAttributes[count] + "\"=\"" + m_filterValues[count] + "\"";
					if (register)
					{
						LogString = CNLS.loadString("HLP_REGISTERING_FILTERS") + m_filterNameSpaces[count] + "/" + m_filterTitles[count] ; 
						try
						{	
							filters.RegisterFilter(m_filterTitles[count], customFieldValue);

						}
						catch (Exception e)
						{
							LogString = CNLS.loadString("HLP_FILT_WARNING") + m_filterNameSpaces[count]   + "/" + m_filterTitles[count]+" >>>" + e.Message;
						}
					}
					else
					{
						// Try to un-register
						LogString = CNLS.loadString("HLP_UNREGISTERING_FILTERS") + m_filterNameSpaces[count]  + "/" + m_filterTitles[count];
						try
						{	
							filters.RemoveFilter(m_filterTitles[count]);
						}
						catch (Exception e)
						{
							LogString = CNLS.loadString("HLP_WARN_FLT_UNREG") + m_filterNameSpaces[count]    + "/" + m_filterTitles[count]+" >>>" + e.Message;
						}
						
					}
					if ( m_pBar != null) m_pBar.PerformStep();
				}
				 
				m_objRegSession.CommitTransaction();
			}
			catch(Exception error)
			{
				m_objRegSession.RevertTransaction();
				Errors = CNLS.loadString("ERR_REG_FAILED") + HelpLogFullFileName + "\r\n" + error.Message;
			}
		}
		/// <summary>
		/// Removes items in reverse dependency order: filters, plug-ins, titles, then the
		/// namespaces they depend on. Each step is skipped once Errors is set.
		/// </summary>
		private void _UnRegister()
		{
			RegisterTheFilters(false);
			RegisterThePlugins(false);
			RegisterTheTitles(false);
			RegisterNameSpaceAndCollections(false);
			if (Errors == null)
				LogString = "\r\n" + CNLS.loadString("HLP_UNREG_COMPLETED_WITH_SUCCESS")+ "\r\n";
		}

		private void _Register()
		{
			LogString = "\r\n" +CNLS.loadString("HLP_UNREGISTERATION_FOR_REGISTER") ;
			// Registering always removes any earlier registration of the same items first, so
			// running it twice does not leave duplicates behind.
			_UnRegister();
			// Namespaces must be registered first. Titles, plug-ins and filters each skip any item
			// whose namespace IsNamespace does not find.
			RegisterNameSpaceAndCollections(true);
			RegisterTheTitles(true);			
			RegisterThePlugins(true);
			RegisterTheFilters(true);
			if (Errors == null)
				LogString = "\r\n" +CNLS.loadString("HLP_COMPLETED_WITH_SUCCESS");
		}
	
		public void Register()
		{
			LogString = "\r\n" + CNLS.loadString("HLP_DIVIDER")+ "\r\n";
			LogString = CNLS.loadString("HLP_REG_STARTING") + System.DateTime.Now.ToString();
			HelpRegisterer(true);
		}
		public void UnRegister()
		{
			LogString = CNLS.loadString("HLP_STARTING_REMOVAL") + System.DateTime.Now.ToString();
			HelpRegisterer(false);
		}

		
		/// <summary>
		/// Compile must succeed with no errors before any COM session is created. Unregistering
		/// uses the same parse, but does not require the help files to exist.
		/// </summary>
		private void HelpRegisterer(bool register)
		{
			if (!Compile(register))
			{
				return;
			}
			if (Errors != null) return;
			//
			// Register Help if no errors in parse otherwise exit
			//
			try
			{
				// Initialize Registration services
				m_objRegSession = new MSHelpServices.HxRegisterSessionClass();

				// obtain the registration object for registration names\spaces
				m_objRegSession.CreateTransaction("");
				// This transaction only obtains the IHxRegister object. Each step below opens its
				// own transaction, so the steps commit or revert separately.
				m_objReg = (MSHelpServices.IHxRegister)m_objRegSession.GetRegistrationObject(MSHelpServices.HxRegisterSession_InterfaceType.HxRegisterSession_IHxRegister);

				// Commit the transaction. 
				m_objRegSession.CommitTransaction();

				// Progreess Bar Increment.
				if (m_pBar != null)
				{
					// Ten units for each item of every kind, plus ten spare. For example, 2
					// collections, 3 titles, 1 plug-in and 1 filter give 10*(1+2+3+1+1) = 80.
					m_pBar.Maximum = 10*(m_plugParentNameSpaces.Length + m_colNameSpaces.Length + m_titleNameSpaces.Length + m_filterNameSpaces.Length + 1);
					m_pBar.Increment(1);
				}
				// UnRegister first
				if (!register)
				{
					_UnRegister();
				}
				else
				{
					_Register();
				}
				if ( m_pBar != null) m_pBar.PerformStep();


			}
			catch(Exception error)
			{
				// This handler also catches failures from creating the COM session. In that case
				// m_objRegSession is still null and there is nothing to revert.
				if (m_objRegSession != null)
					m_objRegSession.RevertTransaction();
				Errors = CNLS.loadString("ERR_REG_FAILED") + HelpLogFullFileName + "\r\n" + error.Message ;
			}
		}

		/// <summary>
		/// Returns the text of the first node matching xpath across the whole document. It throws
		/// if nothing matches.
		/// </summary>
		private string findValue(string xpath)
		{
			XmlNode theCompNode = m_helpXML.SelectSingleNode(xpath);
			return theCompNode.InnerText;
		}

		/// <summary>
		/// Returns the inner text of every node under topNode that matches xpath, in document
		/// order. It returns an empty array when nothing matches.
		/// </summary>
		private string[] findValues(string xpath, XmlNode topNode)
		{
			string[] ret;
			XmlNodeList theCompNodeList = topNode.SelectNodes( xpath);
			ret = new string[theCompNodeList.Count];
			int count = 0;
			foreach(XmlNode tempCompNode in theCompNodeList)
			{
				ret[count] = tempCompNode.InnerText;
				count ++;
			}
			return ret;
		}
		#endregion
	}
}
