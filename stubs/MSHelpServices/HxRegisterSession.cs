// Stand-in for Microsoft Help 2's registration services (MSHelpServices), which run only on Windows.
// It keeps the registered namespaces (collection file, description), help files, plug-ins and each
// namespace's filters in one plain text file under the user's application data folder, a line a
// record with tab-separated fields. A transaction's changes are written on CommitTransaction and
// dropped on RevertTransaction; removing what is not registered throws.
using System;
using System.Collections.Generic;
using System.IO;

namespace MSHelpServices
{
	public enum HxRegisterSession_InterfaceType
	{
		HxRegisterSession_IHxRegister,
		HxRegisterSession_IHxFilters,
		HxRegisterSession_IHxPlugIn
	}

	public interface IHxRegisterSession
	{
		void CreateTransaction(string transactionId);
		void CommitTransaction();
		void RevertTransaction();
		object GetRegistrationObject(HxRegisterSession_InterfaceType interfaceType);
	}

	public interface IHxRegister
	{
		bool IsNamespace(string nameSpace);
		void RegisterNamespace(string nameSpace, string collectionFile, string description);
		void RemoveNamespace(string nameSpace);
		void RegisterHelpFileSet(string nameSpace, string id, int lcid, string helpFile, string indexFile,
			string queryFile, string attributeFile, int helpFileLocation, int indexFileLocation,
			int queryFileLocation, int attributeFileLocation);
		void RemoveHelpFile(string nameSpace, string id, int lcid);
	}

	public interface IHxPlugIn
	{
		void RegisterHelpPlugIn(string parentNamespace, string parentTocFile, string childNamespace,
			string childTocFile, string attributeFile, int options);
		void RemoveHelpPlugIn(string parentNamespace, string parentTocFile, string childNamespace,
			string childTocFile, string attributeFile);
	}

	public interface IHxFilters
	{
		void SetNamespace(string nameSpace);
		void RegisterFilter(string name, string query);
		void RemoveFilter(string name);
	}

	public class HxRegisterSessionClass : IHxRegisterSession, IHxRegister, IHxPlugIn, IHxFilters
	{
		public static readonly string FileName = Path.Combine(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MSHelpServices"), "registrations.txt");

		private List<string[]> _records;
		private string _filterNamespace;

		public HxRegisterSessionClass()
		{
			RevertTransaction();
		}

		/// <summary>
		/// Does nothing and ignores the id, unlike Help 2, which opens the transaction here; in
		/// this stub the pending changes are all those made since construction or the last
		/// RevertTransaction.
		/// </summary>
		public void CreateTransaction(string transactionId) { }

		public void CommitTransaction()
		{
			List<string> lines = new List<string>();
			foreach (string[] record in _records)
				lines.Add(string.Join("\t", record));
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			File.WriteAllLines(FileName, lines.ToArray());
		}

		/// <summary>
		/// Goes back to what was last committed.
		/// </summary>
		public void RevertTransaction()
		{
			_records = new List<string[]>();
			if (File.Exists(FileName))
				foreach (string line in File.ReadAllLines(FileName))
					_records.Add(line.Split('\t'));
		}

		public object GetRegistrationObject(HxRegisterSession_InterfaceType interfaceType)
		{
			return this;
		}

		public bool IsNamespace(string nameSpace)
		{
			return Find("NAMESPACE", nameSpace) >= 0;
		}

		public void RegisterNamespace(string nameSpace, string collectionFile, string description)
		{
			Add(2, "NAMESPACE", nameSpace, collectionFile, description);
		}

		public void RemoveNamespace(string nameSpace)
		{
			Remove("NAMESPACE", nameSpace);
		}

		public void RegisterHelpFileSet(string nameSpace, string id, int lcid, string helpFile, string indexFile,
			string queryFile, string attributeFile, int helpFileLocation, int indexFileLocation,
			int queryFileLocation, int attributeFileLocation)
		{
			if (!IsNamespace(nameSpace))
				throw new ArgumentException("Namespace not registered: " + nameSpace);
			// Keeps only the namespace, id, lcid, help file and index file; the query and
			// attribute files and all four location arguments are dropped, unlike Help 2, which
			// registers them with the title.
			Add(4, "TITLE", nameSpace, id, lcid.ToString(), helpFile, indexFile);
		}

		public void RemoveHelpFile(string nameSpace, string id, int lcid)
		{
			Remove("TITLE", nameSpace, id, lcid.ToString());
		}

		public void RegisterHelpPlugIn(string parentNamespace, string parentTocFile, string childNamespace,
			string childTocFile, string attributeFile, int options)
		{
			// The options argument is ignored here, unlike Help 2, which stores it with the
			// plug-in.
			Add(6, "PLUGIN", parentNamespace, parentTocFile, childNamespace, childTocFile, attributeFile);
		}

		public void RemoveHelpPlugIn(string parentNamespace, string parentTocFile, string childNamespace,
			string childTocFile, string attributeFile)
		{
			Remove("PLUGIN", parentNamespace, parentTocFile, childNamespace, childTocFile, attributeFile);
		}

		public void SetNamespace(string nameSpace)
		{
			_filterNamespace = nameSpace;
		}

		public void RegisterFilter(string name, string query)
		{
			Add(3, "FILTER", _filterNamespace, name, query);
		}

		public void RemoveFilter(string name)
		{
			Remove("FILTER", _filterNamespace, name);
		}

		/// <summary>
		/// The index of the record whose first fields are the key, else -1.
		/// </summary>
		private int Find(params string[] key)
		{
			return _records.FindIndex(delegate(string[] record)
			{
				for (int i = 0; i < key.Length; i++)
					if (i >= record.Length || record[i] != (key[i] ?? ""))
						return false;
				return true;
			});
		}

		/// <summary>
		/// Adds the record, in place of the one whose first keyLength fields are the same.
		/// </summary>
		private void Add(int keyLength, params string[] record)
		{
			for (int i = 0; i < record.Length; i++)
				record[i] = record[i] ?? "";
			int found = Find(new List<string>(record).GetRange(0, keyLength).ToArray());
			if (found >= 0)
				_records.RemoveAt(found);
			_records.Add(record);
		}

		private void Remove(params string[] key)
		{
			int found = Find(key);
			if (found < 0)
				throw new ArgumentException("Not registered: " + string.Join("/", key));
			_records.RemoveAt(found);
		}
	}
}
