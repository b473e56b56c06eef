using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SpriteReader
{
    /// <summary>
    /// A property list (Apple plist XML, as a sprite sheet's frame list is written): a dict becomes
    /// a nested PList, true/false a bool, any other value its text.
    /// </summary>
    class PList : Dictionary<string, object>
    {
        public void Load(string fileName)
        {
            using (Stream stream = TitleContainer.OpenStream("Content\\" + fileName))
            {
                Read(XDocument.Load(stream).Root.Element("dict"));
            }
        }

        PList Read(XElement dict)
        {
            // Keys and values alternate inside a dict.
            List<XElement> nodes = dict.Elements().ToList();
            for (int i = 0; i + 1 < nodes.Count; i += 2)
            {
                XElement value = nodes[i + 1];
                switch (value.Name.LocalName)
                {
                    case "dict": this[nodes[i].Value] = new PList().Read(value); break;
                    case "true": this[nodes[i].Value] = true; break;
                    case "false": this[nodes[i].Value] = false; break;
                    default: this[nodes[i].Value] = value.Value; break;
                }
            }
            return this;
        }
    }
}
