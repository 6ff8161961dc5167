using WindladenGUI.LOGIC;
using Xunit;

namespace WindTests
{
    public class RoutingRowTests
    {
        [Fact]
        public void StopChannelOutsideOneToSixteenIsReportedUntilCorrected()
        {
            ruleDataGrid row = new ruleDataGrid(true);
            row.dgStopChn = "17";

            Assert.Equal("Der Stop-Kanal muss zwischen 1-16 liegen!", row["dgStopChn"]);
            Assert.True(row.HasErrors);

            row.dgStopChn = "16";
            Assert.Null(row["dgStopChn"]);
            Assert.False(row.HasErrors);
        }
    }
}
