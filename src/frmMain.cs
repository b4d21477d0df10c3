/*
 * Main window of a viewer for trip-registration files: it loads a chosen file into an XarDoc,
 * shows its header, drivers and vehicles, and fills trip grids and totals through a TripsDataSet.
 * The form's Shown event is wired to btnOpen_Click, so the open dialog appears as soon as the
 * window shows. Opening builds a new XarDoc, validates it, fills the overview and limits both date
 * pickers to the file's reporting range. btnView_Click sends every filter control to the XarDoc,
 * then fills the grid of the selected tab and the totals; selecting a tab runs it too. currVehicle
 * and currDriver hold the shown positions, kept in step with the scroll bars, and the check boxes
 * write select flags back into the Driver and Vehicle objects.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Linq;

namespace AldaLia.XarViewer
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Null until a file is opened; the view, signature, error, scroll and check box handlers
        /// return early while it is null.
        /// </summary>
        private XarDoc xarDoc;

        /// <summary>
        /// Zero-based position of the shown vehicle, counted in the enumeration order of
        /// xarDoc.vehicles.Values; ShowCurrentVehicle and chkVehicle_CheckedChanged both count the
        /// same way, so they reach the same entry.
        /// </summary>
        private int currVehicle;
        /// <summary>
        /// Zero-based position of the shown driver, counted the same way over
        /// xarDoc.drivers.Values; reset to 0 whenever a file is opened.
        /// </summary>
        private int currDriver;

        /// <summary>
        /// These controls are created, laid out and wired to handlers in InitializeComponent in the
        /// designer part of this partial class, so renaming one means changing both parts.
        /// </summary>
        private OpenFileDialog dlgOpen;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblXarFileName;
        private System.Windows.Forms.DateTimePicker dtTot;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dtVan;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.Button btnSignature;
        private System.Windows.Forms.CheckBox chkZakelijk;
        private System.Windows.Forms.CheckBox chkPrive;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.TabControl tabDataViewer;
        private System.Windows.Forms.TabPage tpgTrip;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.DataGridView grdTripData;
        /// <summary>
        /// Passed by ref to GetTrips, which may therefore put a different instance here; the
        /// populate methods rebind the grids and binding sources after each call so they follow the
        /// instance this field holds.
        /// </summary>
        private TripsDataSet tripDataSet;
        private System.Windows.Forms.TabPage tpgOverview;
        private System.Windows.Forms.TextBox txtDriverName;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtBSN;
        private System.Windows.Forms.TextBox txtVehicleSystemName;
        private System.Windows.Forms.TextBox txtFirmwareVersion;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox txtSoftware;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox txtHardware;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TextBox txtSelPostcode;
        private System.Windows.Forms.ComboBox cmbPostcodeSelection;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtFileFormat;
        private System.Windows.Forms.TextBox txtReportingEnd;
        private System.Windows.Forms.TextBox txtReportingStart;
        private System.Windows.Forms.TextBox txtCreated;
        private System.Windows.Forms.TextBox txtFormatVersion;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox grpVehicles;
        private System.Windows.Forms.TextBox txtRegistrationNr;
        private System.Windows.Forms.TextBox txtModel;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtMake;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtRegistrationType;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtVIN;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox grpDrivers;
        private System.Windows.Forms.TextBox txtCity;
        private System.Windows.Forms.TextBox txtPostcode;
        private System.Windows.Forms.TextBox txtStreet;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.VScrollBar scrlVehicles;
        private System.Windows.Forms.VScrollBar scrlDrivers;
        private System.Windows.Forms.CheckBox chkDriver;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox txtNrBusiness;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtTotalBusiness;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtTotalPrivate;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtnrPrivate;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtNrMixed;
        private System.Windows.Forms.CheckBox chkVehicle;
        private System.Windows.Forms.TextBox txtdistanceDeterminationType;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox txtlocationDeterminationType;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TabPage tpgChangeHistory;
        private System.Windows.Forms.DataGridView grdTripChanged;
        /// <summary>
        /// Bound in the designer to the "trip" table of tripDataSet and used there by grdTripData
        /// and grdTripChanged; populateTripChangedGrids rebinds it and sets a hasHistory filter on
        /// it.
        /// </summary>
        private BindingSource tripBindingSource;
        private DataGridView grdTripHist;
        /// <summary>
        /// Bound in the designer to the "tripHist" table with AllowNew false;
        /// populateTripChangedGrids rechains it to tripBindingSource through the "trip_Hist"
        /// relation.
        /// </summary>
        private BindingSource tripHistBindingSource;
        private BindingSource triptripHistBindingSource1;
        private DataGridViewTextBoxColumn startDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn startaddressDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn odometerDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn endDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn endaddressDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn endodo;
        private DataGridViewTextBoxColumn businessdistance;
        private DataGridViewTextBoxColumn privatedistance;
        private DataGridViewTextBoxColumn commutedistance;
        private DataGridViewTextBoxColumn distance;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn deviantdistance;
        private DataGridViewTextBoxColumn deviantdescription;
        private DataGridViewTextBoxColumn Bestuurder;
        private DataGridViewTextBoxColumn vehicleID;
        private DataGridViewTextBoxColumn audittext;
        private DataGridViewTextBoxColumn startDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn startaddressDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn endDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn endaddressDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn privatedistanceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn businessdistanceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn tripTypeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn driverDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn vehicleDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private DataGridViewTextBoxColumn startDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn startaddressDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn startodo;
        private DataGridViewTextBoxColumn endDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn endaddressDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn privatedistanceDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn businessdistanceDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn tripTypeDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private DataGridViewTextBoxColumn driverDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn vehicleDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn changebyusername;
        private DataGridViewTextBoxColumn changeDescription;
        private DataGridViewTextBoxColumn changeDateTime;
        private GroupBox groupBox5;
        private GroupBox groupBox2;
        private TextBox txtQualityMarkNr;
        private Label label28;
        private TextBox txtqualityMarkCertNr;
        private Label label24;
        private SaveFileDialog dlgSave;
        private CheckBox chkGemengd;
        private CheckBox chkWoonWerk;
        private CheckBox chkCorrectie;
        private GroupBox groupBox7;
        private TextBox txtNrCommute;
        private Label label29;
        private TextBox txtTotalCommute;
        private Label label30;

        /// <summary>
        /// Default constructor
        /// </summary>
        public frmMain()
        {
            // Must run first: it creates every control and also hooks Load, Shown and the Selected
            // event of the tab control.
            InitializeComponent();
        }

        /// <summary>
        /// Picks the first of the combo's three items so the index sent to SetFilter is 0 rather
        /// than -1 when the user has made no choice.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            cmbPostcodeSelection.SelectedIndex = 0;
        }

        /// <summary>
        /// Every filter control is sent on each click, so the XarDoc always holds the full current
        /// state rather than just the changes. Tab index 1 fills the trip grid, index 2 the
        /// change-history grids, and index 0, the overview, fills no grid; totals are shown in all
        /// three cases. Also called with null arguments from tabDataViewer_Selected, which is fine
        /// because the arguments are never read.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            if (xarDoc == null)
                return;

            // DoEvents lets the wait cursor appear before the work starts.
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            xarDoc.SetFilter(XarDoc.FilterSetting.van, dtVan.Value);
            xarDoc.SetFilter(XarDoc.FilterSetting.tot, dtTot.Value);
            xarDoc.SetFilter(XarDoc.FilterSetting.prive, chkPrive.Checked);
            xarDoc.SetFilter(XarDoc.FilterSetting.zakelijk, chkZakelijk.Checked);
            xarDoc.SetFilter(XarDoc.FilterSetting.gemengd, chkGemengd.Checked);
            xarDoc.SetFilter(XarDoc.FilterSetting.correctie, chkCorrectie.Checked);
            xarDoc.SetFilter(XarDoc.FilterSetting.woonwerk, chkWoonWerk.Checked);
            // The postcode text goes as typed, even when empty; the combo's choice goes separately
            // as an int index from 0 to 2.
            xarDoc.SetFilter(XarDoc.FilterSetting.postcode, txtSelPostcode.Text);
            xarDoc.SetFilter(XarDoc.FilterSetting.postcodeselection, cmbPostcodeSelection.SelectedIndex);


            // Filters are set above before either grid is filled, so the grid shows trips under
            // the new settings.
            switch (tabDataViewer.SelectedIndex)
            {
                case 1:
                    populateTripGrid();
                    break;
                case 2:
                    populateTripChangedGrids();
                    break;

            }
            populateTripTotalFields();

            Cursor.Current = Cursors.Default;
            Application.DoEvents();

        }

        /// <summary>
        /// Runs the signature check on the loaded file and reports the result in a Dutch message
        /// box.
        /// </summary>
        private void btnSignature_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            if (xarDoc != null)
            {
                bool isValid = xarDoc.CheckSignature();

                // The cursor is reset before the message box so the dialog is not shown under a
                // wait cursor.
                Cursor.Current = Cursors.Default;
                Application.DoEvents();

                if (isValid)
                    MessageBox.Show(this, "De digitale handtekening van dit bestand is geldig.", "Verifieer handtekening",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(this,
                        "De digitale handtekening van dit bestand is NIET geldig. Mogelijk is het bestand gewijzigd na ondertekening.",
                        "Verifieer handtekening",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Also runs from the form's Shown event. Cancelling the dialog leaves the previous xarDoc
        /// and all displayed fields untouched.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        { 
            DialogResult dlgResult = dlgOpen.ShowDialog(this);
            if (dlgResult == DialogResult.OK)
            {
                // The new document replaces the old one even when validation fails, so a faulty
                // file can still be viewed.
                xarDoc = new XarDoc(dlgOpen.FileName);

                if (xarDoc.Validate())   
                {
                    lblXarFileName.ForeColor = System.Drawing.Color.Black;
                    toolTip.SetToolTip(lblXarFileName,"Bestandsformaat is correct");
                    lblXarFileName.Text = Path.GetFileName(xarDoc.XarFileName);
                }
                else
                {
                    // A red label signals validation errors; clicking it runs
                    // lblXarFileName_Click, which lists them.
                    lblXarFileName.ForeColor = System.Drawing.Color.Red;
                    toolTip.SetToolTip(lblXarFileName, "Bestandsformaat is niet correct: Klik voor Errors");
                    lblXarFileName.Text = "!! Errors in " + Path.GetFileName(xarDoc.XarFileName);
                }

                // Must come before the two Value assignments below: it narrows MinDate and MaxDate
                // to the file's range, and a DateTimePicker throws when Value falls outside its
                // range.
                populateTripFileFields();

                dtVan.Value = xarDoc.xarHeader.reportingStartDateTime;
                dtTot.Value = xarDoc.xarHeader.reportingEndDateTime;
                
                // Switching back to the overview tab raises Selected if another tab was open,
                // which runs btnView_Click with the new dates; on index 0 that refreshes only the
                // totals.
                tabDataViewer.SelectedIndex = 0;
            }
            
        }

        /// <summary>
        /// Shows the file header, rebuilds the Vehicle and Driver tables of the data set, resets
        /// both scroll bars and positions to the first entry and then shows that entry.
        /// </summary>
        public void populateTripFileFields()
        {

            txtReportingStart.Text = xarDoc.xarHeader.reportingStartDateTime.ToString("dd-MMM-yyyy HH:mm:ss");
            txtReportingEnd.Text = xarDoc.xarHeader.reportingEndDateTime.ToString("dd-MMM-yyyy HH:mm:ss");

            // A DateTimePicker throws if MinDate is set above the current MaxDate, or MaxDate
            // below MinDate. The range is first widened to the full span (from the control's
            // lowest date) so a new file's range can be applied whether it lies before or after
            // the previous file's range.
            dtVan.MinDate = DateTimePicker.MinimumDateTime;
            dtVan.MaxDate = new DateTime(2200, 12, 31);
            dtTot.MinDate = DateTimePicker.MinimumDateTime;
            dtTot.MaxDate = new DateTime(2200, 12, 31);
            // From here on the file's reporting end must not lie before its start, or setting a
            // MaxDate below its MinDate throws.
            dtVan.MinDate = xarDoc.xarHeader.reportingStartDateTime;
            dtVan.MaxDate = xarDoc.xarHeader.reportingEndDateTime;
            dtTot.MinDate = xarDoc.xarHeader.reportingStartDateTime;
            dtTot.MaxDate = xarDoc.xarHeader.reportingEndDateTime;

            txtFileFormat.Text = xarDoc.xarHeader.fileFormat;
            txtFormatVersion.Text = xarDoc.xarHeader.fileFormatVersion;
            txtCreated.Text = xarDoc.xarHeader.dateTimeCreated.ToString("dd-MMM-yyyy HH:mm:ss");

            // Cleared first so reopening a file does not pile rows from the previous file onto the
            // new ones.
            tripDataSet.Vehicle.Clear();
            tripDataSet.Driver.Clear();

            // With LargeChange set to 3 in the designer, the highest Value a user can reach is
            // Maximum - 3 + 1, which equals Count - 1, the last index. For example, 5 drivers give
            // Maximum 6 and a reachable top of 4.
            scrlDrivers.Maximum = xarDoc.drivers.Count + 1;
            scrlDrivers.Minimum = 0;
            scrlDrivers.Value = 0;
            scrlVehicles.Minimum = 0;
            scrlVehicles.Maximum = xarDoc.vehicles.Count + 1;
            scrlVehicles.Value = 0;
            currVehicle =0;
            currDriver = 0;

            // Rows are added in the same enumeration order that the scroll positions count in.
            foreach (Vehicle v in xarDoc.vehicles.Values)
            {
                tripDataSet.Vehicle.AddVehicleRow(
                        v.vehicleID, v.vehicleRegistrationNr, v.vehicleRegistrationType,
                        v.VIN,v.vehicleName,v.vehicleMake,v.vehicleModel, v.country
                        );
            }

            foreach (Driver d in xarDoc.drivers.Values)
            {
                tripDataSet.Driver.AddDriverRow(
                    d.driverID, d.fiscalStatusCode, d.bsn, d.initials, d.prefix, d.familyName, d.streetname,
                    d.number, d.numberExtension, d.postalCode, d.city
                    );
            }

            // Positions are reset to 0 before these calls, so the check box handlers they trigger
            // write to the same first entries they show.
            ShowCurrentVehicle(currVehicle);
            ShowCurrentDriver(currDriver);
        }

        /// <summary>
        /// Walks the drivers to the curr-th entry. If curr is out of range nothing matches and the
        /// fields stay empty.
        /// </summary>
        public void ShowCurrentDriver(int curr)
        {
            int i = 0;
            // Cleared first so that an out-of-range position shows empty fields and the plain
            // title.
            txtDriverName.Text = txtBSN.Text = txtStreet.Text = txtCity.Text = txtPostcode.Text = "";
            grpDrivers.Text = "Bestuurders";
            foreach (Driver d in xarDoc.drivers.Values)
            {
                if (i == curr)
                {
                    // Parts are joined with single spaces, so an empty prefix leaves two spaces
                    // between initials and family name.
                    txtDriverName.Text = String.Format("{0} {1} {2}", d.initials, d.prefix, d.familyName);
                    txtBSN.Text = d.bsn;
                    txtStreet.Text = d.streetname + " " + d.number + " " + d.numberExtension;
                    txtCity.Text = d.city;
                    txtPostcode.Text = d.postalCode;
                    // Setting Checked raises chkDriver_CheckedChanged when the value changes; that
                    // handler writes to the entry at currDriver, so currDriver must already equal
                    // curr before this method is called, as both callers ensure.
                    chkDriver.Checked = d.select;
                    // The title counts from one: the third of five drivers shows as "Bestuurders
                    // 3/5".
                    grpDrivers.Text = String.Format("Bestuurders {0}/{1}", i+1, xarDoc.drivers.Count);
                    break;

                }
                i++;
            }
        }

        /// <summary>
        /// Walks the vehicles to the curr-th entry and shows its fields. Unlike ShowCurrentDriver
        /// it clears nothing up front, so a position with no match leaves the fields and title as
        /// they were.
        /// </summary>
        public void ShowCurrentVehicle(int curr)
        {
            int i = 0;
            foreach (Vehicle v in xarDoc.vehicles.Values)
            {
                if (i == curr)
                {
                    txtRegistrationNr.Text = v.vehicleRegistrationNr;
                    txtVIN.Text = v.VIN;
                    txtMake.Text = v.vehicleMake;
                    txtModel.Text = v.vehicleModel;
                    txtRegistrationType.Text = v.vehicleRegistrationType;
                    // As with drivers, this can raise chkVehicle_CheckedChanged, which writes to
                    // the entry at currVehicle, so currVehicle must already equal curr.
                    chkVehicle.Checked = v.select;
                    grpVehicles.Text = String.Format("Voertuigen {0}/{1}", i + 1, xarDoc.vehicles.Count);
                    // Vehicles without a vehicleSystem show empty system fields.
                    if (v.vehicleSystem != null)
                    {
                        txtlocationDeterminationType.Text = v.vehicleSystem.locationDeterminationType;
                        txtdistanceDeterminationType.Text = v.vehicleSystem.distanceDeterminationType;
                        txtVehicleSystemName.Text = v.vehicleSystem.productName;
                        // Without a description only the version shows: description "" with
                        // version "2.1" gives "2.1", and description "Box" gives "Box v2.1". The
                        // software field below follows the same rule.
                        txtHardware.Text = String.Format(string.IsNullOrEmpty(v.vehicleSystem.hardwareDesc)
                            ? "{0}{1}"
                            : "{0} v{1}", v.vehicleSystem.hardwareDesc, v.vehicleSystem.hardwareVersion);
                        txtSoftware.Text = String.Format(string.IsNullOrEmpty(v.vehicleSystem.softwareDesc)
                            ? "{0}{1}" : "{0} v{1}", v.vehicleSystem.softwareDesc, v.vehicleSystem.softwareVersion);
                        txtFirmwareVersion.Text = v.vehicleSystem.firmwareVersion;
                        txtQualityMarkNr.Text = v.vehicleSystem.qualityMarkNr;
                        txtqualityMarkCertNr.Text = v.vehicleSystem.qualityMarkCertNr;

                    }
                    else
                    {
                        txtlocationDeterminationType.Text = txtdistanceDeterminationType.Text = txtVehicleSystemName.Text = "";
                        txtHardware.Text = txtSoftware.Text = txtFirmwareVersion.Text = "";
                        txtQualityMarkNr.Text = txtqualityMarkCertNr.Text = "";
                    }
                    break;

                }
                i++;
            }
        }



        /// <summary>
        /// Copies the trip counts and distance totals from the XarDoc into the read-only fields.
        /// </summary>
        public void populateTripTotalFields()
        {
            txtNrBusiness.Text = xarDoc.nrBusinessTrips.ToString();
            txtnrPrivate.Text = xarDoc.nrPrivateTrips.ToString();
            txtNrCommute.Text = xarDoc.nrCommuteTrips.ToString();
            txtNrMixed.Text = xarDoc.nrMixedTrips.ToString();
            // The "#.##" format keeps at most two decimals and no leading zero: 0 shows as an
            // empty box, 0.5 as ".5" and 12.346 as "12.35".
            txtTotalPrivate.Text = xarDoc.totalPrivateKm.ToString("#.##");
            txtTotalBusiness.Text = xarDoc.totalBusinessKm.ToString("#.##");
            txtTotalCommute.Text = xarDoc.totalCommuteKm.ToString("#.##");

        }

        /// <summary>
        /// Binds the grid straight to the trip table instead of tripBindingSource, so the
        /// hasHistory filter that populateTripChangedGrids puts on that binding source does not
        /// hide rows here.
        /// </summary>
        public void populateTripGrid()
        {
            xarDoc.GetTrips(ref tripDataSet);
            this.grdTripData.DataSource = tripDataSet.trip;
            this.grdTripData.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        
        }

        /// <summary>
        /// Fills the change-history tab: trips that have history in grdTripChanged and, in
        /// grdTripHist, the history rows of the trip selected there.
        /// </summary>
        public void populateTripChangedGrids()
        {
            xarDoc.GetTrips(ref tripDataSet);

            // Relations are cleared first because adding a second relation named "trip_Hist" to
            // the same data set throws; this also removes any other relation the data set held.
            tripDataSet.Relations.Clear();
            // This Add overload also creates constraints, so trip.tripID must be unique and each
            // tripHist.tripID must match a trip row, or the call throws.
            tripDataSet.Relations.Add("trip_Hist", tripDataSet.trip.tripIDColumn, tripDataSet.tripHist.tripIDColumn);

            this.grdTripData.DataSource = tripDataSet.trip;
            this.grdTripData.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);

            // Rebound because GetTrips may have put a new data set instance in the field.
            tripBindingSource.DataSource = tripDataSet;
            tripBindingSource.DataMember = "trip";
            
            grdTripChanged.DataSource = tripBindingSource;
            grdTripChanged.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);


            // Chaining the history source onto tripBindingSource through the relation name makes a
            // master-detail pair: moving the current row in grdTripChanged changes which history
            // rows are shown.
            tripHistBindingSource.DataSource = tripBindingSource;
            tripHistBindingSource.DataMember = "trip_Hist";
            // Only trips flagged as having history are listed. The history grid is bound through
            // the "trip_Hist" relation, so it shows the rows of the trip selected in
            // grdTripChanged. Under Mono a binding source bound to tripBindingSource without a
            // DataMember clears this filter, at once and whenever tripBindingSource resets. So the
            // filter is set after the join, and the designer's triptripHistBindingSource1, which
            // grdTripHist no longer uses, is let go first.
            triptripHistBindingSource1.DataSource = null;
            tripBindingSource.Filter = "hasHistory = true";
            grdTripHist.DataSource = tripHistBindingSource;
            grdTripHist.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        }

        /// <summary>
        /// Runs only when the bar's Value differs from the shown position. The clamp keeps the
        /// position inside the list: with 3 drivers, a Value of 4 becomes Min(2, 4) = 2.
        /// </summary>
        private void scrlDrivers_Scroll(object sender, ScrollEventArgs e)
        {
            if (xarDoc == null)
                return;

            if (currDriver != scrlDrivers.Value)
            {
                currDriver = Math.Max(0, Math.Min(xarDoc.drivers.Count - 1, scrlDrivers.Value));
                ShowCurrentDriver(currDriver);
            }
        }

        /// <summary>
        /// Same as scrlDrivers_Scroll, for vehicles.
        /// </summary>
        private void scrlVehicles_Scroll(object sender, ScrollEventArgs e)
        {
            if (xarDoc == null)
                return;

            if (currVehicle != scrlVehicles.Value)
            {
                currVehicle = Math.Max(0, Math.Min(xarDoc.vehicles.Count - 1, scrlVehicles.Value));
                ShowCurrentVehicle(currVehicle);
            }
        }

        /// <summary>
        /// Stores the check box state as the select flag of the driver at currDriver, found by
        /// walking in the same order ShowCurrentDriver uses. It also runs when ShowCurrentDriver
        /// sets Checked, which writes back the flag just read.
        /// </summary>
        private void chkDriver_CheckedChanged(object sender, EventArgs e)
        {
            if (xarDoc == null)
                return;

            int i = 0;
            foreach (Driver d in xarDoc.drivers.Values)
            {
                if (i == currDriver) d.select = chkDriver.Checked;
                i++;
            }
        }

        /// <summary>
        /// Stores the check box state as the select flag of the vehicle at currVehicle, found by
        /// the same positional walk as ShowCurrentVehicle.
        /// </summary>
        private void chkVehicle_CheckedChanged(object sender, EventArgs e)
        {
            if (xarDoc == null)
                return;

            int i = 0;
            foreach (Vehicle v in xarDoc.vehicles.Values)
            {
                if (i == currVehicle) v.select = chkVehicle.Checked;
                i++;
            }
        }

        /// <summary>
        /// Refreshes the newly selected tab using the current filter controls.
        /// </summary>
        private void tabDataViewer_Selected(object sender, TabControlEventArgs e)
        {
            if (e.Action == TabControlAction.Selected)
                btnView_Click(null, null);
        }

        /// <summary>
        /// Does nothing without a loaded file or without errors. Otherwise it offers to save all
        /// errors to a text file and then shows them in a box only when there are fewer than 5:
        /// with 4 errors both happen, with 5 or more they can only be saved.
        /// </summary>
        private void lblXarFileName_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            if (xarDoc == null)
                return;
            
            if (xarDoc.ValidationErrors.Count > 0)
            {
                foreach (string s in xarDoc.ValidationErrors)
                {
                    // Argument 1 is used twice, so each error, prefixed with "** ", is followed by
                    // a blank line.
                    sb.AppendFormat("** {0}{1}{1}", s, Environment.NewLine);

                }
                // Cancelling the save dialog skips the write but still allows the message box
                // below.
                DialogResult dlgResult = dlgSave.ShowDialog(this);
                if (dlgResult == DialogResult.OK)
                {
                    File.WriteAllText(dlgSave.FileName, sb.ToString());
                }
                if (xarDoc.ValidationErrors.Count < 5)
                    MessageBox.Show(sb.ToString(),
                        String.Format("{0} Validatie errors", xarDoc.ValidationErrors.Count),
                        MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);


            }

        }
    }

}
