// Stand-in for the Visual Studio .NET 2003 automation object (EnvDTE.DTE): it opens the toolbox
// window and accepts commands, nothing more. Members no caller uses throw NotImplementedException.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace VisualStudio
{
	[ProgId("VisualStudio.DTE.7.1")]
	public class DTE : EnvDTE.DTE
	{
		internal const string TOOLBOX_WINDOW = "{B1E99781-AB81-11D0-B683-00AA00A3EE26}";
		private readonly EnvDTE.Windows _windows;

		public DTE()
		{
			_windows = new VisualStudio.Windows(new Window(new ToolBox()));
		}

		public EnvDTE.Windows Windows { get { return _windows; } }

		/// <summary>
		/// Does nothing with the command or its arguments, unlike Visual Studio, which runs the
		/// named command.
		/// </summary>
		public void ExecuteCommand(string CommandName, string CommandArgs = "") { }

		void EnvDTE.DTE.Quit() { throw new NotImplementedException(); }
		object EnvDTE.DTE.GetObject(string Name) { throw new NotImplementedException(); }
		EnvDTE.Window EnvDTE.DTE.OpenFile(string ViewKind, string FileName) { throw new NotImplementedException(); }
		EnvDTE.wizardResult EnvDTE.DTE.LaunchWizard(string VSZFile, ref object[] ContextParams) { throw new NotImplementedException(); }
		string EnvDTE.DTE.SatelliteDllPath(string Path, string Name) { throw new NotImplementedException(); }
		string EnvDTE.DTE.Name { get { throw new NotImplementedException(); } }
		string EnvDTE.DTE.FileName { get { throw new NotImplementedException(); } }
		string EnvDTE.DTE.Version { get { throw new NotImplementedException(); } }
		object EnvDTE.DTE.CommandBars { get { throw new NotImplementedException(); } }
		EnvDTE.Events EnvDTE.DTE.Events { get { throw new NotImplementedException(); } }
		EnvDTE.AddIns EnvDTE.DTE.AddIns { get { throw new NotImplementedException(); } }
		EnvDTE.Window EnvDTE.DTE.MainWindow { get { throw new NotImplementedException(); } }
		EnvDTE.Window EnvDTE.DTE.ActiveWindow { get { throw new NotImplementedException(); } }
		EnvDTE.vsDisplay EnvDTE.DTE.DisplayMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		EnvDTE.Solution EnvDTE.DTE.Solution { get { throw new NotImplementedException(); } }
		EnvDTE.Commands EnvDTE.DTE.Commands { get { throw new NotImplementedException(); } }
		EnvDTE.Properties EnvDTE.DTE.get_Properties(string Category, string Page) { throw new NotImplementedException(); }
		EnvDTE.SelectedItems EnvDTE.DTE.SelectedItems { get { throw new NotImplementedException(); } }
		string EnvDTE.DTE.CommandLineArguments { get { throw new NotImplementedException(); } }
		bool EnvDTE.DTE.get_IsOpenFile(string ViewKind, string FileName) { throw new NotImplementedException(); }
		EnvDTE.DTE EnvDTE.DTE.DTE { get { throw new NotImplementedException(); } }
		int EnvDTE.DTE.LocaleID { get { throw new NotImplementedException(); } }
		EnvDTE.WindowConfigurations EnvDTE.DTE.WindowConfigurations { get { throw new NotImplementedException(); } }
		EnvDTE.Documents EnvDTE.DTE.Documents { get { throw new NotImplementedException(); } }
		EnvDTE.Document EnvDTE.DTE.ActiveDocument { get { throw new NotImplementedException(); } }
		EnvDTE.Globals EnvDTE.DTE.Globals { get { throw new NotImplementedException(); } }
		EnvDTE.StatusBar EnvDTE.DTE.StatusBar { get { throw new NotImplementedException(); } }
		string EnvDTE.DTE.FullName { get { throw new NotImplementedException(); } }
		bool EnvDTE.DTE.UserControl { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		EnvDTE.ObjectExtenders EnvDTE.DTE.ObjectExtenders { get { throw new NotImplementedException(); } }
		EnvDTE.Find EnvDTE.DTE.Find { get { throw new NotImplementedException(); } }
		EnvDTE.vsIDEMode EnvDTE.DTE.Mode { get { throw new NotImplementedException(); } }
		EnvDTE.ItemOperations EnvDTE.DTE.ItemOperations { get { throw new NotImplementedException(); } }
		EnvDTE.UndoContext EnvDTE.DTE.UndoContext { get { throw new NotImplementedException(); } }
		EnvDTE.Macros EnvDTE.DTE.Macros { get { throw new NotImplementedException(); } }
		object EnvDTE.DTE.ActiveSolutionProjects { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.DTE.MacrosIDE { get { throw new NotImplementedException(); } }
		string EnvDTE.DTE.RegistryRoot { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.DTE.Application { get { throw new NotImplementedException(); } }
		EnvDTE.ContextAttributes EnvDTE.DTE.ContextAttributes { get { throw new NotImplementedException(); } }
		EnvDTE.SourceControl EnvDTE.DTE.SourceControl { get { throw new NotImplementedException(); } }
		bool EnvDTE.DTE.SuppressUI { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		EnvDTE.Debugger EnvDTE.DTE.Debugger { get { throw new NotImplementedException(); } }
		string EnvDTE.DTE.Edition { get { throw new NotImplementedException(); } }
	}

	/// <summary>
	/// The automation model's window collection; only the toolbox window is there.
	/// </summary>
	public class Windows : EnvDTE.Windows
	{
		private readonly Window _toolBox;

		public Windows(Window toolBox) { _toolBox = toolBox; }

		public EnvDTE.Window Item(object index)
		{
			// Only the toolbox's kind string matches, compared as an exact string; a numeric index
			// or any other window's key, which Visual Studio accepts, throws ArgumentException
			// here.
			if (DTE.TOOLBOX_WINDOW.Equals(index))
				return _toolBox;
			throw new ArgumentException("No window " + index);
		}

		/// <summary>
		/// Enumeration yields only the toolbox window and Count is fixed at 1, whereas Visual
		/// Studio lists every open window.
		/// </summary>
		public IEnumerator GetEnumerator() { return new Window[] { _toolBox }.GetEnumerator(); }
		public int Count { get { return 1; } }
		EnvDTE.Window EnvDTE.Windows.CreateToolWindow(EnvDTE.AddIn AddInInst, string ProgID, string Caption, string GuidPosition, ref object DocObj) { throw new NotImplementedException(); }
		EnvDTE.Window EnvDTE.Windows.CreateLinkedWindowFrame(EnvDTE.Window Window1, EnvDTE.Window Window2, EnvDTE.vsLinkedWindowType Link) { throw new NotImplementedException(); }
		EnvDTE.DTE EnvDTE.Windows.DTE { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.Windows.Parent { get { throw new NotImplementedException(); } }
	}

	/// <summary>
	/// A tool window; its Object is the tool it shows.
	/// </summary>
	public class Window : EnvDTE.Window
	{
		private readonly object _object;

		public Window(object obj) { _object = obj; }

		public object Object { get { return _object; } }

		void EnvDTE.Window.SetFocus() { throw new NotImplementedException(); }
		void EnvDTE.Window.SetKind(EnvDTE.vsWindowType eKind) { throw new NotImplementedException(); }
		void EnvDTE.Window.Detach() { throw new NotImplementedException(); }
		void EnvDTE.Window.Attach(IntPtr lWindowHandle) { throw new NotImplementedException(); }
		void EnvDTE.Window.Activate() { throw new NotImplementedException(); }
		void EnvDTE.Window.Close(EnvDTE.vsSaveChanges SaveChanges) { throw new NotImplementedException(); }
		void EnvDTE.Window.SetSelectionContainer(ref object[] Objects) { throw new NotImplementedException(); }
		void EnvDTE.Window.SetTabPicture(object Picture) { throw new NotImplementedException(); }
		EnvDTE.Windows EnvDTE.Window.Collection { get { throw new NotImplementedException(); } }
		bool EnvDTE.Window.Visible { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		int EnvDTE.Window.Left { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		int EnvDTE.Window.Top { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		int EnvDTE.Window.Width { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		int EnvDTE.Window.Height { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		EnvDTE.vsWindowState EnvDTE.Window.WindowState { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		EnvDTE.vsWindowType EnvDTE.Window.Type { get { throw new NotImplementedException(); } }
		EnvDTE.LinkedWindows EnvDTE.Window.LinkedWindows { get { throw new NotImplementedException(); } }
		EnvDTE.Window EnvDTE.Window.LinkedWindowFrame { get { throw new NotImplementedException(); } }
		IntPtr EnvDTE.Window.HWnd { get { throw new NotImplementedException(); } }
		string EnvDTE.Window.Kind { get { throw new NotImplementedException(); } }
		string EnvDTE.Window.ObjectKind { get { throw new NotImplementedException(); } }
		object EnvDTE.Window.get_DocumentData(string bstrWhichData) { throw new NotImplementedException(); }
		EnvDTE.ProjectItem EnvDTE.Window.ProjectItem { get { throw new NotImplementedException(); } }
		EnvDTE.Project EnvDTE.Window.Project { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.Window.DTE { get { throw new NotImplementedException(); } }
		EnvDTE.Document EnvDTE.Window.Document { get { throw new NotImplementedException(); } }
		object EnvDTE.Window.Selection { get { throw new NotImplementedException(); } }
		bool EnvDTE.Window.Linkable { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		string EnvDTE.Window.Caption { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		bool EnvDTE.Window.IsFloating { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		bool EnvDTE.Window.AutoHides { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		EnvDTE.ContextAttributes EnvDTE.Window.ContextAttributes { get { throw new NotImplementedException(); } }
	}
}
