/*
 * Holds one toolbox component's display name, type name and assembly file name, plus a flag
 * marking it as already present on the toolbox tab.
 */
namespace IBM.Data.Informix
{
   internal sealed class CompInfo
   {
      public string _name;

      public string _className;

      public string _assemblyName;

      public bool _toolboxItem;

      internal CompInfo(string name, string className, string assemblyName)
      {
         this._name = name;
         this._className = className;
         this._assemblyName = assemblyName;
         _toolboxItem = false;
      }
	}
}
