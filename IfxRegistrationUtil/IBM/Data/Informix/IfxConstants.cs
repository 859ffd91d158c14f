/*
 * Gathers string constants for the Informix provider's assembly and policy files, the registry
 * keys and value names that locate Informix, Visual Studio .NET and the .NET Framework, and the
 * names of a tool and two batch files.
 */
using System.Reflection;

namespace IBM.Data.Informix
{
	/// <summary>
	/// IfxConstants class for IBM.Data.Informix installations
	/// </summary>
      
   internal sealed class IfxConstants
	{
        #region Assembly Configuration Constants
        /// <summary>
        /// The file name and the assembly name differ only by the .dll extension, so a change to
        /// one needs the same change to the other.
        /// </summary>
        internal const string INFORMIX_ASSEMBLY_FILE_NAME    = "IBM.Data.Informix.dll";
        internal const string INFORMIX_ASSEMBLY_NAME         = "IBM.Data.Informix";
        internal const string PUBLIC_KEY_TOKEN               = "7c307b91aa13d208";

        /// <summary>
        /// Both version constants hold the same text, so code reading either one gets 2.90.1.0.
        /// </summary>
        internal const string INFORMIX_ASSEMBLY_VERSION10         = "2.90.1.0";
        internal const string INFORMIX_ASSEMBLY_VERSION11         = "2.90.1.0";
        /// <summary>
        /// The policy file name and policy name likewise differ only by the .dll extension; the XML
        /// file name is separate from both.
        /// </summary>
        internal const string INFORMIX_POLICY_FILE_NAME      = "policy.8.1.IBM.data.Informix.dll";
        internal const string INFORMIX_POLICY_NAME           = "policy.8.1.IBM.data.Informix";
        internal const string INFORMIX_POLICY_XML_FILE_NAME  = "nmpPolicy81.xml";
        internal const string INFORMIX_POLICY_ASSEMBLY_VERSION11  = "0.0.0.0";
        #endregion Assembly Configuration Constants

        #region Registry Keys
        /// <summary>
        /// IfxPathLocator reads INFORMIXDIR under this same subkey but keeps its own copy of the
        /// path, so the two must be changed together.
        /// </summary>
        internal const string INFORMIX_PATH_KEY              = "SOFTWARE\\INFORMIX\\ENVIRONMENT";
        internal const string INFORMIX_PATH_VALUE            = "DB2PATH";

        /// <summary>
        /// The 7.0 and 7.1 keys are both read through the one InstallDir value name.
        /// </summary>
        internal const string VSNET2002_PATH_KEY             = "SOFTWARE\\MICROSOFT\\VisualStudio\\7.0";
        internal const string VSNET2003_PATH_KEY             = "SOFTWARE\\MICROSOFT\\VisualStudio\\7.1";
        internal const string VSNET_KEY_NAME                 = "InstallDir";
        internal const string VSNET2003_VERSION              = "2003";

        /// <summary>
        /// The path ends with a backslash, so a subkey name appended to it needs no separator.
        /// </summary>
        internal const string INFORMIX_VS71_REGISTRY_KEY     = "SOFTWARE\\Microsoft\\VisualStudio\\7.1\\AssemblyFolders\\IBM DB2 .NET Data Provider\\";

        internal const string KEY_NAME                       = "";

        internal const string FRAMEWORK_PATH_KEY             = "SOFTWARE\\MICROSOFT\\.NETFRAMEWORK";
        internal const string FRAMEWORK_PATH_VALUE           = "InstallRoot";

        internal const string FRAMEWORK_V10_DIR              = "v1.0.3705";
        internal const string FRAMEWORK_V11_DIR              = "v1.1.4322";

        internal const string SDK_V10_PATH_VALUE             = "sdkInstallRoot";
        internal const string SDK_V11_PATH_VALUE             = "sdkInstallRootv1.1";
	
        internal const string NET_V10_DIRECTORY              = "netf10";
	    internal const string NET_V11_DIRECTORY              = "netf11";
		
	    /// <summary>
	    /// These are bare file names with no folder, so a caller has to resolve them against a path
	    /// of its own.
	    /// </summary>
	    internal const string GACUTIL                        = "gacutil.exe";
 		
	    internal const string INFORMIX_VSNET_TOOLS_REG      = "db2vsrgx.bat";
        internal const string INFORMIX_VSNET_TOOLS_UREG     = "db2vsurgx.bat";
        #endregion Registry Keys
   }
}
