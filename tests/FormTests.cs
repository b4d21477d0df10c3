/*
 * Drives the main window through reflection. OpenForm puts a XarDoc into the private xarDoc field
 * and fills the window's fields. Field reads private fields, Handle calls private event handlers
 * with a null sender and null event arguments, and Find locates a control by name anywhere in the
 * window. Each test first sets control state (a scroll value, a check box or a tab) and then calls
 * the handler itself, because setting ScrollBar.Value in code does not raise Scroll.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AldaLia.XarViewer.Tests
{
    /// <summary>
    /// The window's jobs with a file opened as btnOpen_Click does it, without its dialog.
    /// </summary>
    public class FormTests
    {
        private static frmMain OpenForm(string path)
        {
            var form = new frmMain();
            // The document is set before populateTripFileFields runs, so that the fields are
            // filled from it.
            typeof(frmMain).GetField("xarDoc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new XarDoc(path));
            form.populateTripFileFields();
            return form;
        }

        private static T Field<T>(frmMain form, string name)
        {
            // GetField returns null for an unknown name, so a renamed field fails here with a
            // NullReferenceException rather than a clear assertion.
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Handle(frmMain form, string handler)
        {
            // Exceptions thrown inside the handler reach the test wrapped in a
            // TargetInvocationException.
            typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
        }

        private static Control Find(frmMain form, string name)
        {
            // Searching all children reaches controls inside tab pages and group boxes; Single
            // throws if the name is missing or appears twice.
            return form.Controls.Find(name, true).Single();
        }

        private static void View(frmMain form, int tab)
        {
            ((TabControl)Find(form, "tabDataViewer")).SelectedIndex = tab;
            // The selected tab decides what btnView_Click fills: these tests use 1 for the trip
            // list and 2 for the change history.
            Handle(form, "btnView_Click");
        }

        [Fact]
        public void FormIsCreatedWithItsResources()
        {
            using (var form = new frmMain())
            {
                Assert.Equal("XarViewer - ritregistratie auditbestand", form.Text);
                Assert.Equal("Openen...", Find(form, "btnOpen").Text);
                Assert.NotNull(((PictureBox)Find(form, "pictureBox1")).Image);
                var selection = (ComboBox)Find(form, "cmbPostcodeSelection");
                // The combo items come in this order, so index 1 is "aankomst" and 2 is "beide"
                // when the postcode selection filter is set by index.
                Assert.Equal(new object[] { "vertrek", "aankomst", "beide" }, selection.Items.Cast<object>());
            }
        }

        [Fact]
        public void ScrollBarsBrowseVehiclesAndDriversWithinTheirCount()
        {
            using (var form = OpenForm(Samples.Valid))
            {
                Assert.Equal("Voertuigen 1/2", Find(form, "grpVehicles").Text);
                Assert.Equal("CERT-2026-17", Find(form, "txtqualityMarkCertNr").Text);

                ((ScrollBar)Find(form, "scrlVehicles")).Value = 1;
                Handle(form, "scrlVehicles_Scroll");
                ((ScrollBar)Find(form, "scrlDrivers")).Value = 3;
                Handle(form, "scrlDrivers_Scroll");

                Assert.Equal("Voertuigen 2/2", Find(form, "grpVehicles").Text);
                Assert.Equal("34-DEF-5", Find(form, "txtRegistrationNr").Text);
                Assert.Equal("TripBox", Find(form, "txtVehicleSystemName").Text);
                Assert.Equal("Bestuurders 2/2", Find(form, "grpDrivers").Text);
                Assert.Equal("1012CD", Find(form, "txtPostcode").Text);
            }

            // Removing the last vehicleAndVehicleSystem element leaves the second vehicle without
            // a system. Its system name and certificate number must then show empty, and the first
            // vehicle's certificate number must not be left behind.
            string path = Samples.Variant("nosystem", d => d.Descendants(Samples.Rrs + "vehicleAndVehicleSystem").Last().Remove());
            using (var form = OpenForm(path))
            {
                ((ScrollBar)Find(form, "scrlVehicles")).Value = 1;
                Handle(form, "scrlVehicles_Scroll");

                Assert.Equal("34-DEF-5", Find(form, "txtRegistrationNr").Text);
                Assert.Equal("", Find(form, "txtVehicleSystemName").Text);
                Assert.Equal("", Find(form, "txtqualityMarkCertNr").Text);
            }
        }

        [Fact]
        public void ScrollBarsAndCheckBoxesDoNothingBeforeAFileIsOpened()
        {
            // xarDoc is never set here; the test passes only if none of these handlers throws.
            // Setting Checked in code does raise CheckedChanged, so the check box handlers run as
            // well.
            using (var form = new frmMain())
            {
                ((CheckBox)Find(form, "chkDriver")).Checked = true;
                ((CheckBox)Find(form, "chkVehicle")).Checked = true;
                ((ScrollBar)Find(form, "scrlDrivers")).Value = 1;
                Handle(form, "scrlDrivers_Scroll");
                ((ScrollBar)Find(form, "scrlVehicles")).Value = 1;
                Handle(form, "scrlVehicles_Scroll");
            }
        }

        [Fact]
        public void CheckedVehicleLimitsTheTripsListed()
        {
            using (var form = OpenForm(Samples.Valid))
            {
                ((ScrollBar)Find(form, "scrlVehicles")).Value = 1;
                Handle(form, "scrlVehicles_Scroll");
                ((CheckBox)Find(form, "chkVehicle")).Checked = true;
                View(form, 1);

                var trips = Field<TripsDataSet>(form, "tripDataSet").trip;
                Assert.Equal(new[] { "T6", "T7" }, trips.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["tripID"]));
            }
        }

        [Fact]
        public void ViewListsTripsWithNamesAuditAndTotals()
        {
            using (var form = OpenForm(Samples.Valid))
            {
                View(form, 1);

                var trips = Field<TripsDataSet>(form, "tripDataSet").trip;
                Assert.Equal(7, trips.Rows.Count);
                // The grid is bound directly to the trip table, not to a copy.
                Assert.Same(trips, ((DataGridView)Find(form, "grdTripData")).DataSource);
                Assert.Equal("J. van Dijk", trips.Rows[0]["driver"]);
                Assert.Equal("Toyota Corolla 34-DEF-5", trips.Rows[5]["vehicle"]);
                // The audit message is placed in the row's RowError, including its trailing
                // newline.
                Assert.Equal("Begin en eindstand KM teller sluiten niet aan.\n", trips.Rows[5].RowError);
                Assert.Equal("2", Find(form, "txtNrBusiness").Text);
                Assert.Equal("125", Find(form, "txtTotalBusiness").Text);
                Assert.Equal("50", Find(form, "txtTotalPrivate").Text);
                Assert.Equal("1", Find(form, "txtNrMixed").Text);
            }
        }

        [Fact]
        public void ChangeHistoryListsChangedTripsAndTheirEarlierVersions()
        {
            using (var form = OpenForm(Samples.Valid))
            {
                View(form, 2);
                // Viewing twice must still give one changed trip and one earlier version, so a
                // repeated view must not add rows again.
                View(form, 2);

                var changed = Field<BindingSource>(form, "tripBindingSource");
                var history = Field<BindingSource>(form, "tripHistBindingSource");
                Assert.Equal(1, changed.Count);
                Assert.Equal("T6", ((System.Data.DataRowView)changed.Current)["tripID"]);
                Assert.Equal(1, history.Count);
                Assert.Equal("prive", ((System.Data.DataRowView)history.Current)["tripType"]);
            }
        }
    }
}
