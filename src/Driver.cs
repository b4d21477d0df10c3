/*
 * Driver is built from one driver element of a XAR XML document and copies its child element texts
 * into string properties. The numeric fiscal status code is turned into an enum name, and the
 * address fields are read only when an addressNL child exists.
 */
using System;
using System.Xml.Linq;

namespace AldaLia.XarViewer
{
    public class Driver
    {
        public string driverID { get; set; }
        public string fiscalStatusCode { get; set; }
        public string bsn { get; set; }
        public string initials { get; set; }
        public string prefix { get; set; }
        public string familyName { get; set; }

        public string streetname { get; set; }
        public string number { get; set; }
        public string numberExtension { get; set; }

        public string locationDescription { get; set; }
        public string postalCode { get; set; }
        public string city { get; set; }

        /// <summary>
        /// The constructor does not set this, so it starts as false.
        /// </summary>
        public bool select { get; set; }

        /// <summary>
        /// The members sit at 0 and 1, so the code read from the XML is shifted down by one before
        /// lookup.
        /// </summary>
        enum enmfiscalStatusCode
        {
            Werknemer,
            Geen_Werknemer
        }

        /// <summary>
        /// Driver class constructor
        /// </summary>
        /// <param name="startel">Xelement data directly from the xar xml</param>
        /// <param name="schemaNamespace">Xml Namespace of the source document</param>
        public Driver(XElement startel, string schemaNamespace)
        {
            // driverID, bsn, familyName and fiscalStatusCode read Value directly, so a missing
            // element throws NullReferenceException. initials and prefix fall back to an empty
            // string.
            driverID = startel.Element(schemaNamespace + "driverID").Value;
            // Code 1 becomes index 0, "Werknemer", and code 2 becomes "Geen_Werknemer". Any other
            // number gives null from Enum.GetName, and text that is not a number makes int.Parse
            // throw.
            fiscalStatusCode = Enum.GetName(typeof(enmfiscalStatusCode), int.Parse(startel.Element(schemaNamespace + "fiscalStatusCode").Value) - 1);
            bsn = startel.Element(schemaNamespace + "bsn").Value;
            initials = startel.Element(schemaNamespace + "initials").SafeValue();
            prefix = startel.Element(schemaNamespace + "prefix").SafeValue();
            familyName = startel.Element(schemaNamespace + "familyName").Value;
            // Without addressNL, all six address properties stay null rather than empty. Within
            // addressNL, each missing child gives "".
            if (startel.Element(schemaNamespace + "addressNL") != null)
            {
                streetname = startel.Element(schemaNamespace + "addressNL").Element(schemaNamespace + "streetname").SafeValue();
                number = startel.Element(schemaNamespace + "addressNL").Element(schemaNamespace + "number").SafeValue();
                numberExtension = startel.Element(schemaNamespace + "addressNL").Element(schemaNamespace + "numberExtension").SafeValue();
                locationDescription = startel.Element(schemaNamespace + "addressNL").Element(schemaNamespace + "locationDescription").SafeValue();
                postalCode = startel.Element(schemaNamespace + "addressNL").Element(schemaNamespace + "postalCode").SafeValue();
                city = startel.Element(schemaNamespace + "addressNL").Element(schemaNamespace + "city").SafeValue();
            }
        }
    }
}
