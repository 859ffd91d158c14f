using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ibm.db2.vsnet.gui.HelpUtility;
using Xunit;

namespace Tests
{
	/// <summary>
	/// DB2VSHelpReg registering the example help description with the Help 2 stand-in and taking it
	/// off again.
	/// </summary>
	public class HelpTests
	{
		/// <summary>
		/// A machine without INFORMIXDIR, so that DB2PATH names the folder of the help files, which
		/// holds the example.
		/// </summary>
		private static Child Machine()
		{
			Child child = new Child();
			Directory.Delete(Path.Combine(child.Registry, "LocalMachine", "software", "informix"), true);
			CopyExample(child.DB2Path);
			return child;
		}

		private static void CopyExample(string folder)
		{
			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "example")))
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
		}

		private static int Help(Child child, string arguments)
		{
			return child.Mono("DB2VSHelpReg.exe", Path.Combine(child.DB2Path, "help.xml") + " " + arguments);
		}

		private static void Change(Child child, string find, string replace)
		{
			string xml = Path.Combine(child.DB2Path, "help.xml");
			File.WriteAllText(xml, File.ReadAllText(xml).Replace(find, replace));
		}

		private static string[] Store(Child child)
		{
			string file = Path.Combine(child.Home, ".config", "MSHelpServices", "registrations.txt");
			return File.Exists(file) ? File.ReadAllLines(file) : null;
		}

		private static string Log(Child child)
		{
			return File.ReadAllText(Path.Combine(child.Temp, "HelpRegLog.txt"));
		}

		[Fact]
		public void RegisterPutsTheExampleInTheStore()
		{
			using (Child child = Machine())
			{
				Assert.Equal(0, Help(child, ""));

				string folder = child.DB2Path + Path.DirectorySeparatorChar;
				// Records appear in the order they were registered; the TITLE line ends in a tab
				// because its index file field is empty, and both plug-in TOC fields are _DEFAULT.
				Assert.Equal(new[] {
					"NAMESPACE\tExample.1033\t" + folder + "example.HxC\tExample help",
					"TITLE\tExample.1033\tExampleTitle\t1033\t" + folder + "example.HxS\t",
					"PLUGIN\tExample.1033\t_DEFAULT\tExample.1033\t_DEFAULT\t" + folder + "example.HxA",
					"FILTER\tExample.1033\tExample filter\t\"Product\"=\"Example\"" }, Store(child));
				Assert.Contains("HLP_COMPLETED_WITH_SUCCESS", Log(child));
			}
		}

		[Fact]
		public void VerboseUnregisterRemovesEverythingAndWritesAFreshLog()
		{
			using (Child child = Machine())
			{
				// A first registration gives the unregister run something to remove; the log check
				// below shows that the second run replaced that log.
				Help(child, "-r");

				Assert.Equal(0, Help(child, "-v -u"));
				Assert.Empty(Store(child));
				Assert.Contains("HLP_UNREG_COMPLETED_WITH_SUCCESS", Log(child));
				Assert.DoesNotContain("HLP_REGISTERING_", Log(child));
			}
		}

		[Theory]
		[InlineData("de-DE", "NAMESPACE\tBeispiel.1031")]
		[InlineData("fr-FR", "NAMESPACE\tExample.1033")]
		public void TheLanguagePicksItsLocaleElseEnglish(string language, string registered)
		{
			using (Child child = Machine())
			{
				string xml = File.ReadAllText(Path.Combine(child.DB2Path, "help.xml"));
				string english = xml.Substring(xml.IndexOf("<LOCALE"), xml.IndexOf("</HELP>") - xml.IndexOf("<LOCALE"));
				// Appends a copy of the English LOCALE section renamed to de-DE, 1031 and
				// Beispiel, so -l de-DE registers Beispiel.1031, while fr-FR, having no section,
				// falls back to Example.1033.
				Change(child, "</HELP>", english.Replace("en-US", "de-DE").Replace("1033", "1031").Replace(">Example", ">Beispiel") + "</HELP>");

				Assert.Equal(0, Help(child, "-l " + language));
				Assert.Single(Store(child), line => line.StartsWith("NAMESPACE"));
				Assert.Contains(Store(child), line => line.StartsWith(registered));
			}
		}

		/// <summary>
		/// Cases: a missing help.xml or example.HxS, whose full path follows the error in the log;
		/// a blank description; a help.xml cut short of &lt;/HELP&gt;; and a second collection with
		/// the same namespace.
		/// </summary>
		[Theory]
		[InlineData("help.xml", null, null, "ERR_FILE_NOT_FOUND")]
		[InlineData("example.HxS", null, null, "ERR_FILE_NOT_FOUND")]
		[InlineData(null, ">Example help<", "> <", "ERR_INVALID_COLDESC")]
		[InlineData(null, "</HELP>", "", "ERR_REG_FAILED")]
		[InlineData(null, "</COLLECTIONS>", "<COLLECTION><NAMESPACE>Example</NAMESPACE><FILE_NAME>example.HxC</FILE_NAME><DESCRIPTION>Example help</DESCRIPTION></COLLECTION></COLLECTIONS>", "ERR_DUP_COL")]
		public void ErrorsAreLoggedAndNothingIsRegistered(string missing, string find, string replace, string error)
		{
			using (Child child = Machine())
			{
				if (missing != null)
				{
					File.Delete(Path.Combine(child.DB2Path, missing));
					error += Path.Combine(child.DB2Path, missing);
				}
				else
					Change(child, find, replace);

				// The exit code is 0 even when registration fails, so only the log and the absent
				// store show the error.
				Assert.Equal(0, Help(child, ""));
				Assert.Contains(error, Log(child));
				Assert.Null(Store(child));
			}
		}

		/// <summary>
		/// Records the controls that the form's designer code adds and whether the form is shown.
		/// </summary>
		private class Watched : DB2VSHelpReg
		{
			/// <summary>
			/// Created by the field initializer, which runs before the base constructor, so the
			/// list exists when the designer code in that constructor adds controls.
			/// </summary>
			public readonly List<Control> Added = new List<Control>();
			public bool Loaded;

			public Watched(string xmlInputFileName) : base(xmlInputFileName, true, "en-US", true) { }

			protected override void OnControlAdded(ControlEventArgs e)
			{
				Added.Add(e.Control);
				base.OnControlAdded(e);
			}

			protected override void OnLoad(System.EventArgs e)
			{
				Loaded = true;
				base.OnLoad(e);
			}
		}

		[Fact]
		public void VerboseShowsTheProgressInAWindow()
		{
			CopyExample(Tests.Machine.InformixDir);

			Watched form = new Watched(Path.Combine(Tests.Machine.InformixDir, "help.xml"));

			// The test expects the form to have been shown already by the end of its constructor.
			Assert.True(form.Loaded);
			ProgressBar bar = form.Added.OfType<ProgressBar>().Single();
			// After a completed run, the bar stands at its maximum of 50.
			Assert.Equal(50, bar.Maximum);
			Assert.Equal(bar.Maximum, bar.Value);
			Assert.Contains("HLP_COMPLETED_WITH_SUCCESS", form.Added.OfType<Label>().Single().Text);
		}
	}
}
