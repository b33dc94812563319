/*
 * Extension helpers for LINQ to XML cover conversions between XElement and byte arrays, DataSet
 * and XmlDocument, and in-place renaming and removal of elements and attributes. They also provide
 * lookups that compare local names and ignore namespaces, and Value readers that turn null nodes
 * and empty text into strings instead of throwing. The mutating helpers change the given element
 * and return it for chaining. Several readers swallow parse failures and return null. The settings
 * and membership code uses Value, Clone and InnerXml to read entries and user records.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Data;

namespace System.Xml.Linq
{
    public static class XElementExtensions
    {
        public static string ToBase64String(this byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Tries a StreamReader first, which honours a byte order mark, then falls back to UTF-8
        /// decoding with surrounding whitespace trimmed; returns null for null bytes or when both
        /// parses fail.
        /// </summary>
        public static XElement ToXElement(this byte[] bytes)
        {
            if (bytes != null)
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        using (TextReader reader = new StreamReader(stream))
                        {
                            XElement xml = XElement.Load(reader);
                            if (xml != null)
                            {
                                return xml;
                            }
                        }
                    }
                }
                catch
                {
                    try
                    {
                        string text = Encoding.UTF8.GetString(bytes);
                        XElement xml = XElement.Parse(text.Trim());
                        if (xml != null)
                        {
                            return xml;
                        }
                    }
                    catch { }
                }
            }

            return null;
        }

        /// <summary>
        /// Concatenates every node's markup; no nodes, or only nodes that render as empty, give
        /// null rather than an empty array.
        /// </summary>
        public static byte[] ToByteArray(this IEnumerable<XNode> e)
        {
            string text = string.Empty;
            foreach (XNode xe in e)
            {
                text += xe.ToString();
            }
            if (!string.IsNullOrEmpty(text))
            {
                return Encoding.UTF8.GetBytes(text);
            }
            return null;
        }

        /// <summary>
        /// XElement.ToString writes no declaration, so a UTF-8 one is prepended; the bytes carry no
        /// byte order mark.
        /// </summary>
        public static byte[] ToByteArray(this XElement e)
        {
            if (e != null)
            {
                string text = e.ToString().Trim();
                if (!text.StartsWith("<?xml"))
                {
                    text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + text;
                }
                return Encoding.UTF8.GetBytes(text);
            }
            return null;
        }

        /// <summary>
        /// XDocument.ToString also omits the declaration, and unlike the XElement overload nothing
        /// is added here.
        /// </summary>
        public static byte[] ToByteArray(this XDocument e)
        {
            return Encoding.UTF8.GetBytes(e.ToString());
        }

        /// <summary>
        /// Copies the markup into a stream and rewinds it so ReadXml starts at the first byte. Auto
        /// mode uses an inline schema when present and otherwise infers tables from the structure.
        /// A null element gives null.
        /// </summary>
        public static DataSet ToDataSet(this XElement e)
        {
            if (e != null)
            {
                string text = e.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    DataSet d = new DataSet();
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    using (MemoryStream mem = new MemoryStream())
                    {
                        mem.Write(bytes, 0, bytes.Length);
                        mem.Seek(0, SeekOrigin.Begin);
                        d.ReadXml(mem, XmlReadMode.Auto);
                    }
                    return d;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Includes the element itself; matches are copied to an array before renaming, and each
        /// keeps its namespace.
        /// </summary>
        public static XElement RenameElements(this XElement e, string oldName, string newName)
        {
            IEnumerable<XElement> elements = e.DescendantsAndSelf().Where(xe => xe.Name.LocalName == oldName);
            foreach (XElement element in elements.ToArray())
            {
                element.Name = XName.Get(newName, element.Name.NamespaceName);
            }
            return e;
        }
        /// <summary>
        /// Each attribute whose full name is oldName, with no namespace, is re-added as newName at
        /// the end of the attribute list and then removed; an element that already has newName
        /// makes Add throw.
        /// </summary>
        public static XElement RenameAttributes(this XElement e, string oldName, string newName)
        {
            IEnumerable<XElement> elements = e.DescendantsAndSelf().Where(xe => xe.Attribute(oldName) != null);
            foreach (XElement element in elements.ToArray())
            {
                element.Add(new XAttribute(newName, element.Attribute(oldName).Value));
                element.Attribute(oldName).Remove();
            }
            return e;
        }
        /// <summary>
        /// Only exact, case-sensitive matches of oldValue are replaced.
        /// </summary>
        public static XElement RenameAttributesValues(this XElement e, string attributeName, string oldValue, string newValue)
        {
            IEnumerable<XAttribute> attributes = e.DescendantsAndSelf().Where(xe => xe.Attribute(attributeName) != null && xe.Attribute(attributeName).Value == oldValue).Select(xe => xe.Attribute(attributeName));
            foreach (XAttribute attr in attributes.ToArray())
            {
                attr.Value = newValue;
            }
            return e;
        }
        
        /// <summary>
        /// Removes default-namespace declarations for ns from the markup and reparses, so elements
        /// that were in that namespace end up in no namespace; prefixed declarations are not
        /// touched. ns goes into the pattern unescaped, so regex characters in it keep their
        /// meaning. With no match, or on any failure, the same element is returned unchanged.
        /// </summary>
        public static XElement RemoveNamespace(this XElement element, string ns)
        {
            try
            {
                string xml = element.ToString();

                string newNsXmlStringPattern = @"\b(xmlns=""{0}"")";

                string newNsXmlString = string.Format(newNsXmlStringPattern, ns);

                // The test is case-sensitive while the replacement ignores case.
                if (Regex.IsMatch(xml, newNsXmlString))
                {
                    xml = Regex.Replace(xml, newNsXmlString, string.Empty,  RegexOptions.IgnoreCase);
                    return XElement.Parse(xml);
                }
            }
            catch { }

            return element;
        }

        /// <summary>
        /// Only descendants, not e itself, are tested. An element counts as empty when it has no
        /// child elements and only whitespace text, so its attributes do not keep it.
        /// </summary>
        public static void RemoveEmptyElements(this XElement e, string localName)
        {           
            IEnumerable<XElement> elements = e.Descendants().Where(xe => xe.Name.LocalName == localName && !xe.HasElements && xe.Value().Trim() == string.Empty);
            if (elements.Count() > 0)
            {
                elements.Remove();
            }      
      }
        
        public static XElement RemoveAttribute(this XElement e, string attributeLocalName)
        {
            if (e != null)
            {
                IEnumerable<XAttribute> attributes = e.Attributes().Where(x => x.Name.LocalName == attributeLocalName);
                if (attributes.Count() > 0)
                {
                    attributes.Remove();
                }
            }
            return e;
        }
        /// <summary>
        /// Works on direct children only. With replaceWithSpaces, each match becomes a non-breaking
        /// space text node; matches are copied to an array first because ReplaceWith changes the
        /// child list being enumerated.
        /// </summary>
        public static XElement RemoveElements(this XElement e, bool replaceWithSpaces, params string[] localNames)
        {
            if (e != null && localNames != null && localNames.Length > 0)
            {
                foreach (string name in localNames)
                { 
                    if (replaceWithSpaces)
                    {
                        foreach (XElement element in e.Elements().Where(x => x.Name.LocalName == name).ToArray())
                        {
                            element.ReplaceWith(new XText(((char)160).ToString()));
                        }
                    }
                    else
                    {
                        e.Elements().Where(x => x.Name.LocalName == name).Remove();
                    }
                }
            }
            return e;
        }

        public static XmlElement ToXmlElement(this XElement e)
        {            
            return e.ToXmlDocument().DocumentElement;
        }

        /// <summary>
        /// Round-trips through the markup string, so the XmlDocument does not share nodes with the
        /// XElement.
        /// </summary>
        public static XmlDocument ToXmlDocument(this XElement e)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(e.ToString());
            return xdoc;
        }
        
        /// <summary>
        /// Names are tried in the order given and compared by local name, so with names ("Id",
        /// "ID") an element carrying ID before Id still returns Id. A call with one string binds to
        /// XElement's own Attribute method instead, which matches the full name.
        /// </summary>
        public static XAttribute Attribute(this XElement e, params string[] names)
        {
            if (e != null)
            {
                foreach (string name in names)
                {
                    foreach (XAttribute xa in e.Attributes())
                    {
                        if (xa.Name.LocalName == name)
                        {
                            return xa;
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Not an extension method; it sets an existing attribute through value.ToString() or adds
        /// a new one.
        /// </summary>
        public static void AddAttribute(XElement element, string name, object value)
        {
            if (element.Attribute(name) == null)
            {
                element.Add(new XAttribute(name, value));
            }
            else
            {
                element.Attribute(name).Value = value.ToString();
            }
        }

        public static XElement GetBy(this IEnumerable<XElement> elements, string localName)
        {
            return elements.Where(e => e.Name.LocalName == localName).FirstOrDefault();
        }
        
        public static IEnumerable<XElement> GetAll(this IEnumerable<XElement> elements, string localName)
        {
            return elements.Where(e => e.Name.LocalName == localName);
        }
        
        /// <summary>
        /// Checks only the element and its direct parent, name by name: for c inside b inside a,
        /// names ("a") return null.
        /// </summary>
        public static XElement GetFirstParent(this XElement element, params string[] localNames)
        {
            if (element != null && localNames != null && localNames.Length > 0)
            {
                foreach (string name in localNames)
                {                    
                    if (element.Name.LocalName == name)
                    {
                        return element;
                    }

                    if (element.Parent != null && element.Parent.Name.LocalName == name)
                    {
                        return element.Parent;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Recursive walk up the tree. Every name is tried at the element and its parent before the
        /// whole name list is sent on to the parent.
        /// </summary>
        public static XElement GetParent(this XElement element, params string[] localNames)
        {
            if (element != null && localNames != null && localNames.Length > 0)
            {
                foreach (string name in localNames)
                {
                    if (element.Name.LocalName == name)
                    {
                        return element;
                    }

                    if (element.Parent != null)
                    {
                        if (element.Parent.Name.LocalName == name)
                        {
                            return element.Parent;
                        }
                    }
                }

                if (element.Parent != null)
                {
                    // Recursing checks the parent itself again before its own parent, so for c
                    // inside b inside a with names ("a"), the second call returns a.
                    return element.Parent.GetParent(localNames);
                }
            }

            return null;
        }
        
        public static string Value(this XComment e)
        {
            return e.Value(string.Empty);
        }
        /// <summary>
        /// A null comment gives an empty string, not defaultValue; an empty one gives defaultValue.
        /// </summary>
        public static string Value(this XComment e, string defaultValue)
        {
            if (e != null)
            {
                if (!string.IsNullOrEmpty(e.Value))
                {
                    return e.Value;
                }
                return defaultValue;
            }
            return string.Empty;
        }
        
        public static string Value(this XText e)
        {
            return e.Value(string.Empty);
        }
        /// <summary>
        /// Same rules as the XComment overload.
        /// </summary>
        public static string Value(this XText e, string defaultValue)
        {
            if (e != null)
            {
                if (!string.IsNullOrEmpty(e.Value))
                {
                    return e.Value;
                }
                return defaultValue;
            }
            return string.Empty;
        }
                
        public static string Value(this XElement e)
        {
            if (e == null)
            {
                return string.Empty;
            }
            return e.Value(string.Empty);
        }
        /// <summary>
        /// Uses the concatenated text of all descendants. Unlike the comment and text overloads, a
        /// null element returns defaultValue when it is not null.
        /// </summary>
        public static string Value(this XElement e, string defaultValue)
        {
            if (e != null)
            {
                if (!string.IsNullOrEmpty(e.Value))
                {
                    return e.Value;
                }
                return defaultValue;
            }
            if (defaultValue != null)
            {
                return defaultValue;
            }
            return string.Empty;
        }
        
        public static string Value(this XAttribute attribute)
        {
            if (attribute != null)
            {
                return attribute.Value(string.Empty);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns defaultValue for both a null attribute and an empty value, so a null default can
        /// come back.
        /// </summary>
        public static string Value(this XAttribute attribute, string defaultValue)
        {
            if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
            {
                return attribute.Value;
            }

            return defaultValue;
        }
        
        /// <summary>
        /// Copies by reparsing the markup, falling back to a save and load through a temporary
        /// file. The copy has no parent, and null comes back for null input or when both fail.
        /// </summary>
        public static XElement Clone(this XElement x)
        {
            if (x != null)
            {
                try
                {
                    return XElement.Parse(x.ToString().Trim());
                }
                catch
                {
                    try
                    {
                        return clone(x);
                    }
                    catch { }
                }
            }
            return null;
        }

        private static XElement clone(XElement x)
        {
            // The temporary file is deleted in any case, and a failed delete is ignored.
            string path = Path.GetTempFileName();
            try
            {
                x.Save(path);
                return XElement.Load(path);
            }
            finally
            {
                try
                {
                    File.Delete(path);
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Compares local names among direct children and prefers name1; a null element or other
        /// error gives null.
        /// </summary>
        public static XElement Element(this XElement element, string name1, string name2)
        {
            XElement e;
            try
            {
                e = element.Elements().Where(xe => xe.Name.LocalName == name1).FirstOrDefault();
                if (e != null)
                {
                    return e;
                }

                return element.Elements().Where(xe => xe.Name.LocalName == name2).FirstOrDefault();
            }
            catch { }

            return null;
        }
        
        /// <summary>
        /// Joins the markup of all child nodes without the element's own tags, e.g.
        /// &lt;p&gt;a&lt;b&gt;c&lt;/b&gt;&lt;/p&gt; gives a&lt;b&gt;c&lt;/b&gt;, trimmed.
        /// </summary>
        public static string InnerXml(this XElement element)
        {
            if (element != null)
            {
                StringBuilder builder = new StringBuilder();
                foreach (XNode node in element.Nodes())
                {
                    builder.Append(node.ToString());
                }
                return builder.ToString().Trim();
            }
            return string.Empty;
        }
    }
}
