using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

using IBM.Data.Utilities;
namespace IBM.Data.Informix
{
	sealed class IfxTBoxReg
	{
		public static bool gacutilv10 = true;
		public static bool isDebug = false;
		
		/// <summary>
		/// Get the Installation path from an Opened Key in LocalMachine
		/// </summary>
		/// <param name="subkey">The subkey identifier</param>
		/// <param name="keyname">Name of the value to read</param>
		/// <returns>The filepath that is stored in the subkey, null if subkey is null</returns>
		public string GetInstallPath(string subkey, string keyname)
		{
			RegistryKey regKey = Registry.LocalMachine;
			RegistryKey subKey = null;
			string instpath = null;
			try
			{
				// A missing or unreadable key yields null instead of an exception, so callers
				// treat null and empty the same as "not installed".
				subKey = regKey.OpenSubKey(subkey);
			}
			catch(ArgumentNullException)
			{}
			catch(ArgumentException)
			{}
			catch(System.IO.IOException)
			{}
			catch(System.Security.SecurityException)
			{}
			catch(Exception e)
			{
				throw e;
			}

			if(subKey != null )
			{
				try{
					instpath = (string)subKey.GetValue(keyname);
					subKey.Close();
					}
				catch(Exception e)
				{
					throw e;
				}
			}
			// A non-empty path gets a trailing separator so callers can append file or folder
			// names directly, e.g. "C:\Windows\Microsoft.NET\Framework" becomes "...\Framework\"
			// before "v1.1.4322" is added.
			if(instpath != null)
				if(!(instpath==string.Empty) && !(instpath.EndsWith("\\")))
					instpath += Path.DirectorySeparatorChar;

			return instpath;
		}


		/// <summary>
		/// Register a Key
		/// </summary>
		/// <param name="subKey">Key Name</param>
		/// <param name="subKeyValue">Key Value</param>
		public void RegisterKey(string subKey, string subKeyValue)
		{
			RegistryKey regKey = Registry.LocalMachine;
			RegistryKey prKey;
			try 
			{
				// The key is deleted first so it is recreated holding only the default value; the
				// false argument means a missing key is not an error. Deletion fails if the key
				// has child subkeys.
				regKey.DeleteSubKey(subKey,false);
				prKey = regKey.CreateSubKey(subKey);
				// An empty name sets the key's default value.
				prKey.SetValue("",subKeyValue);
				prKey.Close();
			}
			catch(System.Security.SecurityException)
			{
				Console.WriteLine("The user does not have permission to create a registry key.");
			}
			catch(System.IO.IOException)
			{
				Console.WriteLine("The Registry Key on which this method is being invoked is closed.");
			}
			catch(System.UnauthorizedAccessException)
			{
				Console.WriteLine("The Registry key cannot be written to.");
			}
			catch(Exception e)
			{
				Console.WriteLine("Exception thrown when creating registry key: {0}", e);
			}
		}


		/// <summary>
		/// Deletes a key (must only contain default keys)
		/// </summary>
		/// <param name="subKey">Name of key to be deleted.</param>
		public bool DeleteKey(string subKey)
		{
			RegistryKey regKey = Registry.LocalMachine;
			bool result = true;

			try
			{
				// The true argument makes a missing key throw, so the method returns false when
				// nothing was deleted as well as on failure.
				regKey.DeleteSubKey(subKey, true);
			}
			catch(System.InvalidOperationException)
			{
				if(isDebug)
					Console.WriteLine("The subkey being deleted has child subkeys. \n");
				result = false;
			}
			catch(System.ArgumentNullException)
			{
				if(isDebug)
					Console.WriteLine("The subkey being deleted is a null reference. \n");
				result = false;
			}
			catch(System.Security.SecurityException)
			{
				if(isDebug)
					Console.WriteLine("The user does not have RegistryPermission.SetInclude(delete, currentKey) access.\n");
				result = false;
			}
			catch(Exception e)
			{
				if(isDebug)
					Console.WriteLine("Exception thrown when deleting registry key: {0}\n", e);
				result = false;
			}
			return result;
		}


		/// <summary>
		/// Executes a command with arguments in a command prompt.  Waits for the 
		/// command to exit before returning.
		/// </summary>
		/// <param name="fileName">Name of the executable</param>
		/// <param name="directoryPath">Path to the executable</param>
		/// <param name="workingDirectory">The working where the utilitity should be run from</param>
		/// <param name="psArgs">Arguments to follow the executable</param>
		/// <param name="checkErrors">Flag that determines if method should check return codes from exeecutable and exit if nonzero.</param>
		/// <param name="checkFile">Flag that determines if method should check for existence of filename in the directoryPath location.</param>
		public void RunExecutable(string fileName, string directoryPath, string workingDirectory,
			string psArgs, bool checkErrors, bool checkFile)
		{
			ProcessStartInfo pInfo = new ProcessStartInfo();
			pInfo.WorkingDirectory = workingDirectory;
			pInfo.UseShellExecute = false;
			pInfo.RedirectStandardError = true;
			if((psArgs != null) && (!(psArgs==String.Empty)))
				pInfo.Arguments = psArgs;
			// directoryPath must already end in a separator because it is joined without one here,
			// while the existence check below inserts one.
			pInfo.FileName = directoryPath + fileName;
			Process proc;
			if(isDebug)
				Console.WriteLine("filename: {0}, directoryPath: {1}, workingDirectory: {2}, psArgs: {3}",
					fileName,directoryPath, workingDirectory, psArgs);

		// When the file is absent the method returns silently, which lets optional tools be
		// skipped without ending setup.
		if(checkFile)
		{
			if(File.Exists(directoryPath+ Path.DirectorySeparatorChar + fileName))
				{
					if(isDebug)
						Console.WriteLine("{0} in directory: {1} exists", fileName,directoryPath);
				}
				else
				{
					if(isDebug)
						Console.WriteLine("{0} in directory: {1} not found", fileName,directoryPath);
					return;
				}
			}
			try
			{
				proc = Process.Start(pInfo);
				// Standard error is drained first, so a child that fills the pipe cannot block.
				proc.StandardError.ReadToEnd();
				proc.WaitForExit();
				// Nonzero exit codes end the whole program with -1 when checking errors or
				// debugging; otherwise they are ignored.
				if(checkErrors ||  isDebug)
				{
					if(proc.ExitCode != 0)
					{
						Console.WriteLine("Error:  Installation failed");
						Console.WriteLine("Process exit code: {0}", proc.ExitCode);
						Console.WriteLine("Unable to execute '{0} {1}'",fileName,psArgs);
						// Environment.Exit ends the process immediately, so the catch below does
						// not see this path.
						System.Environment.Exit(-1);
					}
				}
				proc.Close();
			}
			catch(Exception e)
			{
				if(checkErrors || isDebug)
				{
					Console.WriteLine("Exception caught when running {0}: {1}", fileName,e);
				}
			}
		}

		// <summary>
		/// Get the DB2PATH from the registy and append Bin at the end.
		/// </summary>
		/// <param name="subkey">The subkey whose value shall be retrieved</param>
		/// <param name="keyname">Name of the key whose value should be retrieved</param>
		/// <returns>The value for subkey and keyname</returns>
		public string GetDB2Path(string subkey, string keyname)
		{
			string db2path = null;
			db2path = GetInstallPath(subkey, keyname);
			// A missing or empty value ends the program, so callers always get a path ending in
			// "Bin\".
			if(!(db2path != null) || (db2path == String.Empty))
			{
				Console.WriteLine("Error:  Installation failed - Unable to find registry key value {0} : {1}. \n", "SOFTWARE\\INFORMIX\\ENVIRONMENT", "DB2PATH");
				System.Environment.Exit(-1);
			}
			if(isDebug)
				Console.WriteLine("DB2 Path taken from registry key {0}: value {1} is {2}", "SOFTWARE\\INFORMIX\\ENVIRONMENT", "DB2PATH", db2path);
			db2path = db2path + "Bin" + Path.DirectorySeparatorChar;	//add the Bin
			return db2path;
		}


		/// <summary>
		/// Get the [v1.0, v1.1] framework installation path from the windows registry and the formulate the path for the framework files.  Will test whether the framework is installed on the machine,
		/// if neither framework has been install,the program will exit with errorlevel -1.
		/// </summary>
		/// <Param name="v10frameworkPath">The v1.0 framework installation path.</Param>
		/// <Param name="frameworkv10">Boolean flag that indicates whether the .net framework V1.0 is installed.</Param>
		/// <Param name="v11frameworkPath">The v1.1 framework installation path.</Param>
		/// <Param name="frameworkv11">Boolean flag that indicates whether the .net framework V1.1 is installed.</Param>
		public void GetFrameworkPaths(ref string v10frameworkPath, ref bool frameworkv10,
			ref string v11frameworkPath, ref bool frameworkv11)
		{
			string frameworkPath = null;

			frameworkPath = GetInstallPath("SOFTWARE\\MICROSOFT\\.NETFRAMEWORK","InstallRoot");
			if(!(frameworkPath != null) || (frameworkPath == String.Empty))
			{
				Console.WriteLine("Error:  Installation failed - Unable to find registry key value {0}: {1}. Please install the .NET Framework.\n", "SOFTWARE\\MICROSOFT\\.NETFRAMEWORK", "InstallRoot");
				System.Environment.Exit(-1);
			}
			if(isDebug)
				Console.WriteLine("frameworkPath:" +frameworkPath + "\n");
			// These folder names are the fixed release numbers of the v1.0 and v1.1 frameworks
			// under InstallRoot.
			v10frameworkPath = frameworkPath + IfxConstants.FRAMEWORK_V10_DIR;
			v11frameworkPath = frameworkPath + IfxConstants.FRAMEWORK_V11_DIR;

			// A separator is added only when the folder exists, so a path without a trailing
			// separator marks a framework that is absent.
			if(System.IO.Directory.Exists(v10frameworkPath))
			{
				v10frameworkPath = v10frameworkPath + Path.DirectorySeparatorChar ;
				frameworkv10 = true;
				if(isDebug)
					Console.WriteLine(".NET v1.0 Framework is installed");
			}

			if(System.IO.Directory.Exists(v11frameworkPath))
			{
				v11frameworkPath = v11frameworkPath + Path.DirectorySeparatorChar;
				frameworkv11 = true;
				if(isDebug)
					Console.WriteLine(".NET v1.1 Framework is installed");

			}
			// The process ends when neither framework folder exists, so callers can rely on at
			// least one flag being true afterwards.
			if((!frameworkv10) && (!frameworkv11))
			{
				Console.WriteLine("Unsupported version of .NET framework installed on system. Exiting without registering assembly.");
				System.Environment.Exit(-1);
			}
		}


		/// <summary>
		 /// Get the SDK path for .NET v1.0 or v1.1 and formulate the path for CLR binaries.
		/// </summary>
		/// <param name="sdkPath">Value of the .Net SDK installation path</param>
		/// <returns>Always true.</returns>
		public bool GetSDKPath(ref string sdkPath)
		{
			bool foundSDK = false;
			sdkPath = GetInstallPath("SOFTWARE\\MICROSOFT\\.NETFRAMEWORK","sdkInstallRoot");
			// The v1.0 SDK value is tried first; only when it is missing is the v1.1 value read,
			// which also clears gacutilv10.
			if(!(sdkPath != null) || (sdkPath == String.Empty))
			{
				sdkPath = GetInstallPath("SOFTWARE\\MICROSOFT\\.NETFRAMEWORK","sdkInstallRootv1.1");
				if(!(sdkPath != null) || (sdkPath == String.Empty))
				{
					if(isDebug)
						Console.WriteLine("Neither SDK v.10 or SDK v1.1 is installed.");
					foundSDK = false;
				}
				else
				{
					gacutilv10 = false;
					// This assignment runs on every path, so the method returns true even when
					// neither SDK registry value was found.
					foundSDK = true;
				}
			}
			foundSDK = true;
			// When neither SDK value exists, sdkPath is null here and the concatenation yields
			// "bin\"; concatenating a null string in C# gives the other operand.
			sdkPath = sdkPath + "bin" + Path.DirectorySeparatorChar;
			if(isDebug)
				Console.WriteLine("sdkpath:" +sdkPath + "\n");
			return foundSDK;
		}


		/// <summary>
		/// Test if Visual Studio .net is installed on this machine.
		/// </summary>
		/// <param name="subkey">The subkey whose value shall be retrieved</param>
		/// <param name="keyname">Name of the key whose value should be retrieved</param>
		/// <param name="version">Visual Studio.net version</param>
		/// <returns>True if VS.net is installed, false otherwise</returns>
		public bool GetVSNetPath(string subkey, string keyname, string version)
		{
			bool VSNetInstalled = true;
			string VSNetPath = null;
			VSNetPath = GetInstallPath(subkey, keyname);
			if(!(VSNetPath != null) || (VSNetPath == String.Empty))
				VSNetInstalled = false;
			if(isDebug)
			{
				if (VSNetInstalled)
					Console.WriteLine("Visual Studio {0} .NET Path: {1} ", version, VSNetPath);
				else
					Console.WriteLine("Visual Studio .NET {0} not installed on this machine", version); 
			}
			return VSNetInstalled;
		}


		/// <summary>
		/// Registes or unregisters the dll into the Global Assembly Cache for each of .net framework v1.0 or v1.1.
		/// </summary>
		/// <param name="frameworkv10">Boolean value that indicates that .Net Framework V1.0 is installed.</param>
		/// <param name="frameworkv11">Boolean value that indicates that .Net Framework V1.1 is installed.</param>
		/// <param name="v10dllPath">The .Net Framework V1.0 assembly installation path.</param>
		/// <param name="v11dllPath">The .Net Framework V1.1 assembly installation path.</param>
		/// <param name="register">Boolean value that indicates if the dll should be registered or unregistered from the GAC</param>
		public void RegisterAssembly(bool frameworkv10, bool frameworkv11, string v10dllPath, string v11dllPath, bool register)
		{
			string windir = null;
			try
			{
				// Reading an undefined variable returns null rather than throwing, so windir can
				// be null and the GAC paths then start with a separator.
				windir = Environment.GetEnvironmentVariable("SYSTEMROOT");
			}
			catch(ArgumentNullException)
			{ 
				Console.WriteLine("SYSTEMROOT is not defined. gacutil.exe is needed to register IBM.Data.DB2 provider.");
				System.Environment.Exit(-1);
			}
			catch(System.Security.SecurityException)
			{
				Console.WriteLine("The caller does not have environment permission with read access to the SYSTEMROOT variable.");
				System.Environment.Exit(-1);
			}
			//load assemblies into GAC
			string v10gac = windir + System.IO.Path.DirectorySeparatorChar + "Assembly" + System.IO.Path.DirectorySeparatorChar + "GAC" + System.IO.Path.DirectorySeparatorChar + "IBM.Data.Informix" + System.IO.Path.DirectorySeparatorChar;
			string v10dll = null;
			string v11dll = null;
			string v10policydll = null;
			string v10dllpolicysrc = null;
			string v11gac = windir + System.IO.Path.DirectorySeparatorChar + "Assembly" + System.IO.Path.DirectorySeparatorChar + "GAC" + System.IO.Path.DirectorySeparatorChar + "policy.8.1.IBM.data.Informix" + System.IO.Path.DirectorySeparatorChar;
			string v11policyconfig = null;
			string v11dllpolicy = null;
			string v11dllpolicysrc = null;
			string v11dllpolicysrcconfig = null;
			string v11dllpolicypol = null;
			string v11dllpolicysrcpol = null;
			string v11dllpolicysrcxml = null;
			DirectoryInfo gacdir = null;
			DirectoryInfo gacdirpolicy = null;
			if(register)
			{
				if(frameworkv10)
				{ 
					// The folder name is the assembly version followed by two underscores and the
					// public key token, matching the GAC layout this tool writes into directly.
					v10dll = v10gac + IfxConstants.INFORMIX_ASSEMBLY_VERSION10 + "__" + IfxConstants.PUBLIC_KEY_TOKEN + Path.DirectorySeparatorChar;
					v10policydll = v10dll + "IBM.Data.Informix.dll";
					v10dllpolicysrc = v10dllPath + "IBM.Data.Informix.dll";
					gacdir = new DirectoryInfo(v10dll);

					if (isDebug)
						Console.WriteLine("Provider dll will be copied from  {0} to {1}", v10dllpolicysrc, v10policydll);

					// The GAC folder is created when missing since File.Copy does not create
					// directories.
					if(!gacdir.Exists)
					{
						if(isDebug)
							Console.WriteLine("Creating v1.0 assembly directory");
						gacdir.Create();
					}
					try
					{
						// Copy failures are reported but not fatal; setup continues with the next
						// step.
						File.Copy(v10dllpolicysrc, v10policydll, true); 
					}
					catch (Exception e)
					{
						Console.WriteLine("Exception caught when copying assembly File {0}", e);
					}
					
				}
				if(frameworkv11)
				{ 
					// The v1.1 provider goes under the same GAC folder as v1.0 (built from
					// v10gac), so when both frameworks are present the second copy overwrites the
					// first file.
					v11dll = v10gac + IfxConstants.INFORMIX_ASSEMBLY_VERSION11 + "__" + IfxConstants.PUBLIC_KEY_TOKEN + Path.DirectorySeparatorChar;
					v11dllpolicy =v11dll + "IBM.Data.Informix.dll";
					gacdir = new DirectoryInfo(v11dll);

					v11policyconfig = v11gac + IfxConstants.INFORMIX_POLICY_ASSEMBLY_VERSION11 + "__" + IfxConstants.PUBLIC_KEY_TOKEN + Path.DirectorySeparatorChar;
					v11dllpolicypol = v11policyconfig + "policy.8.1.IBM.data.Informix.dll";
					v11dllpolicysrcconfig = v11policyconfig + "nmpPolicy81.xml";
					gacdirpolicy = new DirectoryInfo(v11policyconfig);

					v11dllpolicysrc = v11dllPath + "IBM.Data.Informix.dll";
					v11dllpolicysrcpol = v11dllPath + "policy.8.1.IBM.data.Informix.dll";
					v11dllpolicysrcxml = v11dllPath + "nmpPolicy81.xml";
					if (isDebug)
					{
						Console.WriteLine("Provider dll will be copied from  {0} to {1}", v11dllpolicysrc, v11dllpolicy);
						Console.WriteLine("Policy dll will be copied from {0} to {1}", v11dllpolicysrcpol, v11policyconfig);
					}
					if(!gacdir.Exists)
					{
						if(isDebug)
							Console.WriteLine("Creating v1.1 assembly directory");
						gacdir.Create();
					}
					if(!gacdirpolicy.Exists)
					{
						if(isDebug)
							Console.WriteLine("Creating v1.1 policy assembly directory");
						gacdirpolicy.Create();
					}
					try
					{
						// The three copies run in order and stop at the first failure, so a later
						// policy or config file may be missing.
						File.Copy(v11dllpolicysrc, v11dllpolicy,true); 
						File.Copy(v11dllpolicysrcpol, v11dllpolicypol,true);
						File.Copy(v11dllpolicysrcxml, v11dllpolicysrcconfig,true);

					}
					catch (Exception e)
					{
						Console.WriteLine("Exception caught when copying assembly File {0}", e);
					}
				}
			}
			else
			{
				// Uninstall deletes whole GAC folders recursively, removing every version of the
				// provider, not only the version installed above.
				try
				{
					gacdir = new DirectoryInfo(v10gac);
					if(gacdir.Exists)
						gacdir.Delete(true);
					// The policy folder is only removed when v1.1 is present, because only the
					// v1.1 branch creates it.
					if(frameworkv11)
					{
						gacdirpolicy = new DirectoryInfo(v11gac);
						gacdirpolicy.Delete(true);
					}
				}
				catch(Exception e)
				{
					Console.WriteLine("Exception thrown when removing provider dll from GAC: {0}", e);
				}
			}

		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] rgArgs)
		{

			IfxTBoxReg tboxreg = new IfxTBoxReg();
			string db2Path = null;
			string dllPath = null;
			string v10frameworkPath = null;
			string v11frameworkPath = null;
			string sdkPath = null;
			string dllFilePath = null;
			string psArguments = null;
			bool verbose = false;
			bool installToolSupport = true;
			bool uninstall = false;
			bool installTool = true;
			bool toolsv10 = false;
			bool toolsv11 = false;
			bool frameworkv10 = false;
			bool frameworkv11 = false;
			int exitCode = 0;
			int i=0;
			string arg=null;
			string usage="IfxRegistrationUtil [options]"+
				"\nOptions:"+
				"\n  -v                              Turn the verbose option on." +
				"\n  -u                              Turn the uninstall option on.\n";



			// Parse arguments
			try
			{
				// Options are case-insensitive and must start with '-'; the first unknown option
				// or bare argument stops parsing and exits with the usage text.
				for(i=0; i<rgArgs.Length; i++)
				{
					if (rgArgs[i].StartsWith("-"))
					{
						arg = rgArgs[i].Substring(1);
						if (string.Compare(arg, "V", true) == 0)
						{
							verbose = true;
							continue;
						}
						else if (string.Compare(arg, "U", true) == 0)
						{
							uninstall = true;

							continue;
						}
						else
						{
							Console.WriteLine("Error: Invalid option: -{0}", arg);
							exitCode = -1;
							break;
						}
					}
					else
					{
						
						Console.WriteLine("Error: Invalid argument: {0}", rgArgs[i]);
						exitCode = -1;
						break;
					}
				}
			}
			catch(Exception)
			{
				Console.WriteLine("Error: Invalid or missing value: -{0}", arg);
				exitCode = -1;
			}

			// Exiting here comes before any registry lookup, so bad arguments change nothing on
			// the machine.
			if(exitCode != 0)
			{
				Console.WriteLine("{0}", usage);
				System.Environment.Exit(exitCode);
			}

			tboxreg.GetFrameworkPaths(ref v10frameworkPath, ref frameworkv10, ref v11frameworkPath, ref frameworkv11);
			tboxreg.GetSDKPath(ref sdkPath);
			// Visual Studio 2003 registers as version 7.1; when its InstallDir value is missing or
			// empty, both install and uninstall of the toolbox are skipped.
			installTool = tboxreg.GetVSNetPath(IfxConstants.VSNET2003_PATH_KEY, IfxConstants.VSNET_KEY_NAME, IfxConstants.VSNET2003_VERSION);
			if(!installTool)
				installToolSupport = false;
			// dllPath is only filled when v1.1 is installed; otherwise the installer below
			// receives null.
			if(frameworkv11)
			{
				IfxPathLocator loc = new IfxPathLocator();
				dllPath = loc.GetCSDKInstallPath()+"bin" +  System.IO.Path.DirectorySeparatorChar;
				if (isDebug)
					Console.WriteLine("Informix .NET dll path: {0}", dllPath);
			}

			if(!uninstall)
			{
				if(installToolSupport)
				{
					// psArguments is set but not passed to the toolbox installer in this branch.
					if(verbose)
						psArguments = "-v";
					else
						psArguments = null;
					try 
					{
						//Prepare and install the IDE tools for VS.NET 2003
						if(installTool)
						{
							TBXInstaller icTool = new TBXInstaller(dllPath);
							if(isDebug)
								Console.WriteLine("installing toolbox for VS NET 2003");
							icTool.DoInstall(isDebug, installToolSupport);
						}
					}
					catch(Exception e)
					{
						if(verbose)
							Console.WriteLine("Exception thrown when installing toolbox components for Visual Studio.net, {0}", e);
					}
				}
			}
			else	//do the uninstall
			{
				if(installToolSupport)
				{
					// toolsv10 and toolsv11 are never set to true in Main, so this batch step does
					// not run as written; db2Path also stays null.
					if(toolsv10 || toolsv11)
					{
						if(verbose)
							psArguments = "-v";
						else
							psArguments = null;
						try
						{
							tboxreg.RunExecutable("db2vsurgx.bat", db2Path, db2Path, psArguments, false,true);
						}
						catch(Exception e)
						{
							if (isDebug)
								Console.WriteLine("Exception caught when deregistering VS.NET tools : {0}", e);
						}
					}
				}
				try
				{
					//Prepare and uninstall the IDE tools for VS.NET 2003
					if(installTool)
					{
						// dllFilePath is never assigned in Main, so the uninstaller is constructed
						// with null.
						TBXInstaller icTool = new TBXInstaller(dllFilePath);
						if(isDebug)
							Console.WriteLine(" Uninstalling toolbox for VS NET 2003");
						icTool.DoUninstall(isDebug,installToolSupport);
					}
				}
				catch(Exception e)
				{
					if(verbose)
						Console.WriteLine("Exception thrown when uninstalling toolbox components for Visual Studio.net, {0}", e);
				}
			}
		}
	}
}
