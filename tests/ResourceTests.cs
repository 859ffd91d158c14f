/*
 * Each test gets freshly written message files under Machine.InformixDir/msg for en_us and de_de,
 * then reads them back through IfxResource and IfxResources. The tests cover four things: lookup
 * by element name with %n substitution, enumeration of the messages as "ID: text", the errors for
 * an unknown ID or a missing file, and how IfxResources maps a culture to a folder.
 */
using System;
using System.Globalization;
using System.IO;
using IBM.Data.Utilities;
using Xunit;

namespace Tests
{
	/// <summary>
	/// IfxResource and IfxResources reading messages from &lt;INFORMIXDIR&gt;/msg/&lt;folder&gt;/&lt;file&gt;.
	/// </summary>
	public class ResourceTests
	{
		private const string FILE = "messages.xml";

		public ResourceTests()
		{
			Write("en_us", "Hello");
			Write("de_de", "Hallo");
		}

		private static void Write(string folder, string greeting)
		{
			// Reading Machine.InformixDir runs Machine's static constructor first, so the registry
			// path and TEMP are already set when this folder is made.
			string dir = Path.Combine(Machine.InformixDir, "msg", folder);
			Directory.CreateDirectory(dir);
			// The spaces around the greeting and the XML comment let the tests check that text is
			// trimmed and that comments are skipped.
			File.WriteAllText(Path.Combine(dir, FILE),
				"<MESSAGES>\n  <!-- greetings -->\n  <GREETING> " + greeting + " </GREETING>\n  <RANGE>%0 of %1</RANGE>\n</MESSAGES>\n");
		}

		[Fact]
		public void IfxResourceGetsAMessageByIdWithItsSubstitutions()
		{
			IfxResource resource = new IfxResource("en_us", FILE, null, "/MESSAGES");

			Assert.Equal("Hello", resource.GetString("GREETING"));
			// %0 takes the first substitution and %1 the second, so "%0 of %1" with "3" and "5"
			// becomes "3 of 5".
			Assert.Equal("3 of 5", resource.GetString("RANGE", new[] { "3", "5" }));
		}

		[Fact]
		public void IfxResourceEnumeratesTheMessagesWithoutComments()
		{
			IfxResource resource = new IfxResource("en_us", FILE, null, "/MESSAGES");

			// Before the first MoveNext there is no current message.
			Assert.Throws<InvalidOperationException>(() => resource.Current);
			Assert.True(resource.MoveNext());
			Assert.Equal("GREETING: Hello", resource.Current);
			Assert.True(resource.MoveNext());
			Assert.Equal("RANGE: %0 of %1", resource.Current);
			Assert.False(resource.MoveNext());
		}

		[Fact]
		public void IfxResourceReportsAnUnknownIdAndAMissingFile()
		{
			IfxResource resource = new IfxResource("en_us", FILE, null, "/MESSAGES");

			// Assert.Throws needs the exact type, so the unknown ID must raise a plain Exception
			// and not a subclass.
			Assert.StartsWith("SQL10007N Message \"NONE\"", Assert.Throws<Exception>(() => resource.GetString("NONE")).Message);
			Assert.StartsWith("SQL0035N", Assert.Throws<IOException>(() => new IfxResource("en_us", "none.xml", null, "/MESSAGES")).Message);
		}

		[Fact]
		public void IfxResourceWithoutAFileOrAnXPathHoldsNoMessages()
		{
			Assert.False(new IfxResource().MoveNext());

			// The file exists, but with no XPath nothing is selected from it.
			IfxResource resource = new IfxResource("en_us", FILE);

			Assert.False(resource.MoveNext());
			Assert.StartsWith("SQL10007N", Assert.Throws<Exception>(() => resource.GetString("GREETING")).Message);
		}

		/// <summary>
		/// Only de_de and en_us folders exist, so en-GB and it-IT are expected to give the en_us
		/// text.
		/// </summary>
		[Theory]
		[InlineData("de-DE", "Hallo")]
		[InlineData("en-GB", "Hello")]
		[InlineData("it-IT", "Hello")]
		public void IfxResourcesReadsTheCulturesFolder(string culture, string greeting)
		{
			IfxResources resources = new IfxResources(FILE);

			Assert.Equal(greeting, resources.GetString(new CultureInfo(culture), "GREETING", "/MESSAGES"));
		}
	}
}
