/*
 * Reads a file header element: the format name and version as text, plus creation, reporting start
 * and reporting end timestamps converted to local time. All five children are read through .Value,
 * so a missing one throws a NullReferenceException.
 */
using System;
using System.Xml.Linq;
using System.Xml;


namespace AldaLia.XarViewer
{
    public class XarHeader
    {

        public string fileFormat { get; set; }
        public string fileFormatVersion { get; set; }
        public DateTime dateTimeCreated { get; set; }
        public DateTime reportingStartDateTime { get; set; }
        public DateTime reportingEndDateTime { get; set; }

        /// <summary>
        /// schemaNamespace must be in "{namespace}" form, or empty for elements with no namespace.
        /// </summary>
        public XarHeader(XElement startel, string schemaNamespace)
        {
            fileFormat = startel.Element(schemaNamespace + "fileFormat").Value;
            fileFormatVersion = startel.Element(schemaNamespace + "fileFormatVersion").Value;
            dateTimeCreated = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "dateTimeCreated").Value, XmlDateTimeSerializationMode.Local);
            reportingStartDateTime = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "reportingStartDateTime").Value, XmlDateTimeSerializationMode.Local);
            reportingEndDateTime = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "reportingEndDateTime").Value, XmlDateTimeSerializationMode.Local);
        }
    }
}
