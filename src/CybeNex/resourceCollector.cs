/*
 * Reads layout values for screen elements from an XML document, choosing the section that matches
 * a screen size. InitResource must succeed first. It loads the XML from a file beside the
 * executing assembly, or otherwise from an embedded resource, and keeps the root's child named
 * res<width>x<height> as the shared section. Each getter selects the element named by resourceName
 * in that section and then one fixed child of it, returning a default when either is missing.
 * getImage instead throws when no image is found, and it tries the directory on disk before the
 * embedded resources.
 */
using System;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Reflection;

namespace CybeNex
{
    // библиотека работы с XML-ресурсами
    public class resourceCollector
    {
        static XmlDocument layoutDoc;
        static XmlNode resRoot;
        static string imagesPath;
        static string nameSpace;

        public static bool InitResource(string NameSpace, string resourceFilename,
                                        int sizeWidth, int sizeHeight)
        {
            // The section name is built from the size, so 800 and 600 give "res800x600".
            string resFolName = "res" + sizeWidth.ToString() + "x" + sizeHeight.ToString();
            // The directory of the executing assembly's first module, with a trailing backslash
            // appended; the layout file and images are looked up relative to it.
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            if (!path.EndsWith("\\")) path += "\\";
            layoutDoc = new XmlDocument();
            layoutDoc.XmlResolver = null;

            nameSpace = NameSpace;
            bool xmlFromFile = false;

            try
            {
                // Any failure to read or parse the file, including a missing file, falls back to
                // the embedded copy.
                layoutDoc.Load(path + resourceFilename);
                xmlFromFile = true;
            }
            catch
            {
                xmlFromFile = false;
            }

            if (!xmlFromFile)
            {
                Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                try
                {
                    // If no resource has this name the stream is null, Load throws and
                    // InitResource returns false.
                    using (Stream xmlStream = asm.GetManifestResourceStream(nameSpace + "." + resourceFilename))         // загружаем основной layout из dll
                        layoutDoc.Load(xmlStream);
                }
                catch
                {
                    return false;
                }
            }
            imagesPath = path;
            if (!imagesPath.EndsWith("\\")) imagesPath += "\\";

            XmlNode node = layoutDoc.DocumentElement;

            try
            {
                // When the document has no section for this size, false is returned and resRoot
                // stays null. The getters then return their defaults, and getImage returns null.
                resRoot = node.SelectSingleNode(resFolName);
            }
            catch
            {
                return false;
            }
            if (resRoot == null)
                return false;
            return true;
        }
        /// <summary>
        /// Returns the integer in the resource's &lt;y&gt; child, or 0 when the resource or the
        /// child is missing or empty. resourceName is evaluated as an XPath expression, so an
        /// invalid expression also yields 0 through the catch. Text that is not an integer makes
        /// Convert.ToInt32 throw to the caller.
        /// </summary>
        public static int getY(string resourceName)
        {
            int res = 0;
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return 0;
            }

            XmlNode position;
            try
            {
                position = resource.SelectSingleNode("y");
            }
            catch
            {
                return 0;
            }

            if (position != null && position.InnerText != "")
            {
                res = (int)Convert.ToInt32(position.InnerText);
            }
            return res;
        }
        /// <summary>
        /// Uses the same lookup and defaults as getY, but reads the &lt;x&gt; child.
        /// </summary>
        public static int getX(string resourceName)
        {
            int res = 0;
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return 0;
            }

            XmlNode position;
            try
            {
                position = resource.SelectSingleNode("x");
            }
            catch
            {
                return 0;
            }

            if (position != null && position.InnerText != "")
            {
                res = (int)Convert.ToInt32(position.InnerText);
            }
            return res;
        }

        /// <summary>
        /// Returns the &lt;font&gt; text, or "Arial" when the resource or the child is missing or
        /// empty.
        /// </summary>
        public static string getFont(string resourceName)
        {
            string res = "Arial";
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return res;
            }

            XmlNode font;
            try
            {
                font = resource.SelectSingleNode("font");
            }
            catch
            {
                return res;
            }

            if (font != null && font.InnerText != "")
            {
                res = font.InnerText;
            }
            return res;
        }
        /// <summary>
        /// Maps left to -1, center to 0 and right to 1. Missing elements and any other text,
        /// including other capitalisation, give 0.
        /// </summary>
        public static int getAlign(string resourceName)
        {
            int res = 0;
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return res;
            }

            XmlNode align;
            try
            {
                align = resource.SelectSingleNode("align");
            }
            catch
            {
                return res;
            }

            if (align != null && align.InnerText != "")
            {
                switch (align.InnerText)
                {
                    case "left": res = -1;
                        break;
                    case "center": res = 0;
                        break;
                    case "right": res = 1;
                        break;
                }
            }
            return res;
        }
        /// <summary>
        /// Parses &lt;color&gt; as #RRGGBB. The text must be exactly 7 characters; the first
        /// character is skipped without being checked, and each following pair is read as hex, so
        /// "#FF8000" gives red 255, green 128 and blue 0. Missing or wrong-length text gives white,
        /// and non-hex digits make Convert.ToInt32 throw to the caller.
        /// </summary>
        public static Color getColor(string resourceName)
        {
            Color res = Color.White;
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return res;
            }

            XmlNode color;
            try
            {
                color = resource.SelectSingleNode("color");
            }
            catch
            {
                return res;
            }
            if (color != null && color.InnerText != "")
            {
                if (color.InnerText.Length != 7)
                    return res;

                string str = color.InnerText;
                int red = Convert.ToInt32(str.Substring(1, 2), 16);
                int green = Convert.ToInt32(str.Substring(3, 2), 16);
                int blue = Convert.ToInt32(str.Substring(5, 2), 16);
                res = Color.FromArgb(red, green, blue);
            }
            return res;
        }
        /// <summary>
        /// Uses the same parsing and white default as getColor, but reads &lt;color_selected&gt;.
        /// </summary>
        public static Color getColorSelected(string resourceName)
        {
            Color res = Color.White;
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return res;
            }

            XmlNode color;
            try
            {
                color = resource.SelectSingleNode("color_selected");
            }
            catch
            {
                return res;
            }
            if (color != null && color.InnerText != "")
            {
                if (color.InnerText.Length != 7)
                    return res;

                string str = color.InnerText;
                int red = Convert.ToInt32(str.Substring(1, 2), 16);
                int green = Convert.ToInt32(str.Substring(3, 2), 16);
                int blue = Convert.ToInt32(str.Substring(5, 2), 16);
                res = Color.FromArgb(red, green, blue);
            }
            return res;
        }
        /// <summary>
        /// Returns &lt;font_size&gt; as an integer, or 0 when it is missing or empty.
        /// </summary>
        public static int getFontSize(string resourceName)
        {
            int res = 0;
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return 0;
            }

            XmlNode size;
            try
            {
                size = resource.SelectSingleNode("font_size");
            }
            catch
            {
                return 0;
            }

            if (size != null && size.InnerText != "")
            {
                return (int)Convert.ToInt32(size.InnerText);
            }
            return 0;
        }
        /// <summary>
        /// Reads &lt;width&gt; and &lt;height&gt; separately, each 0 when missing or empty, so
        /// width 120 with no height gives Size(120, 0). A missing resource gives Size(0, 0).
        /// </summary>
        public static Size getSize(string resourceName)
        {
            Size res = new Size(0, 0);
            XmlNode resource;
            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return res;
            }

            XmlNode size;
            int cx, cy;

            try
            {
                size = resource.SelectSingleNode("width");
            }
            catch
            {
                return res;
            }
            if (size != null && size.InnerText != "")
            {
                cx = Convert.ToInt32(size.InnerText);
            }
            else
                cx = 0;


            try
            {
                size = resource.SelectSingleNode("height");
            }
            catch
            {
                return res;
            }
            if (size != null && size.InnerText != "")
            {
                cy = Convert.ToInt32(size.InnerText);
            }
            else
                cy = 0;

            res = new Size(cx, cy);
            return res;
        }
        public static Bitmap getImage(string resourceName)
        {
            XmlNode resource;
            Bitmap res = null;

            try
            {
                resource = resRoot.SelectSingleNode(resourceName);
                if (resource == null)
                {
                    String ex_string = "Error: there is no resource with name '" + resourceName + "'";
                    throw new System.Exception(ex_string);
                }
            }
            catch
            {
                return res;
            }

            XmlNode position;

            try
            {
                position = resource.SelectSingleNode("file");
            }
            catch
            {
                return res;
            }

            if (position == null)
                throw new System.Exception("Error: there is no image for resource '" + resourceName + "'");
            string str = position.InnerText;
            res = null;
            try
            {
                // The file path is relative to the assembly directory, and any load failure moves
                // on to the embedded resource.
                res = new Bitmap(imagesPath + str);
            }
            catch
            {
                res = null;
            }

            if (res == null)
            {
                Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                // Backslashes become dots to form the manifest name, so images\btn.png is looked
                // up as NameSpace + ".images.btn.png".
                str = str.Replace('\\', '.');

                try
                {
                    Stream stream = asm.GetManifestResourceStream(nameSpace + "." + str);
                    // A missing resource yields a null stream, which Bitmap rejects; the catch
                    // turns that into null so the throw below reports it.
                    res = new Bitmap(stream);
                }
                catch
                {
                    res = null;
                }
            }

            if (res == null)
            {
                String ex_string = "Error: there is no image for resource '" + resourceName + "'";
                throw new System.Exception(ex_string);
            }
            return res;
        }
    }
}
