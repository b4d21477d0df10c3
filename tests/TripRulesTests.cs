/*
 * Checks the audit texts, trip types and filters built from the sample file. Each test opens the
 * valid sample or a variant with edited trip elements, builds a TripsDataSet through Samples.Trips
 * and reads either the audittext column or the IDs that pass the filter. Audit messages build up
 * in one string in a fixed order, and each one except the odometer-sum message ends in a newline.
 * Filter settings stay on the XarDoc, so each SetFilter in a test changes the result of the
 * previous ones.
 */
using System;
using System.Xml.Linq;
using Xunit;

namespace AldaLia.XarViewer.Tests
{
    /// <summary>
    /// The audit checks and trip types of GetTrips and the filters of FilterTrips.
    /// </summary>
    public class TripRulesTests
    {
        private static string Audit(TripsDataSet dsTrips, string tripID)
        {
            // The ID is placed inside a Select filter expression, so it must not contain a quote.
            // Index 0 assumes the trip exists.
            return (string)dsTrips.trip.Select("tripID = '" + tripID + "'")[0]["audittext"];
        }

        private static void Set(XDocument doc, string tripID, string element, string value)
        {
            XElement trip = Samples.Trip(doc, tripID);
            // A missing element is inserted just before tripType rather than appended at the end
            // of the trip.
            if (trip.Element(Samples.Rrs + element) == null)
                trip.Element(Samples.Rrs + "tripType").AddBeforeSelf(new XElement(Samples.Rrs + element, value));
            else
                trip.Element(Samples.Rrs + element).Value = value;
        }

        [Fact]
        public void OdometerGapIsFlaggedOnlyWithEveryTripTypeShown()
        {
            XarDoc doc = Samples.Open(Samples.Valid);
            Assert.Equal("Begin en eindstand KM teller sluiten niet aan.\n", Audit(Samples.Trips(doc), "T6"));
            Assert.Equal("", Audit(Samples.Trips(doc), "T5"));

            // Once a trip type is hidden, the same gap on T6 must no longer be reported.
            doc.SetFilter(XarDoc.FilterSetting.prive, false);
            Assert.Equal("", Audit(Samples.Trips(doc), "T6"));
        }

        [Fact]
        public void TripDistanceMustMatchTheOdometersWithinOneKmExceptForCorrections()
        {
            string path = Samples.Variant("distance", d =>
            {
                // T1's new distance must still pass the check, while T2's must fail it. T5 is a
                // correction, so its changed distance is not checked.
                Set(d, "T1", "tripDistance", "46");
                Set(d, "T1", "businessDistance", "46");
                Set(d, "T2", "tripDistance", "22");
                Set(d, "T2", "privateDistance", "22");
                Set(d, "T5", "tripDistance", "30");
                // With its end odometer removed, T7 must load with endodo 0 instead of failing.
                Samples.Trip(d, "T7").Element(Samples.Rrs + "end").Element(Samples.Rrs + "odo").Remove();
            });
            TripsDataSet dsTrips = Samples.Trips(Samples.Open(path));

            Assert.Equal("", Audit(dsTrips, "T1"));
            Assert.Equal("Beginstand KM teller + Ritafstand is ongelijk aan eindstand KM teller.", Audit(dsTrips, "T2"));
            Assert.Equal("", Audit(dsTrips, "T5"));
            Assert.Equal(0, dsTrips.trip.Select("tripID = 'T7'")[0]["endodo"]);
        }

        [Fact]
        public void DistanceSplitIsCheckedForEachTripType()
        {
            string path = Samples.Variant("split", d =>
            {
                // Each edit breaks one split rule: private km on a business trip (T1), business km
                // on a private trip (T2), commute km unequal to the total (T3), and on the mixed
                // trip T4 both a wrong private-plus-business sum and nonzero commute km, reported
                // in that order.
                Set(d, "T1", "privateDistance", "5");
                Set(d, "T2", "businessDistance", "3");
                Set(d, "T3", "commuteDistance", "20");
                Set(d, "T4", "businessDistance", "49");
                Set(d, "T4", "commuteDistance", "1");
            });
            TripsDataSet dsTrips = Samples.Trips(Samples.Open(path));

            Assert.Equal("Aantal prive KMs niet gelijk aan 0.\n", Audit(dsTrips, "T1"));
            Assert.Equal("Aantal zakelijke KMs niet gelijk aan 0.\n", Audit(dsTrips, "T2"));
            Assert.Equal("Aantal woon/werk KMs niet gelijk aan totaal.\n", Audit(dsTrips, "T3"));
            Assert.Equal("Aantal prive + zakelijke KMs niet gelijk aan totaal.\nAantal woon/werk KMs niet gelijk aan 0.\n", Audit(dsTrips, "T4"));
        }

        [Fact]
        public void UnknownDriverIsFlaggedOnPrivateTripsOnly()
        {
            string path = Samples.Variant("driver", d =>
            {
                // D9 is not a driver in the sample, so the name shows "Onbekend"; only the private
                // trip T2 gets the message.
                Set(d, "T1", "driverID", "D9");
                Set(d, "T2", "driverID", "D9");
            });
            TripsDataSet dsTrips = Samples.Trips(Samples.Open(path));

            Assert.Equal("Onbekend", dsTrips.trip.Rows[0]["driver"]);
            Assert.Equal("", Audit(dsTrips, "T1"));
            Assert.Equal("Onbekende bestuurder bij priverit.\n", Audit(dsTrips, "T2"));
        }

        [Fact]
        public void TripTypeFollowsTheIndicatorsExceptForCorrections()
        {
            string path = Samples.Variant("types", d =>
            {
                // T3's changed tripType makes it woonwerk, while T5 stays correctie despite its
                // mixed indicator. The counters are read after Samples.Trips has built the trips.
                Set(d, "T3", "tripType", "1");
                Set(d, "T5", "tripMixedIndicator", "1");
            });
            XarDoc doc = Samples.Open(path);
            TripsDataSet dsTrips = Samples.Trips(doc);

            Assert.Equal(new object[] { "zakelijk", "prive", "woonwerk", "gemengd", "correctie", "zakelijk", "prive" },
                Array.ConvertAll(dsTrips.trip.Select(), r => r["tripType"]));
            Assert.Equal(2, doc.nrPrivateTrips);
            Assert.Equal(1, doc.nrCommuteTrips);
            Assert.Equal(1, doc.nrMixedTrips);
        }

        [Fact]
        public void FilterTakesTheTripTypesAndThePeriod()
        {
            XarDoc doc = Samples.Open(Samples.Valid);
            // Hiding business and correction trips drops T1, T5 and T6.
            doc.SetFilter(XarDoc.FilterSetting.zakelijk, false);
            doc.SetFilter(XarDoc.FilterSetting.correctie, false);
            Assert.Equal(new[] { "T2", "T3", "T4", "T7" }, Samples.TripIDs(doc));

            // Setting a start of period narrows the remaining four trips to T4 and T7.
            doc.SetFilter(XarDoc.FilterSetting.van, new DateTime(2026, 1, 8));
            Assert.Equal(new[] { "T4", "T7" }, Samples.TripIDs(doc));
        }

        [Fact]
        public void FilterTakesAPostcodePrefixOfTwoOrMoreCharacters()
        {
            XarDoc doc = Samples.Open(Samples.Valid);
            doc.SetFilter(XarDoc.FilterSetting.postcode, "35");
            Assert.Equal(new[] { "T1", "T3", "T4", "T5", "T7" }, Samples.TripIDs(doc));

            // Index 1 matches the prefix against one address only and leaves 3 of the 5 trips.
            // Index 2 with "38" gives a different set.
            doc.SetFilter(XarDoc.FilterSetting.postcodeselection, 1);
            Assert.Equal(new[] { "T3", "T5", "T7" }, Samples.TripIDs(doc));

            doc.SetFilter(XarDoc.FilterSetting.postcodeselection, 2);
            doc.SetFilter(XarDoc.FilterSetting.postcode, "38");
            Assert.Equal(new[] { "T1", "T2", "T5", "T7" }, Samples.TripIDs(doc));

            // A one-character prefix is ignored, so all seven trips pass.
            doc.SetFilter(XarDoc.FilterSetting.postcode, "1");
            Assert.Equal(7, Samples.TripIDs(doc).Length);
        }

        [Fact]
        public void FilterTakesTheSelectedDriversUnlessAllAreSelected()
        {
            XarDoc doc = Samples.Open(Samples.Valid);
            doc.drivers["D2"].select = true;
            Assert.Equal(new[] { "T4", "T6", "T7" }, Samples.TripIDs(doc));

            // With both drivers selected the driver filter no longer applies, so all seven trips
            // pass again.
            doc.drivers["D1"].select = true;
            Assert.Equal(7, Samples.TripIDs(doc).Length);
        }
    }
}
