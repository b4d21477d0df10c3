/*
 * Checks how XarDoc reads the header, vehicles and drivers, lists schema errors and checks the
 * signature on the sample files, and what the ShallowValue extension returns for an XElement.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace AldaLia.XarViewer.Tests
{
    public class XarDocTests
    {
        [Fact]
        public void SampleOpensWithHeaderVehiclesAndDrivers()
        {
            var doc = new XarDoc(Samples.Valid);

            Assert.True(doc.Validate());
            Assert.Empty(doc.ValidationErrors);
            Assert.Equal("1.2", doc.xarHeader.fileFormatVersion);
            Assert.Equal(new DateTime(2026, 1, 31, 23, 59, 59), doc.xarHeader.reportingEndDateTime);
            Assert.Equal(new[] { "V1", "V2" }, doc.vehicles.Keys.ToArray());
            Assert.Equal("grijs", doc.vehicles["V2"].vehicleRegistrationType);
            Assert.Equal("TripBox", doc.vehicles["V2"].vehicleSystem.productName);
            Assert.Equal("CERT-2026-17", doc.vehicles["V1"].vehicleSystem.qualityMarkCertNr);
            Assert.Equal("Werknemer", doc.drivers["D1"].fiscalStatusCode);
            Assert.Equal("Kerkstraat", doc.drivers["D1"].streetname);
        }

        [Fact]
        public void ValidateListsEverySchemaError()
        {
            var doc = new XarDoc(Samples.Invalid);

            Assert.False(doc.Validate());
            // Validate collects every schema error instead of stopping at the first, and the
            // header is still read from the invalid file.
            Assert.Equal(2, doc.ValidationErrors.Count);
            Assert.Contains("vehicleRegistrationType", doc.ValidationErrors[0]);
            Assert.Contains("kleur", doc.ValidationErrors[1]);
            Assert.Equal("RRS", doc.xarHeader.fileFormat);
        }

        [Fact]
        public void SignatureIsValidOnlyForTheIntactSignedFile()
        {
            // Changing a single trip distance is enough to make the signature check fail.
            string changed = Samples.Variant("changed", d => Samples.Trip(d, "T1").Element(Samples.Rrs + "tripDistance").Value = "46");

            Assert.True(new XarDoc(Samples.Valid).CheckSignature());
            Assert.False(new XarDoc(changed).CheckSignature());
            Assert.False(new XarDoc(Samples.Invalid).CheckSignature());
        }

        [Fact]
        public void ShallowValueIsThePlainTextOfTheDirectTextAndCData()
        {
            // Only the element's own text and CDATA count, unescaped; the child element's text
            // "niet" is left out.
            var element = new XElement("a", "x & y", new XElement("b", "niet"), new XCData("<z>"));

            Assert.Equal("x & y<z>", element.ShallowValue());
        }
    }
}
