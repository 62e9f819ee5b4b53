using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO.IsolatedStorage;
using System.IO;

namespace FolderHider
{
    /// <summary>
    /// Wraps the XML settings document kept as "data.xml" in the given isolated store: renamable
    /// command names, the password under "key", and the hidden folder names under "folders".
    /// </summary>
    class InteropINVars
    {
        XmlDocument _doc;
        IsolatedStorageFile _file;

        /// <summary>
        /// Folders interop
        /// </summary>
        public List<String> Folders
        {
            get
            {
                // A fresh list is built on every get, so callers may change it without touching
                // the document.
                List<string> folders = new List<string>();

                foreach (XmlNode item in _doc.GetElementsByTagName("Folder"))
                {
                    folders.Add(item.InnerText);
                }

                return folders;
            }
        }

        /// <summary>
        /// Key interop
        /// </summary>
        public String KEY
        {
            get
            {
                // Assumes exactly one "key" element; a file without one throws here.
                return _doc.GetElementsByTagName("key")[0].InnerText;
            }
        }

        public InteropINVars (IsolatedStorageFile StoreFile)
        {
            _file = StoreFile;
            // Runs in the constructor, so the file exists and is loaded before any getter is used.
            INI();
        }

        private void INI()
        {
            // A pattern with no wildcards matches only that exact name, so an empty array means
            // the file has never been written.
            String[] Files = _file.GetFileNames("data.xml");

            if (Files.Length == 0)
                CreateNew();

            _doc = new XmlDocument();
            IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("data.xml", FileMode.Open, FileAccess.Read, _file);
            StreamReader reader = new StreamReader(fileStream);
            try
            {
                // Only the first line is read. This works because Save and CreateNew write OuterXml,
                // which has no line breaks unless an inner text holds one.
                String xmlData = reader.ReadLine();
                _doc.LoadXml(xmlData);
            }
            finally
            {
                reader.Close();
                fileStream.Close();
            }

        }

        /// <summary>
        /// Writes the defaults to the store: five command names, the password "pass" and an empty
        /// folder list. INI then reads the file back, replacing this _doc.
        /// </summary>
        private void CreateNew()
        {
            _doc = new XmlDocument();

            XmlNode root = _doc.CreateNode(XmlNodeType.Element, "root", null);
            XmlNode cmd = _doc.CreateNode(XmlNodeType.Element, "cmd", null);

            // new cmds
                #region cmds

                XmlNode node = _doc.CreateNode(XmlNodeType.Element, "help", null);
                node.InnerText = "Help";
                cmd.AppendChild(node);

                node = _doc.CreateNode(XmlNodeType.Element, "showlist", null);
                node.InnerText = "ShowList";
                cmd.AppendChild(node);

                node = _doc.CreateNode(XmlNodeType.Element, "changepass", null);
                node.InnerText = "ChangeKP";
                cmd.AppendChild(node);

                node = _doc.CreateNode(XmlNodeType.Element, "hide", null);
                node.InnerText = "FH";
                cmd.AppendChild(node);

                node = _doc.CreateNode(XmlNodeType.Element, "changecmd", null);
                node.InnerText = "ChgCMD";
                cmd.AppendChild(node);

                #endregion

            // KEY FILE
                #region
            XmlNode key = _doc.CreateNode(XmlNodeType.Element, "key", null);
            key.InnerText = "pass";
                #endregion

            // new folders
                #region folders

            XmlNode folders = _doc.CreateNode(XmlNodeType.Element, "folders", null);

                #endregion

            // building new doc
            root.AppendChild(cmd);
            // Order under root is cmd, key, folders; lookups go by tag name, so the order is not
            // relied on when reading.
            root.AppendChild(key);
            root.AppendChild(folders);

            _doc.AppendChild(root);

            IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("data.xml", FileMode.Create, _file);
            StreamWriter writer = new StreamWriter(fileStream);
            writer.Write(_doc.OuterXml);
            writer.Flush();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Method for getting a command index in the default command structure: Help=0;ShowList=1;ChangeKP=2;FH=3;ChgCMD=4
        /// </summary>
        /// <param name="cmd">the command to understand if it's in the default command structure. </param>
        /// <returns>return the command index if found, or -1 if not found</returns>
        public int GetCommandIndex(String cmd)
        {
            // Matching is exact and case-sensitive against the current names. If two commands are
            // given the same text, the first in document order wins.
            foreach (XmlNode item in _doc.GetElementsByTagName("cmd")[0].ChildNodes)
            {
                if (cmd == item.InnerText)
                {

                    // The index comes from the element name, not the position, so renamed commands
                    // keep their index.
                    switch (item.Name)
                    {
                        case "help":
                            {
                                return 0;
                            }
                        case "showlist":
                            {
                                return 1;
                            }
                        case "changepass":
                            {
                                return 2;
                            }
                        case "hide":
                            {
                                return 3;
                            }
                        case "changecmd":
                            {
                                return 4;
                            }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Method for setting a command and its index
        /// </summary>
        /// <param name="cmd">New command</param>
        /// <param name="index">index from the command to be changed: Default structure: Help=0;ShowList=1;ChangeKP=2;FH=3;ChgCMD=4</param>
        public void SetCommand(String cmd, int index)
        {
            // An index outside 0..4 changes nothing, but the document is still saved.
            switch (index)
            {
                case 0:
                    {
                        _doc.GetElementsByTagName("help")[0].InnerText = cmd;
                        break;
                    }
                case 1:
                    {
                        _doc.GetElementsByTagName("showlist")[0].InnerText = cmd;
                        break;
                    }
                case 2:
                    {
                        _doc.GetElementsByTagName("changepass")[0].InnerText = cmd;
                        break;
                    }
                case 3:
                    {
                        _doc.GetElementsByTagName("hide")[0].InnerText = cmd;
                        break;
                    }
                case 4:
                    {
                        _doc.GetElementsByTagName("changecmd")[0].InnerText = cmd;
                        break;
                    }
            }

            Save();
        }

        /// <summary>
        /// Method for getting the current command by index.
        /// </summary>
        /// <param name="i">command index find</param>
        /// <returns>the command, or null if index not found or is invalid</returns>
        public String GetCommand(int i)
        {
            // Guards the range so only 0..4 reach the switch.
            if (i < 0 || i > 4)
                return null;

            switch (i)
            {
                case 0:
                    {
                        return _doc.GetElementsByTagName("help")[0].InnerText;
                    }
                case 1:
                    {
                        return _doc.GetElementsByTagName("showlist")[0].InnerText;
                    }
                case 2:
                    {
                        return _doc.GetElementsByTagName("changepass")[0].InnerText;
                    }
                case 3:
                    {
                        return _doc.GetElementsByTagName("hide")[0].InnerText;
                    }
                case 4:
                    {
                        return _doc.GetElementsByTagName("changecmd")[0].InnerText;
                    }
            }

            return null;
        }

        /// <summary>
        /// change the current password to a new one
        /// </summary>
        /// <param name="pass">new password desired</param>
        public void ChangePass(String pass)
        {
            // A null or empty password is ignored, so the key can never become empty through this
            // method.
            if (String.IsNullOrEmpty(pass))
                return;
            _doc.GetElementsByTagName("key")[0].InnerText = pass;

            Save();
        }

        /// <summary>
        /// adding a new folder to the hide folder list
        /// </summary>
        /// <param name="folderName">folder to be hide</param>
        public void AddFolder(String folderName)
        {
            // Names are stored lower-cased, so "Docs" and "docs" count as one entry.
            if (Folders.Contains(folderName.ToLower()))
                return;

            XmlNode node = _doc.CreateNode(XmlNodeType.Element, "Folder", null);
            node.InnerText = folderName.ToLower();
            _doc.GetElementsByTagName("folders")[0].AppendChild(node);


            Save();
        }

        /// <summary>
        /// remove a folder from the hide folder list
        /// </summary>
        /// <param name="folderName">folder to be remove</param>
        public void RemoveFolder(String folderName)
        {
            try
            {
                // Lower-cased to match how AddFolder stores names.
                String name = folderName.ToLower();

                XmlNode node = null;

                foreach (XmlNode item in _doc.GetElementsByTagName("Folder"))
                {
                    if (item.InnerText == name)
                    {
                        node = item;
                        break;
                    }
                }

                // If no entry matched, node is null and RemoveChild throws. The empty catch turns
                // that into a no-op.
                _doc.GetElementsByTagName("folders")[0].RemoveChild(node);
            }
            catch { }

            Save();
        }

        /// <summary>
        /// save all the changed made in the xml file
        /// </summary>
        public void Save()
        {
            // FileMode.Create truncates, so the whole document replaces the old file each time.
            IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("data.xml", FileMode.Create, _file);
            StreamWriter writer = new StreamWriter(fileStream);
            writer.Write(_doc.OuterXml);
            writer.Flush();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Saves again when the object is collected. Any exception is swallowed, because an
        /// exception escaping a finalizer would end the process.
        /// </summary>
        ~InteropINVars()
        {
            try
            {
                Save();
            }
            catch { }
        }
    }
}
