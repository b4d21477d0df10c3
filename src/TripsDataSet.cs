/*
 * Defines a DataSet with four tables (trips, earlier trip versions, vehicles and drivers) whose
 * columns are built in code, so that each Add…Row method can hand its arguments to Rows.Add by
 * position. The constructor creates the tables and registers them in Tables. The two trip tables
 * share AddTripColumns, which fixes a column order that must match the parameter order of
 * AddtripRow and AddtripHistRow. The trip table overrides row creation so its rows are tripRow
 * objects, which is what lets AddtripRow cast the result of Rows.Add. A change to any column list
 * has to be mirrored in the argument order of the matching Add method.
 */
using System;
using System.Data;

namespace AldaLia.XarViewer
{
    /// <summary>
    /// The trips of the open file as the grids show them: the trips themselves, their earlier
    /// versions, the vehicles and the drivers. The column names are the DataPropertyNames of the
    /// grids.
    /// </summary>
    public class TripsDataSet : DataSet
    {
        public TripsDataSet()
        {
            // Each table gets a distinct name in its own constructor, so the four Tables.Add calls
            // cannot clash on a duplicate table name.
            trip = new tripDataTable();
            tripHist = new tripHistDataTable();
            Vehicle = new VehicleDataTable();
            Driver = new DriverDataTable();
            Tables.Add(trip);
            Tables.Add(tripHist);
            Tables.Add(Vehicle);
            Tables.Add(Driver);
        }

        /// <summary>
        /// The setters are private, so callers can fill or clear a table but cannot swap it for one
        /// that is not registered in Tables.
        /// </summary>
        public tripDataTable trip { get; private set; }
        public tripHistDataTable tripHist { get; private set; }
        public VehicleDataTable Vehicle { get; private set; }
        public DriverDataTable Driver { get; private set; }

        /// <summary>
        /// Adds the columns of a trip in the order of AddtripRow and AddtripHistRow. An earlier
        /// version keeps its start odometer as text and has no hasHistory or audittext column.
        /// </summary>
        private static DataColumn AddTripColumns(DataTable table, bool isHistory)
        {
            // Columns.Add with only a name makes a string column; the tripID column is returned so
            // that each table can expose it without a lookup by name.
            DataColumn tripIDColumn = table.Columns.Add("tripID");
            table.Columns.Add("start", typeof(DateTime));
            table.Columns.Add("startaddress");
            // An earlier version stores its start odometer as text and a current trip stores it as
            // an int, which is why AddtripHistRow takes a string here and AddtripRow takes an int.
            table.Columns.Add("startodo", isHistory ? typeof(string) : typeof(int));
            table.Columns.Add("end", typeof(DateTime));
            table.Columns.Add("endaddress");
            table.Columns.Add("endodo", typeof(int));
            table.Columns.Add("privatedistance", typeof(double));
            table.Columns.Add("businessdistance", typeof(double));
            table.Columns.Add("commutedistance", typeof(double));
            table.Columns.Add("distance", typeof(double));
            table.Columns.Add("tripType");
            table.Columns.Add("driver");
            table.Columns.Add("vehicle");
            // These two conditional columns make a trip row 21 columns wide and a history row 19.
            // Every column after vehicle sits one position earlier in the history table, and
            // Rows.Add fills values strictly by position.
            if (!isHistory)
                table.Columns.Add("hasHistory", typeof(bool));
            table.Columns.Add("changebyusername");
            table.Columns.Add("changeDescription");
            table.Columns.Add("changeDateTime", typeof(DateTime));
            table.Columns.Add("deviantdistance", typeof(double));
            table.Columns.Add("deviantdescription");
            if (!isHistory)
                table.Columns.Add("audittext");
            return tripIDColumn;
        }

        /// <summary>
        /// The base constructor sets the table name "trip", which is the name it is known by in the
        /// set's Tables.
        /// </summary>
        public class tripDataTable : DataTable
        {
            public tripDataTable() : base("trip")
            {
                tripIDColumn = AddTripColumns(this, false);
            }

            public DataColumn tripIDColumn { get; private set; }

            /// <summary>
            /// Rows.Add converts each value to its column's type in column order. Because the table
            /// builds its rows through NewRowFromBuilder, the returned DataRow is a tripRow and the
            /// cast holds.
            /// </summary>
            public tripRow AddtripRow(string tripID, DateTime start, string startaddress, int startodo,
                DateTime end, string endaddress, int endodo, double privatedistance, double businessdistance,
                double commutedistance, double distance, string tripType, string driver, string vehicle,
                bool hasHistory, string changebyusername, string changeDescription, DateTime changeDateTime,
                double deviantdistance, string deviantdescription, string audittext)
            {
                return (tripRow)Rows.Add(tripID, start, startaddress, startodo, end, endaddress, endodo,
                    privatedistance, businessdistance, commutedistance, distance, tripType, driver, vehicle,
                    hasHistory, changebyusername, changeDescription, changeDateTime, deviantdistance,
                    deviantdescription, audittext);
            }

            /// <summary>
            /// Paired with NewRowFromBuilder below, so that the table's declared row type and the
            /// objects it actually creates agree.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(tripRow);
            }

            /// <summary>
            /// DataTable creates every new row here, including those made by Rows.Add; without this
            /// override the rows would be plain DataRows and the cast in AddtripRow would throw
            /// InvalidCastException.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tripRow(builder);
            }
        }

        public class tripHistDataTable : DataTable
        {
            public tripHistDataTable() : base("tripHist")
            {
                tripIDColumn = AddTripColumns(this, true);
            }

            public DataColumn tripIDColumn { get; private set; }

            /// <summary>
            /// Passes 19 values to match the history columns. There is no hasHistory or audittext
            /// argument, and startodo is text.
            /// </summary>
            public DataRow AddtripHistRow(string tripID, DateTime start, string startaddress, string startodo,
                DateTime end, string endaddress, int endodo, double privatedistance, double businessdistance,
                double commutedistance, double distance, string tripType, string driver, string vehicle,
                string changebyusername, string changeDescription, DateTime changeDateTime,
                double deviantdistance, string deviantdescription)
            {
                return Rows.Add(tripID, start, startaddress, startodo, end, endaddress, endodo,
                    privatedistance, businessdistance, commutedistance, distance, tripType, driver, vehicle,
                    changebyusername, changeDescription, changeDateTime, deviantdistance, deviantdescription);
            }
        }

        public class VehicleDataTable : DataTable
        {
            public VehicleDataTable() : base("Vehicle")
            {
                // Every vehicle column is a string column, and the columns are added in the
                // parameter order of AddVehicleRow.
                foreach (string column in new[] { "vehicleID", "vehicleRegistrationNr", "vehicleRegistrationType",
                    "VIN", "vehicleName", "vehicleMake", "vehicleModel", "country" })
                    Columns.Add(column);
            }

            public DataRow AddVehicleRow(string vehicleID, string vehicleRegistrationNr,
                string vehicleRegistrationType, string VIN, string vehicleName, string vehicleMake,
                string vehicleModel, string country)
            {
                return Rows.Add(vehicleID, vehicleRegistrationNr, vehicleRegistrationType, VIN,
                    vehicleName, vehicleMake, vehicleModel, country);
            }
        }

        public class DriverDataTable : DataTable
        {
            public DriverDataTable() : base("Driver")
            {
                // Every driver column is a string column, and the columns are added in the
                // parameter order of AddDriverRow.
                foreach (string column in new[] { "driverID", "fiscalStatusCode", "bsn", "initials", "prefix",
                    "familyName", "streetname", "number", "numberExtension", "postalCode", "city" })
                    Columns.Add(column);
            }

            public DataRow AddDriverRow(string driverID, string fiscalStatusCode, string bsn, string initials,
                string prefix, string familyName, string streetname, string number, string numberExtension,
                string postalCode, string city)
            {
                return Rows.Add(driverID, fiscalStatusCode, bsn, initials, prefix, familyName,
                    streetname, number, numberExtension, postalCode, city);
            }
        }

        /// <summary>
        /// Adds no members to DataRow. Its internal constructor means it is only created through
        /// the table's row builder.
        /// </summary>
        public class tripRow : DataRow
        {
            internal tripRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
