/*
 * Loads a language XML file into static lookup tables: text items keyed by id in lang, and an
 * indexed array numname of numerical names. start must run first, because it creates lang and
 * langFile, and ChangeLanguageFile reuses both. Both methods finish by calling processLangFile,
 * which rebuilds the tables from langFile.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;

namespace CybeNex
{
	public partial class MultiLang
	{
		public MultiLang()
		{ 
		}

		public static void start()
		{
			lang = new Hashtable();

			//default language is english...
			langFile = new XmlDocument();
			langFile.Load(@"DaldeLix_ext_data\language\english-obrolix.lng");

			processLangFile();
		}

		public static void ChangeLanguageFile(string newLangFile)
		{
			// Forward slashes become backslashes, and the name is resolved under the language
			// folder of the directory captured at start-up.
			newLangFile = newLangFile.Replace(@"/", @"\");
			newLangFile = currentDirectory + @"\DaldeLix_ext_data\language\"+newLangFile;

			//in case of an error, english is loaded...
			langFile.Load(@"DaldeLix_ext_data\language\english-obrolix.lng");

			if (File.Exists(newLangFile))
			{
				try
				{
					XmlDocument newFile = new XmlDocument();
					newFile.Load(newLangFile);
					// langFile is replaced only after the new document has loaded completely.
					langFile = newFile;
				}
				catch (Exception)
				{
				}
			}

			processLangFile();
		}

		/// <summary>
		/// Replaces the texts in lang with those of langFile.
		/// </summary>
		private static void processLangFile()
		{
			lang.Clear();
			XmlNodeList lista;
			XmlNode recept;
			XmlNodeList gyerekek;

			//indexed language elements..
			lista = langFile.GetElementsByTagName("textitem");

			XmlLangElement textElement;

			for (int i=0; i<lista.Count; i++)
			{
				recept = lista.Item(i);
				gyerekek = recept.ChildNodes;
			
				textElement = new XmlLangElement();
				// Each textitem's first child is the id and its second child is the text; a
				// repeated id makes Hashtable.Add throw.
				textElement.id = gyerekek.Item(0).InnerText;
				textElement.Text = gyerekek.Item(1).InnerText;

				lang.Add(textElement.id, textElement);
			}

			//how many numerical names are there?
			lista = langFile.GetElementsByTagName("numerical_name");
			recept = lista.Item(0);
			gyerekek = recept.ChildNodes;
			// The count comes from the second child of the first numerical_name element; each
			// numerical_texitem's first child gives its array index, which must be below that
			// count.
			numerical_name_count = Convert.ToInt32(gyerekek.Item(1).InnerText);

			numname = new string[numerical_name_count];

			//numerical language elements..
			lista = langFile.GetElementsByTagName("numerical_texitem");

			for (int i=0; i<lista.Count; i++)
			{
				recept = lista.Item(i);
				gyerekek = recept.ChildNodes;

				numname[Convert.ToInt32(gyerekek.Item(0).InnerText)] = gyerekek.Item(1).InnerText;
			}
		}

		public static string numericalName(int nameindex)
		{
			if (nameindex < 0)	return numname[0];

			// Indices at or past the last slot are clamped to it; for example, with count 5, index
			// 9 returns numname[4].
			if (nameindex >= (numerical_name_count-1))
				return numname[(numerical_name_count-1)]; //last item...
			else
				return numname[(nameindex)];
		}

		public static string numericalName(int nameindex, int extraint)
		{
			if (nameindex < 0)	return numname[0];
			
			if (nameindex >= (numerical_name_count-1))
				return numname[(numerical_name_count-1)]; //last item...
			else
				return string.Format(numname[(nameindex)], extraint);
		}
		
		public static XmlDocument langFile;
		private static string currentDirectory = Directory.GetCurrentDirectory();
		public static Hashtable lang;

		public static string[] numname;
		public static int numerical_name_count;
	}


	public class XmlLangElement
	{
		public string id;
		public string Text;
		public string Values;
	}

}
