// Stand-in for COM activation by ProgID, which Mono lacks (System.Type.GetTypeFromProgID throws).
// TBXInstaller's Type.GetTypeFromProgID(...) binds to this class, because the types of its own
// namespace come before "using System"; it finds the stand-in class that carries the ProgID.
using System.Runtime.InteropServices;

namespace IBM.Data.Informix
{
	public static class Type
	{
		/// <summary>
		/// Returns the class of this assembly whose [ProgId] equals progID, else null, as COM does
		/// for a ProgID that is not registered.
		/// </summary>
		public static System.Type GetTypeFromProgID(string progID)
		{
			foreach (System.Type type in typeof(Type).Assembly.GetTypes())
			{
				ProgIdAttribute progId = (ProgIdAttribute)System.Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
				if (progId != null && progId.Value == progID)
					return type;
			}
			return null;
		}
	}
}
