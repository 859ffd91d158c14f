// Stand-in for the Visual Studio .NET 2003 toolbox (EnvDTE.ToolBox and its tabs and items). It
// keeps its tabs and items in one plain text file under the user's application data folder, a
// line an item (tab, name, data, separated by tabs; a tab without items is a line of its own), so
// what one run changes is there for the next. Members no caller uses throw NotImplementedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace VisualStudio
{
	public class ToolBox : EnvDTE.ToolBox
	{
		public static readonly string FileName = Path.Combine(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisualStudio"), "toolbox.txt");

		private readonly ToolBoxTabs _tabs;

		public ToolBox()
		{
			_tabs = new ToolBoxTabs(this);
			if (!File.Exists(FileName))
				return;
			foreach (string line in File.ReadAllLines(FileName))
			{
				string[] fields = line.Split('\t');
				ToolBoxTab tab = _tabs.Find(fields[0]) ?? _tabs.Create(fields[0]);
				if (fields.Length == 3)
					tab.Items.Create(fields[1], fields[2]);
			}
		}

		public EnvDTE.ToolBoxTabs ToolBoxTabs { get { return _tabs; } }

		internal void Save()
		{
			List<string> lines = new List<string>();
			foreach (ToolBoxTab tab in _tabs)
			{
				if (tab.Items.Count == 0)
					lines.Add(tab.Name);
				foreach (ToolBoxItem item in tab.Items)
					lines.Add(tab.Name + "\t" + item.Name + "\t" + item.Data);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			File.WriteAllLines(FileName, lines.ToArray());
		}

		EnvDTE.DTE EnvDTE.ToolBox.DTE { get { throw new NotImplementedException(); } }
		EnvDTE.Window EnvDTE.ToolBox.Parent { get { throw new NotImplementedException(); } }
		EnvDTE.ToolBoxTab EnvDTE.ToolBox.ActiveTab { get { throw new NotImplementedException(); } }
	}

	public class ToolBoxTabs : EnvDTE.ToolBoxTabs
	{
		private readonly ToolBox _toolBox;
		private readonly List<ToolBoxTab> _tabs = new List<ToolBoxTab>();

		public ToolBoxTabs(ToolBox toolBox) { _toolBox = toolBox; }

		internal ToolBoxTab Find(string name) { return _tabs.Find(delegate(ToolBoxTab tab) { return tab.Name == name; }); }

		internal ToolBoxTab Create(string name)
		{
			ToolBoxTab tab = new ToolBoxTab(_toolBox, name);
			_tabs.Add(tab);
			return tab;
		}

		/// <summary>
		/// Throws ArgumentException when there is no tab of that name, as the toolbox does.
		/// </summary>
		public EnvDTE.ToolBoxTab Item(object index)
		{
			// The index is cast to string, so an integer index, which Visual Studio also accepts,
			// throws InvalidCastException here instead of finding the tab by position.
			ToolBoxTab tab = Find((string)index);
			if (tab == null)
				throw new ArgumentException("No toolbox tab " + index);
			return tab;
		}

		public EnvDTE.ToolBoxTab Add(string Name)
		{
			ToolBoxTab tab = Create(Name);
			_toolBox.Save();
			return tab;
		}

		public IEnumerator GetEnumerator() { return new List<ToolBoxTab>(_tabs).GetEnumerator(); }
		public int Count { get { return _tabs.Count; } }
		EnvDTE.DTE EnvDTE.ToolBoxTabs.DTE { get { throw new NotImplementedException(); } }
		EnvDTE.ToolBox EnvDTE.ToolBoxTabs.Parent { get { throw new NotImplementedException(); } }
	}

	public class ToolBoxTab : EnvDTE.ToolBoxTab
	{
		internal readonly ToolBoxItems Items;

		public ToolBoxTab(ToolBox toolBox, string name)
		{
			Name = name;
			Items = new ToolBoxItems(toolBox);
		}

		public string Name { get; set; }
		public EnvDTE.ToolBoxItems ToolBoxItems { get { return Items; } }
		/// <summary>
		/// Empty here, while Visual Studio makes the tab the active one in the toolbox.
		/// </summary>
		public void Activate() { }
		void EnvDTE.ToolBoxTab.Delete() { throw new NotImplementedException(); }
		EnvDTE.ToolBoxTabs EnvDTE.ToolBoxTab.Collection { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.ToolBoxTab.DTE { get { throw new NotImplementedException(); } }
		bool EnvDTE.ToolBoxTab.ListView { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	}

	public class ToolBoxItems : EnvDTE.ToolBoxItems
	{
		private readonly ToolBox _toolBox;
		private readonly List<ToolBoxItem> _items = new List<ToolBoxItem>();

		public ToolBoxItems(ToolBox toolBox) { _toolBox = toolBox; }

		internal ToolBoxItem Create(string name, string data)
		{
			ToolBoxItem item = new ToolBoxItem(this, name, data);
			_items.Add(item);
			return item;
		}

		public EnvDTE.ToolBoxItem Add(string Name, object Data, EnvDTE.vsToolBoxItemFormat Format = EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatText)
		{
			// Format is ignored and Data is kept only as its ToString text, unlike Visual Studio,
			// which interprets Data according to Format.
			ToolBoxItem item = Create(Name, Data.ToString());
			_toolBox.Save();
			return item;
		}

		internal void Remove(ToolBoxItem item)
		{
			_items.Remove(item);
			_toolBox.Save();
		}

		/// <summary>
		/// Enumerates a snapshot, so that an item may be deleted while the items are walked.
		/// </summary>
		public IEnumerator GetEnumerator() { return new List<ToolBoxItem>(_items).GetEnumerator(); }
		public int Count { get { return _items.Count; } }
		EnvDTE.ToolBoxItem EnvDTE.ToolBoxItems.Item(object index) { throw new NotImplementedException(); }
		EnvDTE.ToolBoxTab EnvDTE.ToolBoxItems.Parent { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.ToolBoxItems.DTE { get { throw new NotImplementedException(); } }
		EnvDTE.ToolBoxItem EnvDTE.ToolBoxItems.SelectedItem { get { throw new NotImplementedException(); } }
	}

	public class ToolBoxItem : EnvDTE.ToolBoxItem
	{
		private readonly ToolBoxItems _collection;
		internal readonly string Data;

		public ToolBoxItem(ToolBoxItems collection, string name, string data)
		{
			_collection = collection;
			Name = name;
			Data = data;
		}

		public string Name { get; set; }
		public void Delete() { _collection.Remove(this); }
		void EnvDTE.ToolBoxItem.Select() { throw new NotImplementedException(); }
		EnvDTE.ToolBoxItems EnvDTE.ToolBoxItem.Collection { get { throw new NotImplementedException(); } }
		EnvDTE.DTE EnvDTE.ToolBoxItem.DTE { get { throw new NotImplementedException(); } }
	}
}
