/*
 * Extension methods convert between LINQ to XML and DOM documents and read element text without
 * throwing on a missing element. Each Safe method returns a fixed fallback string when the element
 * is null, and SafeElement returns null so calls can be chained.
 */
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace AldaLia.XarViewer
{
    public static class DocumentExtension
    {
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            // PreserveWhitespace keeps whitespace text nodes from the source when the document is
            // loaded.
            var xmlDocument = new XmlDocument { PreserveWhitespace = true };
            using (var xmlReader = xDocument.CreateReader())
            {
                xmlDocument.Load(xmlReader);
            }
            return xmlDocument;
        }

        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using (var nodeReader = new XmlNodeReader(xmlDocument))
            {
                // MoveToContent moves past any leading declaration or whitespace to the first
                // content node before loading.
                nodeReader.MoveToContent();
                return XDocument.Load(nodeReader);
            }
        }

        public static string ShallowValue(this XElement xe)
        {
            // Only direct text children are joined, so text inside child elements is skipped; for
            // example, <a>x<b>y</b>z</a> gives "xz".
            return xe.Nodes().OfType<XText>().
                Aggregate(new StringBuilder(), (s, c) => s.Append(c.Value), s => s.ToString());
        }

        public static string SafeNumValue(this XElement xe)
        {
            if (xe == null)
                return "0";
            else
                return xe.Value;
        }
        public static string SafeDateValue(this XElement xe)
        {
            if (xe == null)
                return "0001-01-01";
            else
                return xe.Value;
        }

        public static string SafeValue(this XElement xe)
        {
            if (xe == null)
                return "";
            else
                return xe.Value;
        }

        /// <summary>
        /// A null parent yields null instead of throwing, so lookups can be chained through absent
        /// elements.
        /// </summary>
        public static XElement SafeElement(this XElement xe, XName xelementname)
        {
            if (xe == null)
                return null;
            else
                return xe.Element(xelementname);
        }
    }
}
