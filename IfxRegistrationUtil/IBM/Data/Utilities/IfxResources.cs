/*
 * Maps a culture to one of the locale folders under the Informix msg root and reads message
 * strings from an XML resource file there through IfxResource. A static table, filled once by
 * LoadLocales from either constructor, lists for each folder key the culture names that folder
 * serves. Each GetString call resolves the culture to a folder, falling back to en_us, and builds
 * a new IfxResource that opens and parses the file, selects the xpath node and formats the
 * message. The enumerator members instead share a single IfxResource that is built on first use.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Collections;

namespace IBM.Data.Utilities
{
	public class IfxResources : IEnumerator
	{
		/// <summary>
		/// Shared by all instances and filled once, under a lock; Hashtable allows concurrent readers.
		/// </summary>
		private static Hashtable m_resourceTable = new Hashtable();
		/// <summary>
		/// This file is read from inside the locale folder, so with key de_de the path is the msg
		/// root, then de_de, then this name.
		/// </summary>
		private String m_resFileName = "";
		/// <summary>
		/// Captured at construction, so later changes to the current culture do not affect the
		/// overloads that take no culture.
		/// </summary>
		private CultureInfo m_defaultCulture = CultureInfo.CurrentCulture;
		private IfxResource m_enumResource = null;

		public IfxResources(String resFileName)
		{
			m_resFileName = resFileName;
			LoadLocales();
		}

		public IfxResources(CultureInfo cultureInfo, String resFileName)
		{
			m_defaultCulture = cultureInfo;
			m_resFileName = resFileName;
			LoadLocales();
		}

		/// <summary>
		/// Can be called repeatedly: the table is filled only while it is empty, under its SyncRoot
		/// lock, so concurrent first constructions add each key once instead of failing on a
		/// duplicate Add.
		/// </summary>
		public static void LoadLocales()
		{

			// Check to see if we have to add any entries
			lock (m_resourceTable.SyncRoot)
			if (m_resourceTable.Count == 0)
			{
				// Keys are folder names in lower case with an underscore, and values are exact
				// culture names. No culture name appears under two keys, so the lookup result does
				// not depend on table order.
				String key = "cs_cz";
				ArrayList locales = new ArrayList();
				locales.Add("cs");
				locales.Add("cs-CZ");
				m_resourceTable.Add(key, locales);

				key = "de_de";
				locales = new ArrayList();
				locales.Add("de");
				locales.Add("de-AT");
				locales.Add("de-DE");
				locales.Add("de-LI");
				locales.Add("de-LU");
				locales.Add("de-CH");
				m_resourceTable.Add(key, locales);

				key = "en_us";
				locales = new ArrayList();
				locales.Add("en");
				locales.Add("en-AU");
				locales.Add("en-BZ");
				locales.Add("en-CA");
				locales.Add("en-CB");
				locales.Add("en-IE");
				locales.Add("en-JM");
				locales.Add("en-NZ");
				locales.Add("en-PH");
				locales.Add("en-ZA");
				locales.Add("en-TT");
				locales.Add("en-GB");
				locales.Add("en-US");
				locales.Add("en-ZW");
				m_resourceTable.Add(key, locales);
			
				key = "es_es";
				locales = new ArrayList();
				locales.Add("es");
				locales.Add("es-AR");
				locales.Add("es-BO");
				locales.Add("es-CL");
				locales.Add("es-CO");
				locales.Add("es-CR");
				locales.Add("es-DO");
				locales.Add("es-EC");
				locales.Add("es-SV");
				locales.Add("es-GT");
				locales.Add("es-HN");
				locales.Add("es-MX");
				locales.Add("es-NI");
				locales.Add("es-PA");
				locales.Add("es-PY");
				locales.Add("es-PE");
				locales.Add("es-PR");
				locales.Add("es-ES");
				locales.Add("es-UY");
				locales.Add("es-VE");
				m_resourceTable.Add(key, locales);

				key = "fr_fr";
				locales = new ArrayList();
				locales.Add("fr");
				locales.Add("fr-BE");
				locales.Add("fr-CA");
				locales.Add("fr-FR");
				locales.Add("fr-LU");
				locales.Add("fr-MC");
				locales.Add("fr-CH");
				m_resourceTable.Add(key, locales);

				key = "ja_jp";
				locales = new ArrayList();
				locales.Add("ja");
				locales.Add("ja-JP");
				m_resourceTable.Add(key, locales);

				key = "ko_kr";
				locales = new ArrayList();
				locales.Add("ko");
				locales.Add("ko-KR");
				m_resourceTable.Add(key, locales);

				key = "pl_pl";
				locales = new ArrayList();
				locales.Add("pl");
				locales.Add("pl-PL");
				m_resourceTable.Add(key, locales);

				key = "ru_ru";
				locales = new ArrayList();
				locales.Add("ru");
				locales.Add("ru-RU");
				m_resourceTable.Add(key, locales);

				key = "sk_sk";
				locales = new ArrayList();
				locales.Add("sk");
				locales.Add("sk-SK");
				m_resourceTable.Add(key, locales);
				
				// The Chinese entries list no neutral zh, so a culture named just zh finds no key
				// and falls back to en_us.
				key = "zh_cn";
				locales = new ArrayList();
				locales.Add("zh-CN");
				locales.Add("zh-CHS");
				m_resourceTable.Add(key, locales);

				key = "zh_tw";
				locales = new ArrayList();
				locales.Add("zh-TW");
				locales.Add("zh-CHT");
				m_resourceTable.Add(key, locales);			
			}

		}


		public string GetString(string stringID, string xpath) 
		{
			// Each call builds a fresh IfxResource, so the file is opened and parsed every time.
			// An xpath or stringID that selects nothing makes IfxResource.GetString throw its
			// SQL10007N exception.
			return GetResource(m_defaultCulture, xpath).GetString(stringID, null);
		}

		public string GetString(string stringID, string[] tokens, string xpath)
		{
			// Inside IfxResource.GetString, the tokens replace %0, %1 and so on by their index.
			return GetResource(m_defaultCulture, xpath).GetString(stringID, tokens);
		}

		public string GetString(CultureInfo cultureInfo, string stringID, string xpath) 
		{
			return GetResource(cultureInfo, xpath).GetString(stringID, null);
		}

		public string GetString(CultureInfo cultureInfo, string stringID, string[] tokens, string xpath)
		{
			return GetResource(cultureInfo, xpath).GetString(stringID, tokens);
		}

		/// <summary>
		/// Searches every key's list in turn using exact, case-sensitive Equals. For example,
		/// "de-CH" returns "de_de", while "en-IN" or the invariant culture's empty name returns an
		/// empty string.
		/// </summary>
		private String GetKey(String curCult)
		{
			bool isFound = false;
			String key = "";
			IDictionaryEnumerator des = m_resourceTable.GetEnumerator();
			while (des.MoveNext())
			{
				ArrayList locales = (ArrayList)(des.Value);
				foreach(String loc in locales)
				{
					if (loc.Equals(curCult))
					{
					isFound = true;
					key = (String)(des.Key);
					break;
					}
				}
				if (isFound)
				break;
			}
		
			return key;
		}

		/// <summary>
		/// An unlisted culture reads the en_us folder.
		/// </summary>
		private IfxResource GetResource(CultureInfo cultureInfo, String xpath)
		{
			IfxResource resource = null;

			String curCult = cultureInfo.Name;
			String key = GetKey(curCult);
			if (key.Equals(String.Empty))
				key = "en_us";

			//
			// Success in finding a culture?
			//
			if (!(key.Equals(String.Empty)))
			{
				// The four-argument IfxResource constructor passes a null msg path, so the msg
				// root is looked up again on each call; a file that cannot be opened raises
				// IOException from there.
				resource = new IfxResource(cultureInfo, key, m_resFileName, xpath);
			}
			return resource;
		}

		// -----------------------------------------------------
		// IEnumerator implementation area
		// -----------------------------------------------------
		public object Current
		{
			get
			{
				// The enumerator members share one resource with a null xpath, so enumeration
				// state is kept between calls.
				return EnumResource().Current;
			}
		}

		public bool MoveNext()
		{
			return EnumResource().MoveNext();
		}

		public void Reset()
		{
			EnumResource().Reset();
		}

		private IfxResource EnumResource()
		{
			// Built on the first use of Current, MoveNext or Reset and then kept, so all three
			// work on the same node position; Reset rewinds that position without rereading the
			// file.
			if (m_enumResource == null)
				m_enumResource = GetResource(m_defaultCulture, null);
			return m_enumResource;
		}

		public IEnumerator GetEnumerator()
		{
			// Returns this same instance, so nested or concurrent foreach loops over one object
			// share a single position.
			return this;
		}
		// -----------------------------------------------------
		// End IEnumerator implementation area
		// -----------------------------------------------------

	}
}
