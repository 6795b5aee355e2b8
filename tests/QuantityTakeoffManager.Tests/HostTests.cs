/*
 * Drives the host window as a user would. The host loads the assembly containing
 * QuantityTakeoffManagerForm and opens both test drawings, RunCommand types the command, and the
 * tests inspect the takeoff window that opens. They check the alignment list built from the active
 * drawing, and that switching the host's drawing rebuilds that list.
 */
using System.Linq;
using System.Windows.Forms;
using Civil3DHost;
using Xunit;

namespace QuantityTakeoffManager.Tests
{
    public class HostTests
    {
        private static string[] AlignmentItems(Form form) =>
            TestSupport.Find<ComboBox>(form, "comboBoxAlignments").Items.Cast<string>().ToArray();

        /// <summary>Types the command in the host and returns the window it opened.</summary>
        private static QuantityTakeoffManagerForm RunCommand(HostForm host)
        {
            host.RunCommand("quantitytakeoffmanager");
            // The last open form of that type is taken, so a window from an earlier run of the
            // command is not picked.
            return Application.OpenForms.OfType<QuantityTakeoffManagerForm>().Last();
        }

        /// <summary>Starts the host on the two test drawings.</summary>
        private static HostForm StartHost() => new HostForm(typeof(QuantityTakeoffManagerForm).Assembly.Location,
            new[] { TestSupport.DrawingPath("TestRoad.xml"), TestSupport.DrawingPath("TestRoadXref.xml") });

        [Fact]
        public void CommandOpensWindowWithAllAndTheDrawingsAlignments()
        {
            using (HostForm host = StartHost())
            using (QuantityTakeoffManagerForm form = RunCommand(host))
            {
                Assert.True(form.Visible);
                Assert.Equal("Quantity Takeoff Manager", form.Text);
                // All comes first, followed by TestRoad's alignments.
                Assert.Equal(new[] { "All", "CL Main", "CL Side" }, AlignmentItems(form));
            }
        }

        [Fact]
        public void ActivatingAnotherDrawingRebuildsTheAlignmentList()
        {
            using (HostForm host = StartHost())
            {
                // Closed and run again: one activation still rebuilds the list once.
                RunCommand(host).Close();
                using (QuantityTakeoffManagerForm form = RunCommand(host))
                {
                    int rebuilds = 0;
                    // The counter is attached after the window has filled its list, so it counts
                    // only the changes caused by the activation below.
                    TestSupport.Find<ComboBox>(form, "comboBoxAlignments").SelectedIndexChanged += (sender, e) => rebuilds++;
                    // Index 1 is TestRoadXref, the second drawing passed to the host; its only
                    // alignment is UE North.
                    TestSupport.Find<ComboBox>(host, "comboBoxDrawings").SelectedIndex = 1;

                    Assert.Equal(new[] { "All", "UE North" }, AlignmentItems(form));
                    Assert.Equal(1, rebuilds);
                }
            }
        }
    }
}
