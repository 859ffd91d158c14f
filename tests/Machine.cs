using System;
using System.IO;

namespace Tests
{
	/// <summary>
	/// The test process's own machine, for the classes that tests call in-process: a registry laid
	/// from stubs/registry and named by MONO_REGISTRY_PATH before the first registry access, and its
	/// own application data and TEMP folders.
	/// </summary>
	public static class Machine
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		static Machine()
		{
			Child.Lay(Root);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Root);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
			Environment.SetEnvironmentVariable("TEMP", Root);
		}

		/// <summary>
		/// INFORMIXDIR in the registry, without its trailing separator.
		/// </summary>
		public static string InformixDir { get { return Path.Combine(Root, "Informix"); } }
	}
}
