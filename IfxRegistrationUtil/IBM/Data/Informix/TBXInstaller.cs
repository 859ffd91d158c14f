/*
 * Creates a Visual Studio .NET automation object and adds or removes three Informix data
 * components on the toolbox's "Data" tab. The constructor creates the DTE object, trying the 7.1
 * ProgID before 7, and keeps the toolbox and the folder path that is prefixed to each component's
 * assembly file. When asked, DoInstall and DoUninstall first check that no devenv process with a
 * window is running, and then fetch the tab by name. Install creates the tab if it is missing,
 * uses ResetToolBoxTab to flag components already on it, and adds only the rest. Uninstall deletes
 * the matching items and does nothing when the tab is absent.
 */
using System;
using System.Diagnostics;

namespace IBM.Data.Informix
{
   /// <summary>
	/// TBXInstaller class for IBM.Data.Informix installations
	/// </summary>
	internal sealed class TBXInstaller
   {
       #region Constants
       /// <summary>
       /// Both install and uninstall look up the tab by this name; install creates it when it is
       /// absent.
       /// </summary>
       private const string INFORMIX_TOOLTAB_NAME = "Data";
       /// <summary>
       /// Process names are lower-cased before being compared with this value, so it must stay
       /// lower case or it can never match.
       /// </summary>
       private const string VSNET_PROC_NAME = "devenv";
       #endregion Constants

        #region Instance variables
        /// <summary>
        /// Set once in the constructor and reused by every install and uninstall call on this
        /// instance.
        /// </summary>
        private EnvDTE.DTE     _dte;
        private EnvDTE.Window  _win;
        private EnvDTE.ToolBox _tbx;
	    /// <summary>
	    /// Joined to each assembly file name by plain concatenation, so it must end with a
	    /// separator: C:\bin\ gives C:\bin\IBM.Data.Informix.dll.
	    /// </summary>
	    private string       _path;

        /// <summary>
        /// ResetToolBoxTab and DeleteToolBoxItems index this array at 0 to 2, so order and length
        /// must stay in step with them.
        /// </summary>
        private readonly CompInfo[] _comps= {
                                     new CompInfo(
                                                  "IfxConnection", 
                                                  "IBM.Data.Informix.IfxConnection",
                                                  "IBM.Data.Informix.dll"
                                                 ),
                                     new CompInfo(
                                                  "IfxCommand",
                                                  "IBM.Data.Informix.IfxCommand",
                                                  "IBM.Data.Informix.dll"
                                                 ),
                                     new CompInfo(
                                                  "IfxDataAdapter",
                                                  "IBM.Data.Informix.IfxDataAdapter",
                                                  "IBM.Data.Informix.dll"
                                                )
                                         };
        #endregion Instance variables

        #region Constructors
        public TBXInstaller(string path)
        {
            // GetTypeFromProgID returns null for an unregistered ProgID; if neither ProgID is
            // registered, the constructor throws before any field is set.
            System.Type type = Type.GetTypeFromProgID("VisualStudio.DTE.7.1");

            if (type == null)
            {
                type = Type.GetTypeFromProgID("VisualStudio.DTE.7");

                if (type == null)
                {
                    throw new Exception("Visual Studio 7 not installed");
                }
            }

            // The window fetched by this fixed identifier is cast to ToolBox, so it must be the
            // toolbox window or the cast throws.
            _dte   = (EnvDTE.DTE)Activator.CreateInstance(type, true);
            _win   = _dte.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
            _tbx   = (EnvDTE.ToolBox) _win.Object;

            _dte.ExecuteCommand("View.PropertiesWindow", String.Empty);

            _path  = path;
        }
        #endregion Constructors

        /* The following routine marks the Informix components already present
         * on the tab as installed, so that they are not added to the toolbox
         * a second time.
        */
        private void ResetToolBoxTab(EnvDTE.ToolBoxTab tab)
        {
                // Flags are only ever set here and never cleared, so a component seen on one call
                // stays flagged for the life of the instance. Names are matched exactly,
                // case-sensitively, against the display names in _comps.
                foreach (EnvDTE.ToolBoxItem tbi in tab.ToolBoxItems)
                    {
                        if (tbi.Name.Equals(_comps[0]._name))
                        {
                            _comps[0]._toolboxItem = true;
                        }
                        else if (tbi.Name.Equals(_comps[1]._name))
                        {
                            _comps[1]._toolboxItem = true;
                        }
                        else if (tbi.Name.Equals(_comps[2]._name))
                        {
                            _comps[2]._toolboxItem = true;
                        }
                   }
        }

        private void DeleteToolBoxItems(EnvDTE.ToolBoxTab tab, bool isDebug)
        {
          // Deletes each item whose display name exactly matches one of the three component names
          // and leaves every other item on the tab alone.
          foreach (EnvDTE.ToolBoxItem tbi in tab.ToolBoxItems)
                    {
                        if (tbi.Name.Equals(_comps[0]._name))
                        {
                            tbi.Delete();
                            if (isDebug )
                               Console.WriteLine("IfxConnection deleted");
                        }
                        else if (tbi.Name.Equals(_comps[1]._name))
                        {
                            tbi.Delete();
                            if (isDebug )
                               Console.WriteLine("IfxCommand deleted");
                        }
                        else if (tbi.Name.Equals(_comps[2]._name))
                        {
                            tbi.Delete();
                            if (isDebug )
                               Console.WriteLine("IfxDataAdapter deleted");
                        }
                   }
        }
        /// <summary>
        /// Adds the Informix components to the toolbox; if VS.NET is running, warns the user instead.
        /// </summary>
        public void DoInstall(bool isDebug, bool DoVSCheck)
        {

           if (isDebug)
              Console.WriteLine("   check vs");

           // make sure VS is closed
           if (DoVSCheck && CheckVSRunning(isDebug))
           {
              // With DoVSCheck false the process scan is skipped entirely. When the scan runs and
              // finds VS, or fails, the method returns without touching the toolbox.
              Console.WriteLine("Please exit Visual Studio.NET before proceeding...");
              return;
           }

           if (isDebug)
              Console.WriteLine("   no vs");
           
           EnvDTE.ToolBoxTabs tabs  = _tbx.ToolBoxTabs;
           EnvDTE.ToolBoxTab  tab   = null;

           // get/create a tab
           try
           {
             if ( isDebug )
                Console.WriteLine("   reset tooltab");               
             // Item throws ArgumentException when no tab has this name, which sends control to the
             // catch that creates the tab. A new tab skips ResetToolBoxTab, so every component not
             // flagged by an earlier call is added.
             tab = tabs.Item(INFORMIX_TOOLTAB_NAME);
             // Skip the toolbox items that are already there
             ResetToolBoxTab(tab);
             
           }
           catch (ArgumentException)
           {
               tab = tabs.Add(INFORMIX_TOOLTAB_NAME);
           }


           if (isDebug)
              Console.WriteLine("   activate");               
           // activate the tab
           tab.Activate();

           // get the list of components we've got
           int   i, count = _comps.Length;
           string assemblyPath = String.Empty;

           if (isDebug)
              Console.WriteLine("   adding");

   // add the components to the tab
           for (i = 0; i < count; i++)
           {
              if (!_comps[i]._toolboxItem)
              {
                     assemblyPath = _path + _comps[i]._assemblyName;
                     // The item data is "className,assemblyPath", for example
                     // "IBM.Data.Informix.IfxConnection,C:\bin\IBM.Data.Informix.dll", registered
                     // as a .NET component.
                     tab.ToolBoxItems.Add(_comps[i]._name, _comps[i]._className + "," + assemblyPath, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
                     if (isDebug)
                        Console.WriteLine("Adding {0} to toolbox", _comps[i]._name);
               }
           }

         }

        /// <summary>
        /// Checks only processes that have a main window, so a windowless devenv is not counted.
        /// Any exception during the scan is reported and treated as VS running, and the callers
        /// then return without changing the toolbox.
        /// </summary>
        private bool CheckVSRunning(bool isDebug)
        {
           bool vsRunning = false;
           if (isDebug)
              Console.WriteLine("      check processes");

           // check if VS is running
            try
            {
          Process[] processes = Process.GetProcesses(); // get list of processes

          // check if VS.NET is in the list
            foreach (Process p in processes)
            {
                // Only check processes with a GUI
                   if (p.MainWindowHandle != System.IntPtr.Zero)
                   {
                     if (isDebug)
                        Console.WriteLine("      process " + p.ProcessName);
                     // The name is lower-cased before the comparison, so "DevEnv" also matches;
                     // the first match ends the scan.
                     if (p.ProcessName.ToLower().Equals(VSNET_PROC_NAME))
                     {
                        vsRunning = true;
                        break;
                     }
                   }
            }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown when checking processes {0}. Unable to determine if Visual Studio is running.", ex);
                vsRunning = true; // treat as running if unable to determine whether VS is running
            }
         return vsRunning;
        }
      /// <summary>
      /// Uses the same guard as DoInstall. Past it, a missing tab raises ArgumentException, which
      /// is swallowed, so uninstalling when nothing is installed does nothing. Other exceptions
      /// from the toolbox calls reach the caller.
      /// </summary>
      public void DoUninstall(bool isDebug, bool DoVSCheck)
        {
           // make sure VS is closed
           if (DoVSCheck && CheckVSRunning(isDebug))
           {
              Console.WriteLine("Please exit Visual Studio.NET before proceeding...");
              return;
           }

           EnvDTE.ToolBoxTabs tabs  = _tbx.ToolBoxTabs;
           EnvDTE.ToolBoxTab  tab   = null;

            // get the Informix tab
           try
           {
             tab = tabs.Item(INFORMIX_TOOLTAB_NAME);
             DeleteToolBoxItems(tab, isDebug);
                      
           }
           catch (ArgumentException)
           {
            }

      }
   }
}
