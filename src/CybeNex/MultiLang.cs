/*
 * Looks up interface strings by tag, either in a default language taken from an embedded XML
 * resource or in a translation taken from a *.lng file. InitLanguageEngine must run first. It
 * turns the children of the resource's root element into two tag-sorted tables, one holding the
 * default text and one, initially empty, for the selected language. It also records which
 * translation files in a directory belong to this application. SetLanguage fills the second table
 * from one of those files, and Item searches it, falling back to the default text for tags the
 * file lacks. All state is static and shared by the whole process.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Reflection;

namespace CybeNex
{
    public partial class MultiLang
    {
        /// <summary>
        /// A tag/value pair whose tag, the XML element name, is the sort and search key.
        /// </summary>
        class langItem
        {
            public string tag;
            public string tag_value;
        }
        /// <summary>
        /// A discovered translation file: its lang attribute and its full path.
        /// </summary>
        class langs
        {
            public string language;
            public string fullFileName;
        }

        /// <summary>
        /// Items and defaultItems hold the same tags sorted by the same comparer, so one index
        /// refers to the same tag in both; Item relies on this when it falls back.
        /// </summary>
        private static CybeNex.MultiLang.langItem[] Items = null;
        private static CybeNex.MultiLang.langItem[] defaultItems = null;
        private static CybeNex.MultiLang.langs[] langList = null;
        private static int itemsCount = 0;
        private static string mainLang = "";
        /// <summary>
        /// -1 selects the default language; any other value is an index into langList.
        /// </summary>
        private static int currentLanguage = -1;
        private static bool initialized = false;

        /// <summary>
        /// Returns "" before initialisation. The lookup is a binary search with TagComparer, which
        /// works because both tables were sorted with that same comparer.
        /// </summary>
        public static string Item(string tag)
        {
            if (!initialized) return "";
            int item_num;
            IComparer tagComparer;
            CybeNex.MultiLang.langItem tagItem;

            tagComparer = new TagComparer();
            tagItem = new CybeNex.MultiLang.langItem();
            tagItem.tag = tag;

            if (currentLanguage == -1)
            {
                item_num = Array.BinarySearch(defaultItems, 0, defaultItems.Length, tagItem, tagComparer);
                if (item_num >= 0)
                    return defaultItems[item_num].tag_value;
            }
            else
            {
                item_num = Array.BinarySearch(Items, 0, Items.Length, tagItem, tagComparer);
                if (item_num >= 0)
                {
                    // An empty value means the selected file lacked this tag, so the default text
                    // at the same index is returned.
                    if (Items[item_num].tag_value == "")
                    {
                        return defaultItems[item_num].tag_value;
                    }
                    else
                        return Items[item_num].tag_value;
                }
            }
            return ""; // если нумерация в библиотеке начинается с нуля и не найден тэг, то выдаём пустую строку   
        }
        /// <summary>
        /// Инициализация библиотеки
        /// </summary>
        /// <param name="NameSpace">Пространство имён текущей программы</param>
        /// <param name="LangDirectory">Каталог, где находятся *.lng файлы с переводом</param>
        public static void InitLanguageEngine(string NameSpace, string LangDirectory)
        {
            try
            {
                Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                // If this resource is missing the load throws, the catch below runs and
                // initialized is not set, so Item keeps returning "".
                Stream xmlStream = asm.GetManifestResourceStream(NameSpace + ".english.xml");
                XmlDocument xDoc = new XmlDocument();
                // With a null resolver the document does not fetch external DTDs or entities.
                xDoc.XmlResolver = null;

                xDoc.Load(xmlStream);
                XmlNode node = xDoc.DocumentElement;

                itemsCount = node.ChildNodes.Count;
                // The root's lang attribute names the default language, which SetLanguage and
                // AvailableLanguages compare against.
                mainLang = (string)node.Attributes["lang"].InnerText;
                Items = new CybeNex.MultiLang.langItem[itemsCount];
                defaultItems = new CybeNex.MultiLang.langItem[itemsCount];
                int cnt = 0;

                XmlNodeList nodes = node.ChildNodes;
                foreach (XmlNode n in nodes)
                {
                    defaultItems[cnt] = new CybeNex.MultiLang.langItem();
                    Items[cnt] = new CybeNex.MultiLang.langItem();
                    defaultItems[cnt].tag = n.Name;
                    Items[cnt].tag = n.Name;
                    defaultItems[cnt].tag_value = n.InnerText;
                    // Values start empty; SetLanguage fills only the tags its file contains.
                    Items[cnt].tag_value = "";
                    cnt++;
                }
                IComparer myComparer = new TagComparer();
                Array.Sort(defaultItems, 0, itemsCount, myComparer);
                Array.Sort(Items, 0, itemsCount, myComparer);
                currentLanguage = -1;
                // Set before the directory scan, so a missing directory still leaves the default
                // language working and the catch clears only langList.
                initialized = true;
                //  сохраним список от существующих файлов перевода
                string[] dirs = System.IO.Directory.GetFiles(LangDirectory.Replace('\\', Path.DirectorySeparatorChar), "*.lng");
                if (dirs != null)
                {
                    if (dirs.Length > 0)
                    {

                        CybeNex.MultiLang.langs[] langsList = new CybeNex.MultiLang.langs[dirs.Length];
                        int languageFiles = 0;
                        XmlDocument xDoc1 = new XmlDocument();
                        xDoc1.XmlResolver = null;
                        foreach (string l in dirs)
                        {
                            // Each file is parsed on its own, and one that fails to load is
                            // skipped without stopping the scan.
                            try
                            {
                                xDoc1.Load(l);
                                XmlNode nd1 = xDoc1.DocumentElement;

                                // A file is accepted only if its root is <language>, it has lang
                                // and appl attributes, lang is not "English" and appl equals
                                // NameSpace.
                                if (nd1.Name == "language")
                                    if (nd1.Attributes["lang"] != null)
                                        if (nd1.Attributes["appl"] != null)
                                            if ((string)nd1.Attributes["lang"].InnerText != "English")
                                                if ((string)nd1.Attributes["appl"].InnerText == NameSpace)
                                                {
                                                    langsList[languageFiles] = new CybeNex.MultiLang.langs();
                                                    langsList[languageFiles].language = (string)nd1.Attributes["lang"].InnerText;
                                                    langsList[languageFiles].fullFileName = l;
                                                    languageFiles++;
                                                }
                            }
                            catch { }
                        }
                        // The scratch array was sized for every file found; this keeps only the
                        // accepted ones, so three .lng files with one match give a langList of
                        // length 1.
                        langList = new CybeNex.MultiLang.langs[languageFiles];

                        for (int i = 0; i < languageFiles; i++)
                        {
                            langList[i] = new CybeNex.MultiLang.langs();
                            langList[i].language = langsList[i].language;
                            langList[i].fullFileName = langsList[i].fullFileName;
                        }
                    }
                    else
                        langList = null;
                }
            }
            catch (Exception)
            {
                langList = null;
            }
        }
        public static string GetLanguage()
        {
            if (currentLanguage == -1)
                return mainLang;
            return langList[currentLanguage].language;
        }
        public static bool SetLanguage(string lang)
        {
            // Selecting the default name only resets the index; Items is not consulted while the
            // index is -1.
            if (mainLang == lang)
            {
                currentLanguage = -1;
                return true;
            }
            if (langList != null)
            {
                if (langList.Length > 0)
                {

                    for (int i = 0; i < langList.Length; i++)
                    {
                        if (lang == langList[i].language)
                        {
                            XmlDocument xDoc = new XmlDocument();
                            xDoc.XmlResolver = null;
                            // A load failure throws out of SetLanguage before Items is touched,
                            // which leaves the previous language active.
                            xDoc.Load((string)langList[i].fullFileName);
                            XmlNode node = xDoc.DocumentElement;

                            XmlNodeList nodes = node.ChildNodes;
                            // Tags that this file lacks fall back to English, not to the last language.
                            foreach (CybeNex.MultiLang.langItem item in Items)
                                item.tag_value = "";
                            // Copies each element's text into every entry with a matching tag, and
                            // ignores elements missing from the default table.
                            foreach (XmlNode n in nodes)
                            {
                                for (int itemCount = 0; itemCount < itemsCount; itemCount++)
                                {
                                    if (Items[itemCount].tag == n.Name)
                                        Items[itemCount].tag_value = n.InnerText;
                                }
                            }
                            currentLanguage = i;
                            return true;
                        }
                    }
                }
            }
            // An unknown name, or having no translation files, leaves the current language
            // unchanged.
            return false;
        }
        /// <summary>
        /// The default language comes first, followed by the translation files in the order they
        /// were found, for example { "English", "German" }.
        /// </summary>
        public static string[] AvailableLanguages()
        {
            string[] list;
            if (langList != null)
            {
                if (langList.Length > 0)
                {

                    list = new string[langList.Length + 1];
                    list[0] = mainLang;
                    for (int i = 0; i < langList.Length; i++)
                    {
                        list[i + 1] = langList[i].language;
                    }
                    return list;
                }
            }
            list = new string[1];
            list[0] = mainLang;
            return list;
        }
        public class TagComparer : IComparer
        {
            /// <summary>
            /// Compares tags with string.CompareTo, which is culture-sensitive. Sorting and
            /// BinarySearch must share this comparer.
            /// </summary>
            int IComparer.Compare(Object x, Object y)
            {

                CybeNex.MultiLang.langItem tagX = (CybeNex.MultiLang.langItem)x;
                CybeNex.MultiLang.langItem tagY = (CybeNex.MultiLang.langItem)y;
                return tagX.tag.CompareTo(tagY.tag);
            }
        }

    }
}
