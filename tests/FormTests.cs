using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AldaLia.XarViewer.Tests
{
    public class FormTests
    {
        [Fact]
        public void FormIsCreatedWithItsResources()
        {
            using (var form = new frmMain())
            {
                Assert.Equal("XarViewer - ritregistratie auditbestand", form.Text);
                Assert.Equal("Openen...", form.Controls.Find("btnOpen", true).Single().Text);
                Assert.NotNull(((PictureBox)form.Controls.Find("pictureBox1", true).Single()).Image);
                var selection = (ComboBox)form.Controls.Find("cmbPostcodeSelection", true).Single();
                Assert.Equal(new object[] { "vertrek", "aankomst", "beide" }, selection.Items.Cast<object>());
            }
        }
    }
}
