using System;
using System.Xml;
using System.IO;

namespace CybeNex
{

    /// <summary>
    /// Property store in a flat XML file. Each property is a child element of the root, named after
    /// the property. Every set writes the whole file back.
    /// </summary>
    public class properties
    {
        #region PrivateProperties
        string filename;

        XmlDocument propDoc;
        XmlNode root;
        BlowfishLibrary.BlowFish blowfish;
        /// <summary>
        /// Scratch buffers shared by the secure methods. They hold the last encrypted and decrypted
        /// values.
        /// </summary>
        string encStr = "";
        string decStr = "";
        #endregion
        public properties(string file)
        {
            filename = file;
            propDoc = new XmlDocument();
            propDoc.XmlResolver = null;

            // A missing file is created at once with an empty root, so the constructor needs write
            // access to the path.
            if (File.Exists(filename))
                propDoc.Load(filename);
            else
            {
                propDoc.LoadXml("<properties> </properties>");
                propDoc.Save(filename);
            }

            root = propDoc.DocumentElement;
            blowfish = new BlowfishLibrary.BlowFish();
        }

        #region Get propety values
        /// <summary>
        /// Возвращает значение свойства, имеющего тип string
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool getValue(string propName, out string propValue)
        {
            // The first child element with that name wins. Names compare case-sensitively.
            XmlNodeList nodes = root.ChildNodes;
            bool found = false;
            propValue = "";

            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    propValue = f.InnerText;
                    found = true;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Возвращает значение свойства, имеющего тип int
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool getValue(string propName, out int propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            bool found = false;
            propValue = 0;

            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    found = true;
                    try
                    {
                        // Text that is not a base-10 int reports not found, with propValue left at
                        // 0.
                        propValue = Convert.ToInt32(f.InnerText, 10);
                    }
                    catch
                    {
                        found = false;
                    }
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Возвращает значение свойства, имеющего тип bool
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool getValue(string propName, out bool propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            bool found = false;
            propValue = false;
            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    // Only "true" or "false", in any case, count as found. Any other text reports
                    // not found, with false.
                    if (f.InnerText.ToLower() == "true")
                    {
                        found = true;
                        propValue = true;
                    }
                    else if (f.InnerText.ToLower() == "false")
                    {
                        found = true;
                        propValue = false;
                    }
                    else
                        found = false;
                    break;
                }
            }
            return found;
        }
        #endregion
        #region Set properties values
        /// <summary>
        /// Устанавливает свойство типа string, если свойство не было найдно, оно создаётся
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool setValue(string propName, string propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            XmlNode curNode;
            bool found = false;

            curNode = null;
            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    curNode = f;
                    found = true;
                    break;
                }
            }
            // Also returns false when a new element was created. The file is saved in both cases.
            if (found)
            {
                curNode.InnerText = propValue;
            }
            else
            {
                XmlElement newProp;
                // propName must be a valid XML element name, otherwise CreateElement throws before
                // anything is saved.
                newProp = propDoc.CreateElement(propName);
                newProp.InnerText = propValue;
                root.AppendChild(newProp);
            }
            propDoc.Save(filename);
            return found;
        }
        /// <summary>
        /// Устанавливает свойство типа int, если свойство не было найдно, оно создаётся
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool setValue(string propName, int propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            XmlNode curNode;
            bool found = false;

            curNode = null;
            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    curNode = f;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                curNode.InnerText = propValue.ToString();
            }
            else
            {
                XmlElement newProp;
                newProp = propDoc.CreateElement(propName);
                newProp.InnerText = propValue.ToString();
                root.AppendChild(newProp);
            }
            propDoc.Save(filename);
            return found;
        }
        /// <summary>
        /// Устанавливает свойство типа bool, если свойство не было найдно, оно создаётся
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool setValue(string propName, bool propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            XmlNode curNode;
            bool found = false;

            curNode = null;
            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    curNode = f;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                // Written as "true" or "false", the forms getValue reads.
                curNode.InnerText = propValue.ToString().ToLower();
            }
            else
            {
                XmlElement newProp;
                newProp = propDoc.CreateElement(propName);
                newProp.InnerText = propValue.ToString().ToLower();
                root.AppendChild(newProp);
            }
            propDoc.Save(filename);
            return found;
        }
        #endregion
        #region Get/Set secure properties values
        /// <summary>
        /// Возвращает значение свойства, имеющего тип int
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool getSecureValue(string propName, out int propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            bool found = false;
            propValue = 0;

            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    found = true;
                    try
                    {
                        // The property name serves as the Blowfish password, so the value decrypts
                        // only under the same element name. Any decryption or parsing failure
                        // reports not found.
                        blowfish.SetPassword(propName);
                        encStr = f.InnerText;
                        blowfish.DecryptStr(ref encStr, ref decStr);
                        propValue = Convert.ToInt32(decStr, 10);
                    }
                    catch
                    {
                        found = false;
                    }
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Устанавливает свойство типа int, если свойство не было найдно, оно создаётся
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool setSecureValue(string propName, int propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            XmlNode curNode;
            bool found = false;

            curNode = null;
            decStr = propValue.ToString();
            // Encrypted with the property name as the password, matching getSecureValue.
            blowfish.SetPassword(propName);
            blowfish.EncryptStr(ref decStr, ref encStr);
            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    curNode = f;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                curNode.InnerText = encStr;
            }
            else
            {
                XmlElement newProp;
                newProp = propDoc.CreateElement(propName);
                newProp.InnerText = encStr;
                root.AppendChild(newProp);
            }
            propDoc.Save(filename);
            return found;
        }
        /// <summary>
        /// Устанавливает свойство типа string, если свойство не было найдно, оно создаётся
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool setSecureValue(string propName, string propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            XmlNode curNode;
            bool found = false;

            curNode = null;
            decStr = propValue;
            // An empty string is stored as empty text without encryption. getSecureValue returns
            // "" for it without decrypting.
            if (decStr != "")
            {
                blowfish.SetPassword(propName);
                blowfish.EncryptStr(ref decStr, ref encStr);
            }
            else
                encStr = "";
            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    curNode = f;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                curNode.InnerText = encStr;
            }
            else
            {
                XmlElement newProp;
                newProp = propDoc.CreateElement(propName);
                newProp.InnerText = encStr;
                root.AppendChild(newProp);
            }
            propDoc.Save(filename);
            return found;
        }
        /// <summary>
        /// Возвращает значение свойства, имеющего тип string
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        /// <param name="propValue">Значение свойства</param>
        /// <returns>Возвращает false, если свойство не было найдено</returns>
        public bool getSecureValue(string propName, out string propValue)
        {
            XmlNodeList nodes = root.ChildNodes;
            bool found = false;
            propValue = "";

            foreach (XmlNode f in nodes)
            {
                if (f.Name == propName)
                {
                    // Empty text comes back as "" directly, mirroring setSecureValue. Decryption
                    // failures are not caught here.
                    if (f.InnerText != "")
                    {
                        blowfish.SetPassword(propName);
                        encStr = f.InnerText;
                        blowfish.DecryptStr(ref encStr, ref decStr);
                        propValue = decStr;
                    }
                    else
                        propValue = "";
                    found = true;
                    break;
                }
            }
            return found;
        }
        #endregion
    }
}
