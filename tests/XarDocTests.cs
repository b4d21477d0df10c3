using System;
using System.IO;
using System.Linq;
using Xunit;

namespace AldaLia.XarViewer.Tests
{
    public class XarDocTests
    {
        internal static readonly string Sample = Path.Combine("samples", "Ritregistratie.xar");

        [Fact]
        public void SampleOpensWithHeaderVehiclesAndDrivers()
        {
            var doc = new XarDoc(Sample);

            Assert.True(doc.Validate());
            Assert.Empty(doc.ValidationErrors);
            Assert.Equal("1.2", doc.xarHeader.fileFormatVersion);
            Assert.Equal(new DateTime(2026, 1, 31, 23, 59, 59), doc.xarHeader.reportingEndDateTime);
            Assert.Equal(new[] { "V1", "V2" }, doc.vehicles.Keys.ToArray());
            Assert.Equal("grijs", doc.vehicles["V2"].vehicleRegistrationType);
            Assert.Equal("TripBox", doc.vehicles["V2"].vehicleSystem.productName);
            Assert.Equal("Werknemer", doc.drivers["D1"].fiscalStatusCode);
            Assert.Equal("Kerkstraat", doc.drivers["D1"].streetname);
        }
    }
}
