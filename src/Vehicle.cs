/*
 * Builds record objects from XML elements: vehicles, vehicle systems, and records that pair a
 * vehicleID with a vehicleSystemID over a start and end time. Each constructor takes a parent
 * element and a namespace prefix string and reads named child elements. It stores their text, maps
 * numeric codes to enum names, or converts timestamps to local time. Required children are read
 * through .Value, so a missing one throws a NullReferenceException; optional ones go through
 * SafeValue or SafeDateValue. The pairing class holds only ID strings, and no constructor turns
 * them into object references.
 */
using System;
using System.Xml.Linq;
using System.Xml;



namespace AldaLia.XarViewer
{
    public class Vehicle
    {

        private enum enmVehicleRegistratieType
        {
            geel = 0,
            grijs = 1
        }

        public string vehicleID { get; set; }
        public string vehicleRegistrationNr { get; set; }
        public string vehicleRegistrationType { get; set; }
        public string VIN { get; set; }
        public string vehicleName { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string country { get; set; }

        /// <summary>
        /// Not read from XML, so every new Vehicle starts with select false.
        /// </summary>
        public bool select { get; set; }

        /// <summary>
        /// The constructor never sets this, so it stays null until something assigns it.
        /// </summary>
        public VehicleSystem vehicleSystem { get; set; }

        /// <summary>
        /// schemaNamespace is joined to each local name and the result is converted to an XName, so
        /// it must be in "{namespace}" form, or empty for elements with no namespace.
        /// </summary>
        public Vehicle(XElement startel, string schemaNamespace)
        {
            vehicleID = startel.Element(schemaNamespace + "vehicleID").Value;
            vehicleRegistrationNr = startel.Element(schemaNamespace + "vehicleRegistrationNr").Value;
            // XML codes start at 1 while the enum starts at 0, hence the minus one: 1 gives geel
            // and 2 gives grijs. Any other integer has no enum name, so Enum.GetName returns null.
            // Non-numeric text makes int.Parse throw a FormatException.
            vehicleRegistrationType = Enum.GetName(typeof(enmVehicleRegistratieType), int.Parse(startel.Element(schemaNamespace + "vehicleRegistrationType").Value) - 1);
            VIN = startel.Element(schemaNamespace + "VIN").Value;
            vehicleName = startel.Element(schemaNamespace + "vehicleName").SafeValue();
            vehicleMake = startel.Element(schemaNamespace + "vehicleMake").Value;
            vehicleModel = startel.Element(schemaNamespace + "vehicleModel").Value;
            country = startel.Element(schemaNamespace + "country").SafeValue();
        }
    }

    public class VehicleAndVehicleSystem
    {
        public string vehicleAndVehicleSystemID { get; set; }
        public string vehicleID { get; set; }
        public string vehicleSystemID { get; set; }

        public DateTime startDateTime { get; set; }
        public DateTime endDateTime { get; set; }


        public VehicleAndVehicleSystem(XElement startel, string schemaNamespace)
        {

            vehicleAndVehicleSystemID = startel.Element(schemaNamespace + "vehicleAndVehicleSystemID").Value;
            vehicleSystemID = startel.Element(schemaNamespace + "vehicleSystemID").Value;
            vehicleID = startel.Element(schemaNamespace + "vehicleID").Value;

            // XmlDateTimeSerializationMode.Local shifts a value that carries a UTC offset into the
            // machine's local time zone. Malformed text throws a FormatException.
            startDateTime = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "startDateTime").Value, XmlDateTimeSerializationMode.Local);
            // Unlike startDateTime, this element is read through SafeDateValue, but whatever
            // string that returns must still parse as an XML date.
            endDateTime = XmlConvert.ToDateTime(startel.Element(schemaNamespace + "endDateTime").SafeDateValue(), XmlDateTimeSerializationMode.Local);


        }

    }

    public class VehicleSystem
    {

        private enum enmdistanceDeterminationType
        {
            KmTeller = 0,
            Pulsteller = 1,
            GPS = 2,
            Routeplanner = 3,
            Afstandstabel = 4
        }

        private enum enmlocationDeterminationType
        {
            GPS = 0,
            GSMnetwerk = 1
        }


        public string vehicleSystemID { get; set; }
        public string distanceDeterminationType { get; set; }
        public string locationDeterminationType { get; set; }
        public string productName { get; set; }
        public string hardwareDesc { get; set; }
        public string hardwareVersion { get; set; }
        public string softwareDesc { get; set; }
        public string softwareVersion { get; set; }
        public string firmwareVersion { get; set; }
        public string qualityMark { get; set; }
        public string qualityMarkNr { get; set; }
        public string qualityMarkCertNr { get; set; }



        public VehicleSystem(XElement startel, string schemaNamespace)
        {
            vehicleSystemID = startel.Element(schemaNamespace + "vehicleSystemID").Value;
            // The same offset by one applies here: 1 gives KmTeller, 3 gives GPS, 5 gives
            // Afstandstabel, and 0 or 6 gives null.
            distanceDeterminationType = Enum.GetName(typeof(enmdistanceDeterminationType), int.Parse(startel.Element(schemaNamespace + "distanceDeterminationType").Value) - 1);
            // 1 gives GPS and 2 gives GSMnetwerk; any other integer leaves this property null.
            locationDeterminationType = Enum.GetName(typeof(enmlocationDeterminationType), int.Parse(startel.Element(schemaNamespace + "locationDeterminationType").Value) - 1);
            productName = startel.Element(schemaNamespace + "productName").Value;
            hardwareDesc = startel.Element(schemaNamespace + "hardwareDesc").SafeValue();
            hardwareVersion = startel.Element(schemaNamespace + "hardwareVersion").SafeValue();
            softwareDesc = startel.Element(schemaNamespace + "softwareDesc").SafeValue();
            softwareVersion = startel.Element(schemaNamespace + "softwareVersion").SafeValue();
            firmwareVersion = startel.Element(schemaNamespace + "firmwareVersion").SafeValue();
            qualityMark = startel.Element(schemaNamespace + "qualityMark").SafeValue();
            qualityMarkNr = startel.Element(schemaNamespace + "qualityMarkNr").SafeValue();
            qualityMarkCertNr = startel.Element(schemaNamespace + "qualityMarkCertNr").SafeValue();
        }



    }


}
