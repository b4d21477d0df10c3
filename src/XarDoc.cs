/*
 * Loads a trip-registration XML audit file, turns its header, vehicles, drivers and vehicle
 * systems into lookup tables, and then selects, checks and copies trips into a TripsDataSet for
 * display. Setting XarFileName does the loading. The SetFilter overloads store criteria in private
 * fields that FilterTrips reads when it builds its query, so filters must be set before GetTrips
 * is called. GetTrips runs FilterTrips, checks each trip's split distances and odometer readings,
 * writes rows with any problems as row errors, and leaves per-type counts and kilometre totals
 * behind read-only properties. Validate and CheckSignature both work on the same loaded document,
 * against an embedded schema and an XML digital signature.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Security.Cryptography.Xml;


using System.Security.Cryptography;

namespace AldaLia.XarViewer
{
    /// <summary>
    /// One instance holds one loaded document at a time; assigning XarFileName again replaces the
    /// document and rebuilds all lookup tables.
    /// </summary>
    public class XarDoc
    {
        /// <summary>
        /// Selects which stored filter a SetFilter overload changes; each overload only acts on the
        /// members matching its value type and silently ignores the rest.
        /// </summary>
        public enum FilterSetting
        {

            van = 0,
            tot = 1,
            prive = 2,
            zakelijk = 3,
            woonwerk = 4,
            gemengd = 5,
            correctie = 6,
            gewijzigd = 7,
            postcode = 8,
            postcodeselection = 9,
        }

        /// <summary>
        /// Chooses which end of a trip the postcode prefix is matched against in FilterTrips;
        /// vertrek, the field default, is in effect until SetFilter changes it.
        /// </summary>
        private enum enmPostcodeSelection
        {
            vertrek, aankomst, beide
        }

        /// <summary>
        /// Null until XarFileName is set; every method except the constructors reads it.
        /// </summary>
        private XDocument _xDoc = null;
        private const string schemaEnvelopeNamespace = "http://www.auditfiles.nl/XmlAuditfileEnvelope/Rrs/1.2";
        /// <summary>
        /// Holds the namespace wrapped in braces, so appending a local name gives the expanded-name
        /// string that XName converts from, e.g. SchemaNamespace + "trip".
        /// </summary>
        private string SchemaNamespace;

        /// <summary>
        /// These counters and totals are reset and refilled by each GetTrips call and read through
        /// the public properties further down.
        /// </summary>
        private int _nrPrivateTrips;
        private int _nrMixedTrips;
        private int _nrBusinessTrips;
        private int _nrCommuteTrips;
        private double _businessTotalKm;
        private double _privateTotalKm;
        private double _commuteTotalKm;
        private string _xarFileName;

        private XmlSchemaSet schemas;

        /// <summary>
        /// All filter fields start at false or DateTime.MinValue, so until SetFilter is called no
        /// trip passes the type test.
        /// </summary>
        private DateTime _filterVan;
        private DateTime _filterTot;
        private bool _filterBusiness;
        private bool _filterPrivate;
        private bool _filterCorrection;
        private bool _filterMixed;
        private bool _filterCommute;
        private enmPostcodeSelection _filterPostcodeSelection;
        /// <summary>
        /// An empty prefix matches every postcode, because StartsWith("") is always true.
        /// </summary>
        private string _filterPostcode = "";

        private List<string> _validationErrors;

        public XarDoc()
        {
            // Compiles the envelope schema once per instance from a resource embedded in this
            // assembly; the resolver is assigned before Add so that schema imports met while
            // adding are resolved through SchemaImportHelper.
            schemas = new XmlSchemaSet();
            var assembly = Assembly.GetExecutingAssembly();
            var xsdPath = "AldaLia.XarViewer.XmlAuditfileEnvelopeRrs1.2.xsd";
            using (var stream = assembly.GetManifestResourceStream(xsdPath))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                schemas.XmlResolver = new SchemaImportHelper(assembly);
                schemas.Add(schemaEnvelopeNamespace, reader);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the schema set exists, then loads the file
        /// through the XarFileName setter.
        /// </summary>
        public XarDoc(string filename) : this()
        {
            XarFileName = filename;

        }

        public XarHeader xarHeader { get; private set; }

        public Dictionary<string, Driver> drivers { get; private set; }
        public Dictionary<string, Vehicle> vehicles { get; private set; }
        public Dictionary<string, VehicleSystem> vehicleSystems { get; private set; }
        public Dictionary<string, VehicleAndVehicleSystem> vehicleAndVehicleSystems { get; private set; }


        public string XarFileName
        {
            get { return _xarFileName; }
            // Assigning a path loads the file at once and rebuilds every lookup table; load and
            // parse errors propagate to the caller.
            set
            {
                _xarFileName = value;
                // Whitespace is preserved because it is part of the signed content that
                // CheckSignature digests later.
                _xDoc = XDocument.Load(_xarFileName, LoadOptions.PreserveWhitespace);
                // The namespace is taken from the first element below the root rather than from
                // the root itself; every later lookup uses it, so elements in any other namespace
                // are not found.
                if (_xDoc.Root.Descendants().FirstOrDefault().NodeType == XmlNodeType.Element)
                {
                    XElement el = _xDoc.Root.Descendants().FirstOrDefault();
                    SchemaNamespace = "{" + el.Name.Namespace.NamespaceName + "}";
                }


                // FirstOrDefault passes null to XarHeader when the file has no header element.
                xarHeader = new XarHeader(_xDoc.Descendants(SchemaNamespace + "header").FirstOrDefault(), SchemaNamespace);

                // Each table is keyed by the element's own ID; Dictionary.Add throws on a
                // duplicate ID, which ends the load part-way.
                vehicles = new Dictionary<string, Vehicle>();
                foreach (XElement v in _xDoc.Descendants(SchemaNamespace + "vehicles").Elements(SchemaNamespace + "vehicle"))
                {
                    Vehicle vh = new Vehicle(v, SchemaNamespace);
                    vehicles.Add(vh.vehicleID, vh);
                }

                drivers = new Dictionary<string, Driver>();
                foreach (XElement d in _xDoc.Descendants(SchemaNamespace + "drivers").Elements(SchemaNamespace + "driver"))
                {
                    Driver dr = new Driver(d, SchemaNamespace);
                    drivers.Add(dr.driverID, dr);
                }

                vehicleSystems = new Dictionary<string, VehicleSystem>();
                foreach (XElement v in _xDoc.Descendants(SchemaNamespace + "vehicleSystems").Elements(SchemaNamespace + "vehicleSystem"))
                {
                    VehicleSystem vsystem = new VehicleSystem(v, SchemaNamespace);
                    vehicleSystems.Add(vsystem.vehicleSystemID, vsystem);
                }

                vehicleAndVehicleSystems = new Dictionary<string, VehicleAndVehicleSystem>();
                foreach (XElement vs in _xDoc.Descendants(SchemaNamespace + "vehicleAndVehicleSystems").Elements(SchemaNamespace + "vehicleAndVehicleSystem"))
                {
                    VehicleAndVehicleSystem vsystem = new VehicleAndVehicleSystem(vs, SchemaNamespace);
                    vehicleAndVehicleSystems.Add(vsystem.vehicleAndVehicleSystemID, vsystem);
                }
                // Links each vehicle to its system through the link table: the first link entry
                // with the same vehicleID supplies a vehicleSystemID, which is then looked up in
                // vehicleSystems. Example: vehicle V1 with link {V1, S7} gets S7's VehicleSystem;
                // with no link entry the default pair's Value is null and the vehicle is left
                // untouched.
                foreach (KeyValuePair<string, Vehicle> v in vehicles)
                {
                    var vvs = vehicleAndVehicleSystems.FirstOrDefault(s => s.Value.vehicleID == v.Value.vehicleID);
                    if (vvs.Value != null)
                    {
                        // If no system has that ID, the default pair's Value, null, is assigned.
                        v.Value.vehicleSystem = vehicleSystems.FirstOrDefault(s => s.Value.vehicleSystemID == vvs.Value.vehicleSystemID).Value;
                    }
                }


            }

        }

        /// <summary>
        /// Fills dsTrips with one row per filtered trip plus its history rows and recomputes the
        /// counters; problems found for a trip go into the row's last column and into its RowError.
        /// </summary>
        public void GetTrips(ref TripsDataSet dsTrips)
        {
            bool hasUnknownDriver = false;
            // Counters are cleared before filtering, so an empty result leaves all totals at zero.
            _privateTotalKm = 0;
            _businessTotalKm = 0;
            _commuteTotalKm = 0;
            _nrBusinessTrips = 0;
            _nrPrivateTrips = 0;
            _nrCommuteTrips = 0;
            _nrMixedTrips = 0;
            dsTrips.Clear();
            // Carries the previous trip's end odometer reading; 0 means there is no previous trip
            // yet, which also skips the continuity check after any trip that ends at 0.
            int endodo = 0;
            var q = FilterTrips();
            // FilterTrips returns null after showing its own error message; both that and an empty
            // list end here.
            if (q == null || q.Count() == 0)
            {
                MessageBox.Show("Geen ritten gevonden of geen selectie mogelijk", "Ritregistratie filter");
                return;
            }
            foreach (XElement r in q)
            {

                Trip trp = new Trip(r, SchemaNamespace);
                Driver drv;
                string drivName;
                Vehicle vhc;
                string vhName;
                string err = String.Empty;

                // Names are built as initials, prefix and familyName separated by spaces; unknown
                // IDs show "Onbekend" and are remembered for the single-driver check at the end.
                if (drivers.TryGetValue(trp.driverID, out drv))
                    drivName = drv.initials + " " + drv.prefix + " " + drv.familyName;
                else
                {
                    drivName = "Onbekend";
                    hasUnknownDriver = true;
                }
                if (vehicles.TryGetValue(trp.vehicleID, out vhc))
                    vhName = vhc.vehicleMake + " " + vhc.vehicleModel + " " + vhc.vehicleRegistrationNr;
                else
                    vhName = "Onbekend";

                // Totals add the split distances of every filtered trip, correction trips
                // included, whatever the trip type.
                _privateTotalKm = _privateTotalKm + trp.privateDistance;
                _businessTotalKm = _businessTotalKm + trp.businessDistance;
                _commuteTotalKm = _commuteTotalKm + trp.commuteDistance;
                // The continuity check runs only when all five type filters are on and no postcode
                // filter is set, so the list is not thinned by type or postcode; correction trips
                // are skipped. Example: previous end 1500 and this start 1502 give the message.
                if (endodo != trp.startodo && endodo != 0 && trp.tripType != Trip.enmTripType.correctie && _filterBusiness && _filterCommute && _filterCorrection && _filterMixed && _filterPrivate && String.IsNullOrEmpty(_filterPostcode))
                {
                    err = err + "Begin en eindstand KM teller sluiten niet aan.\n";
                }
                // Set for every trip, corrections included, so the next trip is compared with a
                // correction's end reading.
                endodo = trp.endodo;
                // Each type branch demands that the matching split distance equals tripDistance
                // and the other splits are zero, compared exactly as doubles; correction trips and
                // any other type get no split checks and are not counted.
                if (trp.tripType == Trip.enmTripType.prive)
                {
                    // An unknown driver is reported only for this trip type.
                    if (drivName == "Onbekend")
                    {
                        err = err + "Onbekende bestuurder bij priverit.\n";
                    }

                    err = err + (trp.privateDistance != trp.tripDistance ? "Aantal prive KMs niet gelijk aan totaal.\n" : "");
                    _nrPrivateTrips = _nrPrivateTrips + 1;
                    err = err + (trp.businessDistance != 0 ? "Aantal zakelijke KMs niet gelijk aan 0.\n" : "");
                    err = err + (trp.commuteDistance != 0 ? "Aantal woon/werk KMs niet gelijk aan 0.\n" : "");
                }
                else if (trp.tripType == Trip.enmTripType.zakelijk)
                {
                    err = err + (trp.businessDistance != trp.tripDistance ? "Aantal zakelijke KMs niet gelijk aan totaal.\n" : "");
                    err = err + (trp.privateDistance != 0 ? "Aantal prive KMs niet gelijk aan 0.\n" : "");
                    err = err + (trp.commuteDistance != 0 ? "Aantal woon/werk KMs niet gelijk aan 0.\n" : "");
                    _nrBusinessTrips = _nrBusinessTrips + 1;
                }
                else if (trp.tripType == Trip.enmTripType.gemengd)
                {
                    // Mixed trips may divide freely between private and business, e.g. 12 plus 30
                    // for a 42 km trip, but must carry no commute distance.
                    err = err + (trp.privateDistance + trp.businessDistance != trp.tripDistance ? "Aantal prive + zakelijke KMs niet gelijk aan totaal.\n" : "");
                    err = err + (trp.commuteDistance != 0 ? "Aantal woon/werk KMs niet gelijk aan 0.\n" : "");
                    _nrMixedTrips = _nrMixedTrips + 1;
                }
                else if (trp.tripType == Trip.enmTripType.woonwerk)
                {
                    err = err + (trp.commuteDistance != trp.tripDistance ? "Aantal woon/werk KMs niet gelijk aan totaal.\n" : "");
                    err = err + (trp.privateDistance != 0 ? "Aantal prive KMs niet gelijk aan 0.\n" : "");
                    err = err + (trp.businessDistance != 0 ? "Aantal zakelijke KMs niet gelijk aan 0.\n" : "");
                    _nrCommuteTrips = _nrCommuteTrips + 1;
                }
                // tripDistance is rounded to whole kilometres with Math.Round's default
                // round-half-to-even rule, and the result must land within one of endodo. Example:
                // start 1000 and distance 42.4 give 1042, so endodo 1041 to 1043 passes and 1044
                // is flagged; 42.5 rounds to 42.
                if ((Math.Round(trp.tripDistance) + trp.startodo < trp.endodo - 1 || Math.Round(trp.tripDistance) + trp.startodo > trp.endodo + 1) && trp.tripType != Trip.enmTripType.correctie)
                {
                    err = err + "Beginstand KM teller + Ritafstand is ongelijk aan eindstand KM teller.";
                }
                TripsDataSet.tripRow row;
                try
                {

                    // The trip type is stored by its enum name as text, and the error text goes
                    // both into a column and, when not empty, into RowError, which marks the row
                    // as in error for bound grids.
                    row = dsTrips.trip.AddtripRow(trp.tripID,
                                                  trp.startDt,
                                                  trp.startAddress,
                                                  trp.startodo,
                                                  trp.endDt,
                                                  trp.endAddress,
                                                  trp.endodo,
                                                  trp.privateDistance,
                                                  trp.businessDistance,
                                                  trp.commuteDistance,
                                                  trp.tripDistance,
                                                  Enum.GetName(trp.tripType.GetType(), trp.tripType),
                                                  drivName,
                                                  vhName,
                                                  trp.hashistory,
                                                  trp.changebyusername,
                                                  trp.changedescription,
                                                  trp.changedatetime,
                                                  trp.deviantDistance,
                                                  trp.deviantDescription,
                                                  err
                                    );
                    if (!String.IsNullOrEmpty(err)) row.RowError = err;
                }
                catch (Exception ex)
                {
                    // The message is shown and the exception rethrown, so rows already added stay
                    // in dsTrips.
                    MessageBox.Show("Bestand kan niet worden ingelezen. Error: " + ex.Message, "XAR Bestand error");
                    throw;
                }

                // History entries go into tripHist keyed by the current trip's tripID, tying each
                // older version to its trip; the tripHistory element is read whenever hashistory
                // is set.
                if (trp.hashistory)
                {
                    foreach (XElement tr in r.Element(SchemaNamespace + "tripHistory").Elements(SchemaNamespace + "trip"))
                    {
                        Trip trh = new Trip(tr, SchemaNamespace);
                        // Unknown drivers found in history do not set hasUnknownDriver.
                        if (drivers.TryGetValue(trh.driverID, out drv))
                            drivName = drv.initials + " " + drv.prefix + " " + drv.familyName;
                        else
                            drivName = "Onbekend";
                        if (vehicles.TryGetValue(trh.vehicleID, out vhc))
                            vhName = vhc.vehicleMake + " " + vhc.vehicleModel + " " + vhc.vehicleRegistrationNr;
                        else
                            vhName = "Onbekend";

                        // startodo is passed as text here, unlike in AddtripRow.
                        dsTrips.tripHist.AddtripHistRow(trp.tripID,
                                                 trh.startDt,
                                                 trh.startAddress,
                                                 trh.startodo.ToString(),
                                                 trh.endDt,
                                                 trh.endAddress,
                                                 trh.endodo,
                                                 trh.privateDistance,
                                                 trh.businessDistance,
                                                 trh.commuteDistance,
                                                 trh.tripDistance,
                                                 Enum.GetName(trh.tripType.GetType(), trh.tripType),
                                                 drivName,
                                                 vhName,
                                                 trh.changebyusername,
                                                 trh.changedescription,
                                                 trh.changedatetime,
                                                 trh.deviantDistance,
                                                 trh.deviantDescription);
                    }

                }


            }
            // Checked once after all rows: with exactly one known driver, any filtered trip naming
            // another driver ID triggers this message.
            if (drivers.Count() == 1 & hasUnknownDriver)
            {
                MessageBox.Show("Onbekende bestuurder terwijl er maar een bestuurder is.", "XAR Bestand error");
            }

        }

        /// <summary>
        /// Builds one LINQ query over all trip elements that keeps a trip only when it passes the
        /// date, type, postcode, driver and vehicle tests together.
        /// </summary>
        public IEnumerable<XElement> FilterTrips()
        {
            bool selectDriver = false;
            bool selectVehicle = false;
            // Driver filtering applies only when more than one driver exists and some but not all
            // are selected. Example: with 3 drivers, 2 selected restricts to those 2, while 0 or 3
            // selected keeps every driver; vehicles follow the same rule.
            var selectedDrivers = drivers.Values.Where(d => d.select).Select(d => d.driverID);
            selectDriver = selectedDrivers.Count() > 0 && selectedDrivers.Count() < drivers.Count && drivers.Count() > 1;
            var selectedVehicles = vehicles.Values.Where(d => d.select).Select(d => d.vehicleID);
            selectVehicle = selectedVehicles.Count() > 0 && selectedVehicles.Count() < vehicles.Count && vehicles.Count() > 1;
            // Date test: a trip without a start element passes, as does a tripType "1" trip whose
            // start has no pointDateTime; otherwise start must be at or after _filterVan and end
            // at or before _filterTot, both read as local time. Type test: "1" or "2" with both
            // indicators "0" follow _filterPrivate or _filterBusiness; mixed "1" with commute "0"
            // follows _filterMixed, and commute "1" with mixed "0" follows _filterCommute, both
            // only when the type is not "3"; "3" follows _filterCorrection alone.
            IEnumerable<XElement> quTrips;
            //We know that the document has been validated, so we can desend into it without checking for all the elements.
            try
            {
                // Postcode test: the prefix is matched against the start address for vertrek, the
                // end address for aankomst, and either one for beide; a missing start, end or
                // address counts as a match. Driver and vehicle IDs must be in the selected sets
                // only when selectDriver or selectVehicle is true.
                quTrips =
                    from r in _xDoc.Descendants(SchemaNamespace + "trips").Elements(SchemaNamespace + "trip")
                    where (r.Element(SchemaNamespace + "start") == null
                      || (XmlConvert.ToDateTime(r.Element(SchemaNamespace + "start").Element(SchemaNamespace + "pointDateTime").SafeDateValue(), XmlDateTimeSerializationMode.Local) >= _filterVan
                      && XmlConvert.ToDateTime(r.Element(SchemaNamespace + "end").Element(SchemaNamespace + "pointDateTime").SafeDateValue(), XmlDateTimeSerializationMode.Local) <= _filterTot)
                      || (r.Element(SchemaNamespace + "tripType").Value == "1"
                            && r.Element(SchemaNamespace + "start").Element(SchemaNamespace + "pointDateTime") == null))
                    && ((r.Element(SchemaNamespace + "tripType").Value == "1"
                        && r.Element(SchemaNamespace + "tripMixedIndicator").SafeNumValue() == "0"
                        && r.Element(SchemaNamespace + "tripCommuteIndicator").SafeNumValue() == "0" && _filterPrivate)
                        || (r.Element(SchemaNamespace + "tripType").Value == "2"
                        && r.Element(SchemaNamespace + "tripMixedIndicator").SafeNumValue() == "0"
                        && r.Element(SchemaNamespace + "tripCommuteIndicator").SafeNumValue() == "0" && _filterBusiness)
                        || (r.Element(SchemaNamespace + "tripMixedIndicator").SafeNumValue() == "1"
                        && r.Element(SchemaNamespace + "tripCommuteIndicator").SafeNumValue() == "0"
                        && r.Element(SchemaNamespace + "tripType").Value != "3" && _filterMixed)
                        || (r.Element(SchemaNamespace + "tripMixedIndicator").SafeNumValue() == "0"
                        && r.Element(SchemaNamespace + "tripCommuteIndicator").SafeNumValue() == "1"
                        && r.Element(SchemaNamespace + "tripType").Value != "3" && _filterCommute)
                        || (r.Element(SchemaNamespace + "tripType").Value == "3" && _filterCorrection))

                      && ((_filterPostcodeSelection != enmPostcodeSelection.aankomst && (r.Element(SchemaNamespace + "start") == null || r.Element(SchemaNamespace + "start").Element(SchemaNamespace + "address") == null || r.Element(SchemaNamespace + "start").Element(SchemaNamespace + "address").Element(SchemaNamespace + "postalCode").SafeValue().StartsWith(_filterPostcode)))
                        || (_filterPostcodeSelection != enmPostcodeSelection.vertrek && (r.Element(SchemaNamespace + "end") == null || r.Element(SchemaNamespace + "end").Element(SchemaNamespace + "address") == null || r.Element(SchemaNamespace + "end").Element(SchemaNamespace + "address").Element(SchemaNamespace + "postalCode").SafeValue().StartsWith(_filterPostcode))))
                      && (!selectDriver || selectedDrivers.Contains(r.Element(SchemaNamespace + "driverID").SafeValue()))
                      && (!selectVehicle || selectedVehicles.Contains(r.Element(SchemaNamespace + "vehicleID").Value))
                    select r;

                // ToList forces evaluation inside the try, so date conversion or missing-element
                // errors surface here rather than later in GetTrips; the selected driver and
                // vehicle sets are read from the dictionaries during this evaluation.
                return quTrips.ToList();
            }
            catch (Exception ex)
            {
                // On failure the user is told and null is returned, which GetTrips handles like an
                // empty result.
                Debug.WriteLine("Exception {0}", ex.Message);
                MessageBox.Show(ex.Message, "Error tijdens zoeken", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// These properties return values from the last GetTrips call and are zero before the first
        /// one.
        /// </summary>
        public int nrPrivateTrips
        {
            get { return _nrPrivateTrips; }
        }
        public int nrBusinessTrips
        {
            get { return _nrBusinessTrips; }
        }
        public int nrMixedTrips
        {
            get { return _nrMixedTrips; }
        }

        public int nrCommuteTrips
        {
            get { return _nrCommuteTrips; }
        }
        public double totalPrivateKm
        {
            get { return _privateTotalKm; }
        }
        public double totalBusinessKm
        {
            get { return _businessTotalKm; }
        }

        public double totalCommuteKm
        {
            get { return _commuteTotalKm; }
        }



        /// <summary>
        /// Only postcodeselection is handled; val is cast to enmPostcodeSelection in declaration
        /// order, 0 vertrek, 1 aankomst, 2 beide. An out-of-range value is stored as is and, since
        /// it equals neither vertrek nor aankomst, filters like beide.
        /// </summary>
        public void SetFilter(FilterSetting setting, int val)
        {
            switch (setting)
            {
                case FilterSetting.postcodeselection:
                    {
                        _filterPostcodeSelection = (enmPostcodeSelection)val;
                        break;
                    }

            }
        }

        /// <summary>
        /// Prefixes shorter than two characters clear the postcode filter, so "5" matches
        /// everything while "56" restricts; postcode must not be null, as its Length is read.
        /// </summary>
        public void SetFilter(FilterSetting setting, string postcode)
        {
            switch (setting)
            {
                case FilterSetting.postcode:
                    {
                        if (postcode.Length < 2)
                            _filterPostcode = "";
                        else
                            _filterPostcode = postcode;

                        break;
                    }

            }
        }

        /// <summary>
        /// van and tot bound a trip's start and end time inclusively; both must be set, because tot
        /// left at DateTime.MinValue excludes every trip that has a start time.
        /// </summary>
        public void SetFilter(FilterSetting setting, DateTime date)
        {
            switch (setting)
            {
                case FilterSetting.van:
                    {
                        _filterVan = date;
                        break;
                    }
                case FilterSetting.tot:
                    {
                        _filterTot = date;
                        break;
                    }

            }
        }
        /// <summary>
        /// Each flag admits one trip category in FilterTrips; turning any of them off also disables
        /// the odometer continuity check in GetTrips.
        /// </summary>
        public void SetFilter(FilterSetting setting, bool flag)
        {
            switch (setting)
            {
                case FilterSetting.prive:
                    {
                        _filterPrivate = flag;
                        break;
                    }
                case FilterSetting.zakelijk:
                    {
                        _filterBusiness = flag;
                        break;
                    }
                case FilterSetting.gemengd:
                    {
                        _filterMixed = flag;
                        break;
                    }
                case FilterSetting.woonwerk:
                    {
                        _filterCommute = flag;
                        break;
                    }
                case FilterSetting.correctie:
                    {
                        _filterCorrection = flag;
                        break;
                    }
            }
        }

        /// <summary>
        /// Null until Validate first runs, and replaced by a new list on each run.
        /// </summary>
        public List<string> ValidationErrors
        {
            get { return _validationErrors; }
        }

        /// <summary>
        /// Validates the whole loaded document against the compiled schema set. The handler records
        /// every event without checking its severity, so warnings also make the result false; an
        /// exception thrown during validation is recorded the same way.
        /// </summary>
        public bool Validate()
        {
            bool res = true;
            _validationErrors = new List<string>();
            try
            {
                _xDoc.Validate(schemas, (objSender, e) =>
                {
                    _validationErrors.Add(e.Message);
                    res = false;
                });
            }
            catch (Exception ex)
            {
                _validationErrors.Add(ex.Message);
                res = false;

            }
            return res;
        }

        /// <summary>
        /// Returns true only when the document holds a Signature element in the XML-DSig namespace
        /// and SignedXml verifies it; a missing signature, or any error while loading or checking,
        /// gives false, and errors are also shown to the user.
        /// </summary>
        public bool CheckSignature()
        {
            SignedXml signedXml;
            // Converted to an XmlDocument because SignedXml works on the XmlDocument API, not on
            // LINQ to XML.
            XmlDocument doc = _xDoc.ToXmlDocument();
            // Only the first Signature element is checked; the XmlNodeList indexer yields null
            // when there is none, which leads to the final return false.
            XmlElement signatureElement = (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            if (signatureElement != null)
            {
                try
                {
                    signedXml = new SignedXml(doc);
                    signedXml.LoadXml(signatureElement);

                    // With no key argument, CheckSignature uses the key information carried inside
                    // the signature element itself.
                    return signedXml.CheckSignature();
                }
                catch (CryptographicException ex)
                {
                    MessageBox.Show("Error in digitale handtekening " + ex.Message, "Handtekening verificatie");
                    return false;

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error in digitale handtekening " + ex.Message, "Handtekening verificatie");
                    return false;
                }

            }


            return false;
        }
    }



}
