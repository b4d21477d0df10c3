/*
 * Builds one trip record from an XML trip element, naming each child by prepending the
 * schemaNamespace string to its local name. The constructor reads odometers, times and addresses
 * from optional start and end sections, parses distances in a fixed en-US format, and derives the
 * trip type from a numeric code plus mixed and commute indicators. tripID, tripDistance and
 * tripType are read through Value directly and so must be present. Other elements go through the
 * Safe helpers or are checked for null first.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Text;
using System.Xml.Linq;

namespace AldaLia.XarViewer
{
    class Trip
    {
        #region Enums
        /// <summary>
        /// Member order matters: numeric trip type codes pick members by position, code n giving
        /// index n minus 1, so 1 is prive and 2 is zakelijk.
        /// </summary>
        public enum enmTripType
        {
            prive,
            zakelijk,
            correctie,
            gemengd,
            woonwerk,
        };
        #endregion

        #region Properties

        public string tripID { get; set; }

        public string vehicleID { get; set; }

        public int startodo { get; set; }

        public int endodo { get; set; }

        public string driverID { get; set; }

        public string tripRegType { get; set; }

        public enmTripType tripType { get; set; }

        public string tripMixedIndicator { get; set; }

        public string tripCommuteIndicator { get; set; }

        public double tripDistance { get; set; }

        public double privateDistance { get; set; }

        public double businessDistance { get; set; }

        public double commuteDistance { get; set; }

        public bool deviantIndicator { get; set; }

        public double deviantDistance { get; set; }

        public string deviantDescription { get; set; }

        public DateTime startDt { get; set; }

        public DateTime endDt { get; set; }

        public string startAddress  { get; set; }

        public string endAddress { get; set; }

        /// <summary>
        /// Set only by the constructor, from whether a tripHistory element exists; its contents are
        /// not read.
        /// </summary>
        public bool hashistory { get; private set; }

        public bool ishistory { get; set; }

        public string changebyusername { get; set; }

        public DateTime changedatetime { get; set; }

        public string changedescription { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Accepts leading whitespace, a leading sign and a decimal point, but no thousands
        /// separator, trailing whitespace or exponent, so "1,000.5" fails to parse.
        /// </summary>
        private const NumberStyles parseFlags = NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

        /// <summary>
        /// en-US makes '.' the decimal separator whatever the machine culture, so "12.5" reads as
        /// 12.5.
        /// </summary>
        private IFormatProvider provider = CultureInfo.CreateSpecificCulture("en-US");

        #endregion

        #region Constructie
        public Trip(XElement startel, string schemaNamespace)
        {
            tripID = startel.Element(schemaNamespace + "tripID").Value;
            driverID = startel.Element(schemaNamespace + "driverID").SafeValue();
            vehicleID = startel.Element(schemaNamespace + "vehicleID").SafeValue();
            var adr = new StringBuilder();
            if (startel.Element(schemaNamespace + "start") != null)
            {
                // Unlike the end odometer, this uses NumberStyles.Number, which also allows
                // thousands separators and trailing whitespace. Neither odometer parse passes the
                // en-US provider, so the current culture's separators apply.
                startodo = int.Parse(startel.Element(schemaNamespace + "start").Element(schemaNamespace + "odo").SafeNumValue(), NumberStyles.Number);
                // Local mode converts the parsed time to the machine's local time zone.
                startDt = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "start").Element(schemaNamespace + "pointDateTime").SafeDateValue(), XmlDateTimeSerializationMode.Local);
                if (startel.Element(schemaNamespace + "start").Element(schemaNamespace + "address") != null)
                {
                    adr.Append(startel.Element(schemaNamespace + "start").Element(schemaNamespace + "address").Element(schemaNamespace + "streetname").SafeValue() + ", ");
                    adr.Append(startel.Element(schemaNamespace + "start").Element(schemaNamespace + "address").Element(schemaNamespace + "postalCode").SafeValue() + " ");
                    adr.Append(startel.Element(schemaNamespace + "start").Element(schemaNamespace + "address").Element(schemaNamespace + "city").SafeValue());
                    // DecodeName turns escaped sequences of the form _xHHHH_ back into their
                    // characters.
                    startAddress = XmlConvert.DecodeName(adr.ToString());
                }
                if (startel.Element(schemaNamespace + "start").Element(schemaNamespace + "addrTxt") != null)
                {
                    // addrTxt is appended to the same builder without a separator, so when both
                    // address and addrTxt exist the result is the structured address followed
                    // directly by the free text.
                    adr.Append(startel.Element(schemaNamespace + "start").Element(schemaNamespace + "addrTxt").Value);
                    startAddress = XmlConvert.DecodeName(adr.ToString());
                }
                // The end section reuses this builder, so clearing keeps start text out of the end
                // address.
                adr.Clear();
            }
            if (startel.Element(schemaNamespace + "end") != null)
            {
                endDt = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "end").Element(schemaNamespace + "pointDateTime").SafeDateValue(), XmlDateTimeSerializationMode.Local);
                endodo = int.Parse(startel.Element(schemaNamespace + "end").Element(schemaNamespace + "odo").SafeNumValue(), parseFlags);
                if (startel.Element(schemaNamespace + "end").Element(schemaNamespace + "address") != null)
                {
                    adr.Append(startel.Element(schemaNamespace + "end").Element(schemaNamespace + "address").Element(schemaNamespace + "streetname").SafeValue() + ", ");
                    adr.Append(startel.Element(schemaNamespace + "end").Element(schemaNamespace + "address").Element(schemaNamespace + "postalCode").SafeValue() + " ");
                    adr.Append(startel.Element(schemaNamespace + "end").Element(schemaNamespace + "address").Element(schemaNamespace + "city").SafeValue());
                    endAddress = XmlConvert.DecodeName(adr.ToString());
                }

                if (startel.Element(schemaNamespace + "end").Element(schemaNamespace + "addrTxt") != null)
                {
                    adr.Append(startel.Element(schemaNamespace + "end").Element(schemaNamespace + "addrTxt").Value);
                    endAddress = XmlConvert.DecodeName(adr.ToString());
                }
            }
            // Read through Value directly, so a missing tripDistance throws instead of defaulting.
            tripDistance = double.Parse(startel.Element(schemaNamespace + "tripDistance").Value, parseFlags, provider);
            privateDistance = double.Parse(startel.Element(schemaNamespace + "privateDistance").SafeNumValue(), parseFlags, provider);
            businessDistance = double.Parse(startel.Element(schemaNamespace + "businessDistance").SafeNumValue(), parseFlags, provider);
            commuteDistance = double.Parse(startel.Element(schemaNamespace + "commuteDistance").SafeNumValue(), parseFlags, provider);
            // Only the exact text "1" counts as true; a missing element falls back to "0" and any
            // other text is false.
            deviantIndicator = (startel.Element(schemaNamespace + "deviantIndicator").SafeValue() ?? "0") == "1";
            deviantDescription = startel.Element(schemaNamespace + "deviantDescription").SafeValue();
            if (startel.Element(schemaNamespace + "deviantDistance") != null)
                deviantDistance = double.Parse(startel.Element(schemaNamespace + "deviantDistance").Value, parseFlags, provider);
            // Code 3 maps to index 2, correctie, and ignores the mixed and commute indicators,
            // which for other codes override the code.
            if (startel.Element(schemaNamespace + "tripType").Value == "3")
            {
                //Special conditions for correction trip				
                tripType = (enmTripType)Enum.GetValues(typeof(enmTripType)).GetValue(int.Parse(startel.Element(schemaNamespace + "tripType").Value) - 1);
            }
            else
            {
                // Mixed is checked before commute, so with both indicators "1" the trip is
                // gemengd. Otherwise a code below 1 or above 5 makes GetValue throw an index
                // error.
                if (startel.Element(schemaNamespace + "tripMixedIndicator").SafeValue() == "1")
                    tripType = enmTripType.gemengd;
                else if (startel.Element(schemaNamespace + "tripCommuteIndicator").SafeValue() == "1")
                    tripType = enmTripType.woonwerk;
                else
                    tripType = (enmTripType)Enum.GetValues(typeof(enmTripType)).GetValue(int.Parse(startel.Element(schemaNamespace + "tripType").Value) - 1);
            }

            hashistory = startel.Element(schemaNamespace + "tripHistory") != null;
            // An empty or missing changeInfo leaves the change fields null and changedatetime at
            // DateTime.MinValue.
            if (startel.Element(schemaNamespace + "changeInfo") != null && startel.Element(schemaNamespace + "changeInfo").HasElements)
            {
                changebyusername = startel.Element(schemaNamespace + "changeInfo").Element(schemaNamespace + "changeByUserName").SafeValue();
                changedescription = startel.Element(schemaNamespace + "changeInfo").Element(schemaNamespace + "changeDescription").SafeValue();
                changedatetime = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "changeInfo").Element(schemaNamespace + "changeDateTime").SafeDateValue(), XmlDateTimeSerializationMode.Local);
            }
        }
        #endregion
    }
}
