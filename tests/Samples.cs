using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AldaLia.XarViewer.Tests
{
    /// <summary>
    /// The sample files, variants of the valid one, and the documents opened and filtered as
    /// frmMain does it.
    /// </summary>
    internal static class Samples
    {
        internal static readonly string Valid = Path.Combine("samples", "Ritregistratie.xar");
        internal static readonly string Invalid = Path.Combine("samples", "Ongeldig.xar");
        internal static readonly XNamespace Rrs = "http://www.auditfiles.nl/XmlAuditfile/Rrs/1.2";

        /// <summary>
        /// Writes the valid sample, white space kept, after the change, and returns its path.
        /// </summary>
        internal static string Variant(string name, Action<XDocument> change)
        {
            XDocument doc = XDocument.Load(Valid, LoadOptions.PreserveWhitespace);
            change(doc);
            string path = Path.Combine(Path.GetTempPath(), "XarViewer." + name + ".xar");
            doc.Save(path, SaveOptions.DisableFormatting);
            return path;
        }

        internal static XElement Trip(XDocument doc, string tripID)
        {
            return doc.Descendants(Rrs + "trip").First(t => t.Element(Rrs + "tripID").Value == tripID);
        }

        /// <summary>
        /// Opens the file with the filters of a new window: the reporting period, every trip type
        /// and no postcode.
        /// </summary>
        internal static XarDoc Open(string path)
        {
            var doc = new XarDoc(path);
            doc.SetFilter(XarDoc.FilterSetting.van, doc.xarHeader.reportingStartDateTime);
            doc.SetFilter(XarDoc.FilterSetting.tot, doc.xarHeader.reportingEndDateTime);
            foreach (var type in new[] { XarDoc.FilterSetting.prive, XarDoc.FilterSetting.zakelijk,
                XarDoc.FilterSetting.gemengd, XarDoc.FilterSetting.woonwerk, XarDoc.FilterSetting.correctie })
                doc.SetFilter(type, true);
            doc.SetFilter(XarDoc.FilterSetting.postcode, "");
            doc.SetFilter(XarDoc.FilterSetting.postcodeselection, 0);
            return doc;
        }

        internal static TripsDataSet Trips(XarDoc doc)
        {
            var dsTrips = new TripsDataSet();
            doc.GetTrips(ref dsTrips);
            return dsTrips;
        }

        internal static string[] TripIDs(XarDoc doc)
        {
            return doc.FilterTrips().Select(t => t.Element(Rrs + "tripID").Value).ToArray();
        }
    }
}
