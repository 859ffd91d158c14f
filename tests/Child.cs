using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	/// <summary>
	/// A temporary machine for one test: a registry laid from stubs/registry, a home, a TEMP and a
	/// DB2PATH folder. The programs run in it under mono as child processes, since their Main ends
	/// with Environment.Exit or works in a form's constructor.
	/// </summary>
	public sealed class Child : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		public string Registry { get { return Path.Combine(Root, "registry"); } }
		public string Home { get { return Path.Combine(Root, "home"); } }
		public string Temp { get { return Path.Combine(Root, "temp"); } }
		public string DB2Path { get { return Path.Combine(Root, "db2"); } }
		public string Output { get; private set; }

		public Child()
		{
			Directory.CreateDirectory(Home);
			Directory.CreateDirectory(Temp);
			Directory.CreateDirectory(DB2Path);
			Lay(Registry);
		}

		/// <summary>
		/// Lays the stand-in registry into the folder, its paths pointing into that folder.
		/// </summary>
		public static void Lay(string registry)
		{
			Directory.CreateDirectory(registry);
			Process.Start("bash", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry", "lay.sh") + " " + registry).WaitForExit();
		}

		public int Mono(string exe, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
			info.EnvironmentVariables["HOME"] = Home;
			info.EnvironmentVariables["TEMP"] = Temp;
			info.EnvironmentVariables["DB2PATH"] = DB2Path;
			info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
			using (Process process = Process.Start(info))
			{
				System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
				// A modal message box would wait for ever.
				if (!process.WaitForExit(60000))
				{
					process.Kill();
					throw new TimeoutException(exe + " " + arguments);
				}
				Output = output.Result;
				return process.ExitCode;
			}
		}

		public void Dispose()
		{
			Directory.Delete(Root, true);
		}
	}
}
