/*
 * Compares NLS string XML files, sets up localized F1 help links and IME modes for Windows Forms
 * controls, and finds the client install path. Culture state sits in static fields that are filled
 * lazily by initializeTheCulture on first use by LocaleLanguage, the help and IME helpers,
 * getXmlEncoding and IsLocaleUnicode. RegisterDynamicHelp does nothing until both SetHelpNamespace
 * and SetHelpParentNamespace have been called with non-null values. CompareThe2NLSFiles loads two
 * documents, runs NLSFileDiffs in both directions, formats each result with WriteToTheErrorLog,
 * and optionally writes the combined text to a log file.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Xml;
using System.Windows.Forms;


namespace IBM.Data.Utilities {
public class X_CNLS {
	/// <summary>
	/// Public and writable, so a value set here before first use is the culture that
	/// initializeTheCulture builds instead of the current culture.
	/// </summary>
	public static string m_language = null;
	private static CultureInfo m_cultureInfo = null;
	private static int m_LCID;
	/// <summary>
	/// Markers appended after a tag name in diff lists and log lines, e.g. "TITLE :: Does NOT
	/// Exist! ".
	/// </summary>
	private static string DUPLICATE_ID = " :: Has Duplicate(s)!";
	private static string MISSING_ID = " :: Does NOT Exist! ";

    private static string m_helpNamespace = null;
    private static string m_helpParentNamespace = null;

    public X_CNLS() {
	}

	/// <summary>
	///	It will get the path where SQLLib is installed.
	/// </summary>
    public static string GetTheDB2Path()
    {

        IfxPathLocator csdkLocator = new IfxPathLocator();
        // Null here only when the INFORMIX environment registry key could not be opened; otherwise
        // the path ends with a directory separator.
        string retVal = csdkLocator.GetCSDKInstallPath();

        // If the informix path was not found, try the db2 path
        if (retVal == null)
        {
            // Falls back to the DB2PATH environment variable, which is returned as set, without a
            // trailing separator being added.
            retVal = Environment.GetEnvironmentVariable("DB2PATH");
        }

        return retVal;
    }

	/// <summary>
	///	It will get the language as set the user at OS level.
	/// </summary>
	public static string LocaleLanguage {
        get {
			// Lazy initialization: the culture is resolved on the first read and reused
			// afterwards.
			if (m_language == null)
				initializeTheCulture();
			return m_language;
		}
	}

	private static void initializeTheCulture() {
		// A preset language name is turned into a CultureInfo; otherwise the current culture
		// supplies both the object and its name, e.g. "en-US".
		if (m_language != null) {
			m_cultureInfo = new System.Globalization.CultureInfo(m_language);
		}
		else {
			m_cultureInfo = CultureInfo.CurrentCulture;
			m_language = m_cultureInfo.ToString();
                }
                m_LCID = m_cultureInfo.LCID;            
	}

	/// <summary>
	///	this method will register the control to the HelpProvider and map the FQHelpKeyword 
	///	with the loaded namespace
	/// </summary>
	public static void RegisterDynamicHelp(HelpProvider hp, Control ctl, string htmlFileName, string f1KeyWord) {
        // Skipped silently until both help namespaces have been set, leaving the control without
        // F1 help.
        if (m_helpParentNamespace != null && m_helpNamespace != null)
        {
            if (m_cultureInfo == null)
                initializeTheCulture();
            int lcid = 1033;
            hp.HelpNamespace = "ms-help://" + m_helpParentNamespace + "/" + m_helpNamespace + "." + lcid.ToString().Trim() + "/IBMDevAddInHelp/html/" + htmlFileName;
            hp.SetHelpKeyword(ctl, f1KeyWord);
        }
	}

	/// <summary>
	/// Same as the overload above, but the caller's nameSpace replaces the fixed IBMDevAddInHelp
	/// folder in the URL.
	/// </summary>
	public static void RegisterDynamicHelp(HelpProvider hp, Control ctl, string htmlFileName, string f1KeyWord, String nameSpace) {
        if (m_helpParentNamespace != null && m_helpNamespace != null)
        {
            if (m_cultureInfo == null)
                initializeTheCulture();
            int lcid = 1033;
            hp.HelpNamespace = "ms-help://" + m_helpParentNamespace + "/" + m_helpNamespace + "." + lcid.ToString().Trim() + "/" + nameSpace + "/html/" + htmlFileName;
            hp.SetHelpKeyword(ctl, f1KeyWord);
        }
	}

	/// <summary>
	///   compare the master xml file with all the other language xml files and 
	///   check if the tag is present in the master xml file or not 
	/// </summary>
	public static SortedList NLSFileDiffs(XmlDocument doc1, XmlDocument doc2, bool checkForDup) {
		XmlNode node = null;
		SortedList retVal = new SortedList();
		SortedList haveSeenAlready = new SortedList();

		// Walks every child element of the NLS_STRINGS root in doc1 and looks up the first element
		// of the same name in doc2.
		XmlNodeList nodeList = doc1.SelectNodes("/NLS_STRINGS/*");
		foreach (XmlNode nod in nodeList) {
			String nodeExpr = "/NLS_STRINGS/" + nod.Name;
			node = doc2.SelectSingleNode(nodeExpr);
			// An absent element and one whose text is only whitespace both count as missing.
			if (node == null || node.InnerText == null || node.InnerText.Trim().Length == 0) {
				// SortedList keys must be unique, so a name that doc1 repeats is listed once.
				retVal[nod.Name] = MISSING_ID;
			}
			else {
				// Only names that doc2 has can reach here, so a name is never marked both missing
				// and duplicate. The second occurrence in doc1 adds one DUPLICATE_ID entry, and
				// later repeats are ignored.
				if (checkForDup) {
					if (haveSeenAlready.Contains(nod.Name)) {
						if (!retVal.Contains(nod.Name)) {
							retVal.Add(nod.Name, DUPLICATE_ID);
						}
					}
					else {
						haveSeenAlready.Add(nod.Name, null);
					}
				}
			}
		}
		return retVal;
	}

	/// <summary>
	///	To write the log files to the respective file directory.
	/// </summary>
	private static string WriteToTheErrorLog(string errorFileName, SortedList diffList1, string xmlFileName) {
		String retVal = null;
		// An empty list yields null, with no header, so the caller can test for the presence of
		// errors.
		if (diffList1.Count != 0)
			retVal = "\r\nFollowing are error(s) found in " + xmlFileName + "\r\n";
		IEnumerator enumerator = diffList1.Keys.GetEnumerator();
		while (enumerator.MoveNext()) {
			string key = (String)enumerator.Current;
			String stringVal = (String)diffList1[key];
			// Each entry becomes a line of tag name plus marker, in the list's sorted key order.
			retVal += "\r\n" + key + stringVal;
		}
		return retVal;
	}

	/// <summary>
	/// Compare the Master XML file with the other language XML file
	/// </summary>
	public static bool CompareThe2NLSFiles(
		String masterXMLFileName, String xmlFile2,  String logFileName,
		out SortedList diffList1, out SortedList diffList2, out String logResult) {

		diffList1 = null;
		diffList2 = null;
		logResult = null;
		// Returns false with all outputs null when either file name is missing.
		if (masterXMLFileName == null || xmlFile2 == null)
			return false;
		XmlDocument doc1;
		XmlDocument doc2;

		try {
				doc1 = new XmlDocument();
				doc2 = new XmlDocument();
				// Setting XmlResolver to null keeps Load from fetching external resources such as
				// DTDs.
				doc1.XmlResolver = null;
				doc2.XmlResolver = null;
		}
        catch (System.Exception e) {
			// logResult starts null; appending to null in C# yields just the appended text.
			logResult += "\r\n\r\n==================================\r\n\r\n";
			logResult += "Could not open/load " + xmlFile2 + "\r\n";
			logResult += "\r\n" + e.Message + "\r\n";
			logResult += "\r\n\r\n==================================\r\n\r\n";
			MessageBox.Show(e.Message);
			return false;
		}

		// load up the master XML document
		try {
			doc1.Load(masterXMLFileName);
		}
        catch (System.Exception e) {
			logResult += "\r\n\r\n==================================\r\n\r\n";
			logResult += "Could not open/load " + masterXMLFileName + "\r\n";
			logResult += "\r\n" + e.Message + "\r\n";
			logResult += "\r\n\r\n==================================\r\n\r\n";
			MessageBox.Show("Unable to load the XML document " + masterXMLFileName + "\r\n" + e.Message, "Error Loading XML");
			return false;
		}

		// load up the XML document you wish to compare to
		try {
			doc2.Load(xmlFile2);
		}
        catch (System.Exception e) {
			logResult += "\r\n\r\n==================================\r\n\r\n";
			logResult += "Could not open/load " + xmlFile2 + "\r\n";			
			logResult += "\r\n" + e.Message + "\r\n";
			logResult += "\r\n\r\n==================================\r\n\r\n";
			MessageBox.Show("Unable to load the XML document " + xmlFile2 + "\r\n" + e.Message, "Error Loading XML");
			return false;
		}
		// diffList1 holds master tags that are missing or blank in the second file. diffList2
		// holds second-file tags that are missing in the master, plus names that the second file
		// repeats.
		diffList1 = NLSFileDiffs(doc1, doc2, false);
		diffList2 = NLSFileDiffs(doc2, doc1, true);
		logResult = WriteToTheErrorLog(logFileName, diffList1, masterXMLFileName);
		// The separator is added only when the master comparison produced errors. A null result
		// from the second comparison concatenates as nothing, so two clean files leave just the
		// closing separator.
		if (logResult != null)
			logResult += "\r\n\r\n==================================\r\n\r\n";
		logResult += WriteToTheErrorLog(logFileName, diffList2, xmlFile2);
		logResult += "\r\n\r\n==================================\r\n\r\n";

		// write to the log file
		if (logFileName != null) {
			try {
				// FileMode.Create overwrites any existing log.
				using (FileStream fs = new FileStream(logFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
					StreamWriter fswriter = new StreamWriter(fs);
					fswriter.Write(logResult);
					fswriter.Close();
				}
			}
			catch (System.Exception e) {
				throw e;
			}
		}
		return true;
	}

	/// <summary>
	///	Load the IME based on the Locale.
	/// </summary>
	public static ImeMode GetNLSImeMode(String locale) {
		try {
			// Matching is exact and case-sensitive: Japanese and Chinese names switch the IME on,
			// Korean selects Alpha, and anything else (including a null locale, whose exception is
			// caught) gives NoControl.
			if (locale.Equals("ja") || locale.Equals("ja-JP") ||
				locale.Equals("zh-HK") || locale.Equals("zh-MO") ||
				locale.Equals("zh-CN") || locale.Equals("zh-CHS") ||
                locale.Equals("zh-SG") || locale.Equals("zh-CHT")) {
				return ImeMode.On;
			}
			else if (locale.Equals("ko") || locale.Equals("ko-KR")) {
				return ImeMode.Alpha;
			}
		}
		catch (System.Exception){
		}
		return ImeMode.NoControl;
	}

	public static void SetControlsImeModeProperty(System.Windows.Forms.Control control) {
		if (m_cultureInfo == null)
			initializeTheCulture();
		String str = m_language.Trim();

		// Only these ten names go on to change IME modes; other cultures leave controls untouched.
		if (!str.Equals("ja") && !str.Equals("ja-JP") &&
			!str.Equals("zh-HK") && !str.Equals("zh-MO") &&
			!str.Equals("zh-CN") && !str.Equals("zh-CHS") &&
			!str.Equals("zh-SG") && !str.Equals("zh-CHT") &&
			!str.Equals("ko") && !str.Equals("ko-KR"))
			return;
		_setCtlImModeProperty(control, str);
	}

	private static void _setCtlImModeProperty(System.Windows.Forms.Control control, String locale) {
		// Each child gets its ImeMode from its parent's loop after its own subtree is done, and a
		// container then sets its own. A control without children that is passed in directly is
		// left unchanged.
		if (control.Controls != null && control.Controls.Count != 0) {
			foreach (System.Windows.Forms.Control ctr in control.Controls) {
				_setCtlImModeProperty(ctr, locale);
				ctr.ImeMode = GetNLSImeMode(locale);
			}
			control.ImeMode = GetNLSImeMode(locale);
		}
	}

	public static String getXmlEncoding() {
		if (m_cultureInfo == null)
			initializeTheCulture();
		m_language.Trim();
		// The encoding is "UTF-16" whatever the culture is.
		return "UTF-16";
	}

	/// <summary>
	///	 Check if the Locale is Unicode based.
	/// </summary>
	public static bool IsLocaleUnicode(out String lang) {
		if (m_cultureInfo == null)
			initializeTheCulture();
		String language = m_language.Trim();
		lang = language;
		// This list differs from the IME lists: it includes zh-TW but not the bare "ja".
		if (language.Equals("ja-JP") || language.Equals("ko-KR") ||
			language.Equals("zh-CHS") || language.Equals("zh-CN") || 
			language.Equals("zh-HK") || language.Equals("zh-MO") || 
			language.Equals("zh-SG") ||
			language.Equals("zh-CHT") || language.Equals("ko") ||
			language.Equals("zh-TW"))
			return true;
		return false;
	}

	/// <summary>
	///	 Returns the XML prolog declaring the encoding.
	/// </summary>
	public static String GetXMLProLogEncoding() {
		// Yields <?xml version="1.0" encoding="UTF-16" ?>.
		return "<?xml version=\"1.0\" encoding=\"" + getXmlEncoding() + "\" ?>";
	}

	public static void SetHelpNamespace(String helpNamespace) {
		m_helpNamespace = helpNamespace;
	}

	public static void SetHelpParentNamespace (String helpNamespace) {
		m_helpParentNamespace = helpNamespace;
	}
}
}
