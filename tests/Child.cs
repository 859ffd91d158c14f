using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	/// <summary>
	/// A temporary machine for one test: a registry laid from stubs/registry, and a home folder.
	/// The programs run in it under mono as child processes, since Main ends with Environment.Exit.
	/// </summary>
	public sealed class Child : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		public string Registry { get { return Path.Combine(Root, "registry"); } }
		public string Home { get { return Path.Combine(Root, "home"); } }
		public string Output { get; private set; }

		public Child()
		{
			Directory.CreateDirectory(Home);
			Directory.CreateDirectory(Registry);
			Run("bash", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry", "lay.sh") + " " + Registry);
		}

		public int Run(string program, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(program, arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
			info.EnvironmentVariables["HOME"] = Home;
			info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
			using (Process process = Process.Start(info))
			{
				Output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		public int Mono(string exe, string arguments)
		{
			return Run("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + arguments);
		}

		public void Dispose()
		{
			Directory.Delete(Root, true);
		}
	}
}
