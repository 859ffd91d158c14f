/*
 * Calls X_CNLS's static members in this test process: comparing a master NLS file with a
 * translation, building a dynamic-help namespace for a control, choosing IME modes and answering
 * locale questions. Each test sets the static inputs it depends on, such as X_CNLS.m_language and
 * the help namespaces, before checking them, and none restores them afterwards, so a new test must
 * set its own. The NLS files are written under Machine.Root, and the DB2 path is checked against
 * Machine.InformixDir.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using IBM.Data.Utilities;
using Xunit;

namespace Tests
{
	/// <summary>
	/// X_CNLS: comparing NLS files, dynamic help and the locale helpers. Its state is static, so its
	/// tests stay in this one class, which runs them one after another.
	/// </summary>
	public class CnlsTests
	{
		[Fact]
		public void CompareThe2NLSFilesListsAndLogsTheDifferences()
		{
			string folder = Path.Combine(Machine.Root, "nls");
			Directory.CreateDirectory(folder);
			string master = Path.Combine(folder, "master.xml"), translation = Path.Combine(folder, "de.xml"), log = Path.Combine(folder, "nls.log");
			File.WriteAllText(master, "<NLS_STRINGS><A>a</A><B>b</B><C>c</C><C>c</C></NLS_STRINGS>");
			// Master keys are A, B, C, C; the translation has A twice, a blank B and E. So B (a
			// blank counts as absent) and C are missing, A is a duplicate and E is extra; the
			// master's own duplicate C is reported only as missing.
			File.WriteAllText(translation, "<NLS_STRINGS><A>x</A><B> </B><E>e</E><A>y</A></NLS_STRINGS>");
			SortedList missing, extra;
			string result;

			Assert.True(X_CNLS.CompareThe2NLSFiles(master, translation, log, out missing, out extra, out result));

			Assert.Equal(new[] { "B", "C" }, missing.Keys);
			Assert.Equal(" :: Does NOT Exist! ", missing["B"]);
			Assert.Equal(new[] { "A", "E" }, extra.Keys);
			Assert.Equal(" :: Has Duplicate(s)!", extra["A"]);
			Assert.Equal(" :: Does NOT Exist! ", extra["E"]);
			Assert.Equal(result, File.ReadAllText(log));
			// Each section starts with the file's path and a blank line, then gives one key per
			// line in sorted order, each line ending in \r\n.
			Assert.Contains("Following are error(s) found in " + master + "\r\n\r\nB :: Does NOT Exist! \r\nC :: Does NOT Exist! ", result);
			Assert.Contains("Following are error(s) found in " + translation + "\r\n\r\nA :: Has Duplicate(s)!\r\nE :: Does NOT Exist! ", result);
		}

		[Fact]
		public void RegisterDynamicHelpWaitsForBothNamespaces()
		{
			HelpProvider provider = new HelpProvider();
			Button button = new Button();
			X_CNLS.SetHelpParentNamespace(null);
			X_CNLS.SetHelpNamespace("Example");

			X_CNLS.RegisterDynamicHelp(provider, button, "page.htm", "F1Example");
			// With no parent namespace set, the provider is left without a help namespace.
			Assert.Null(provider.HelpNamespace);

			X_CNLS.SetHelpParentNamespace("Parent");
			X_CNLS.RegisterDynamicHelp(provider, button, "page.htm", "F1Example");
			Assert.Equal("ms-help://Parent/Example.1033/IBMDevAddInHelp/html/page.htm", provider.HelpNamespace);
			Assert.Equal("F1Example", provider.GetHelpKeyword(button));

			// A fifth argument replaces the default IBMDevAddInHelp folder in the URL.
			X_CNLS.RegisterDynamicHelp(provider, button, "page.htm", "F1Example", "Folder");
			Assert.Equal("ms-help://Parent/Example.1033/Folder/html/page.htm", provider.HelpNamespace);
		}

		[Fact]
		public void ImeModesFollowTheLanguage()
		{
			Assert.Equal(ImeMode.On, X_CNLS.GetNLSImeMode("ja"));
			Assert.Equal(ImeMode.Alpha, X_CNLS.GetNLSImeMode("ko"));
			Assert.Equal(ImeMode.NoControl, X_CNLS.GetNLSImeMode("de-DE"));
			Assert.Equal(ImeMode.NoControl, X_CNLS.GetNLSImeMode(null));

			Form form = new Form();
			Panel panel = new Panel();
			TextBox text = new TextBox(), alone = new TextBox();
			panel.Controls.Add(text);
			form.Controls.Add(panel);

			X_CNLS.m_language = "de-DE";
			X_CNLS.SetControlsImeModeProperty(form);
			Assert.NotEqual(ImeMode.On, text.ImeMode);

			X_CNLS.m_language = "ja-JP";
			X_CNLS.SetControlsImeModeProperty(form);
			X_CNLS.SetControlsImeModeProperty(alone);
			Assert.Equal(ImeMode.On, form.ImeMode);
			Assert.Equal(ImeMode.On, panel.ImeMode);
			Assert.Equal(ImeMode.On, text.ImeMode);
			// A mode set on the form reaches the nested panel and text box, while the text box
			// with no parent is not set to On even though it was passed in directly.
			Assert.NotEqual(ImeMode.On, alone.ImeMode);
		}

		[Fact]
		public void LocaleAnswers()
		{
			string language;
			X_CNLS.m_language = null;
			Assert.Equal(CultureInfo.CurrentCulture.ToString(), X_CNLS.LocaleLanguage);

			X_CNLS.m_language = "zh-TW";
			Assert.Equal("zh-TW", X_CNLS.LocaleLanguage);
			Assert.True(X_CNLS.IsLocaleUnicode(out language));
			Assert.Equal("zh-TW", language);
			X_CNLS.m_language = "ja";
			Assert.False(X_CNLS.IsLocaleUnicode(out language));

			Assert.Equal("UTF-16", X_CNLS.getXmlEncoding());
			Assert.Equal("<?xml version=\"1.0\" encoding=\"UTF-16\" ?>", X_CNLS.GetXMLProLogEncoding());
			Assert.Equal(Machine.InformixDir + Path.DirectorySeparatorChar, X_CNLS.GetTheDB2Path());
		}
	}
}
