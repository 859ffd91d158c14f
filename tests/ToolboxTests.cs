/*
 * Each test runs IfxRegistrationUtil.exe through a Child and then inspects toolbox.txt under that
 * child's home. Install must add the three Informix components once, even when run twice.
 * Uninstall must keep other items. Bad options, missing framework registry folders or a missing
 * Visual Studio key must leave no toolbox file.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// IfxRegistrationUtil putting the provider's components on the toolbox and taking them off.
	/// </summary>
	public class ToolboxTests
	{
		private static string ToolboxFile(Child child)
		{
			return Path.Combine(child.Home, ".config", "VisualStudio", "toolbox.txt");
		}

		private static string[] Toolbox(Child child)
		{
			// Gives null rather than an empty array when the file was never written, so tests can
			// assert that nothing was created.
			return File.Exists(ToolboxFile(child)) ? File.ReadAllLines(ToolboxFile(child)) : null;
		}

		[Fact]
		public void InstallPutsTheThreeComponentsOnTheDataTabOnce()
		{
			using (Child child = new Child())
			{
				string dll = Path.Combine(child.Registry, "Informix", "bin", "IBM.Data.Informix.dll");
				// Each line is tab, component and "type,dll path", e.g.
				// "Data\tIfxConnection\tIBM.Data.Informix.IfxConnection,<Registry>/Informix/bin/IBM.Data.Informix.dll".
				string[] expected = new[] { "IfxConnection", "IfxCommand", "IfxDataAdapter" }
					.Select(name => "Data\t" + name + "\tIBM.Data.Informix." + name + "," + dll).ToArray();

				Assert.Equal(0, child.Mono("IfxRegistrationUtil.exe", ""));
				Assert.Equal(expected, Toolbox(child));

				// A second install with -v must not add duplicate lines.
				Assert.Equal(0, child.Mono("IfxRegistrationUtil.exe", "-v"));
				Assert.Equal(expected, Toolbox(child));
			}
		}

		[Fact]
		public void UninstallRemovesTheThreeAndLeavesOtherItems()
		{
			using (Child child = new Child())
			{
				child.Mono("IfxRegistrationUtil.exe", "");
				// Adds an item the tool did not write, to check that uninstall removes only its
				// own three lines.
				File.AppendAllText(ToolboxFile(child), "Data\tDataSet\tSystem.Data.DataSet\n");

				Assert.Equal(0, child.Mono("IfxRegistrationUtil.exe", "-u"));
				Assert.Equal(new[] { "Data\tDataSet\tSystem.Data.DataSet" }, Toolbox(child));
			}
		}

		[Theory]
		[InlineData("-x", "Error: Invalid option: -x")]
		[InlineData("-v data", "Error: Invalid argument: data")]
		public void BadInputPrintsTheUsageAndChangesNothing(string arguments, string error)
		{
			using (Child child = new Child())
			{
				// Both an unknown option and an unexpected argument end with exit code 255.
				Assert.Equal(255, child.Mono("IfxRegistrationUtil.exe", arguments));
				Assert.Contains(error, child.Output);
				Assert.Contains("IfxRegistrationUtil [options]", child.Output);
				Assert.Null(Toolbox(child));
			}
		}

		[Theory]
		[InlineData("registry/LocalMachine/software/microsoft/.netframework", "Please install the .NET Framework.")]
		[InlineData("registry/Framework/v1.1.4322", "Unsupported version of .NET framework installed on system.")]
		public void WithoutTheFrameworkItStopsWithAnError(string missing, string error)
		{
			using (Child child = new Child())
			{
				// Removes one registry folder from the child's copy, so the tool finds no
				// framework or only an unsupported version.
				Directory.Delete(Path.Combine(child.Root, missing), true);

				Assert.Equal(255, child.Mono("IfxRegistrationUtil.exe", ""));
				Assert.Contains(error, child.Output);
				Assert.Null(Toolbox(child));
			}
		}

		[Fact]
		public void WithoutVisualStudioTheToolboxIsUntouched()
		{
			using (Child child = new Child())
			{
				// Without the Visual Studio 7.1 values the tool still exits with 0 but writes no
				// toolbox file.
				File.Delete(Path.Combine(child.Registry, "LocalMachine", "software", "microsoft", "visualstudio", "7.1", "values.xml"));

				Assert.Equal(0, child.Mono("IfxRegistrationUtil.exe", ""));
				Assert.Null(Toolbox(child));
			}
		}
	}
}
