/*
 * Checks validation of routing-table rows and names through their string indexers, which return
 * the error text or null, and through HasErrors. It also checks how a played output is labelled
 * and how discovery records are read.
 */
using WindGUIv4.UTILITIES;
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

            // 16 is the upper bound of the range and clears the earlier error.
            row.dgStopChn = "16";
            Assert.Null(row["dgStopChn"]);
            Assert.False(row.HasErrors);
        }

        [Fact]
        public void ACopiedRowKeepsItsErrorsAndChangesToItself()
        {
            ruleDataGrid row = new ruleDataGrid(true);
            int raised = 0;
            row.PropertyChanged += (sender, e) => raised++;
            // The copy is made before the edit and must share neither the original's errors nor
            // its PropertyChanged subscribers, so the handler on row counts nothing.
            ruleDataGrid copy = row.copy();
            copy.dgStopChn = "17";

            Assert.NotNull(copy["dgStopChn"]);
            Assert.True(copy.HasErrors);
            Assert.False(row.HasErrors);
            Assert.Equal(0, raised);
        }

        [Fact]
        public void BanksTranspositionCommentAndUnreadableNumbers()
        {
            ruleDataGrid row = new ruleDataGrid(true);
            row.dgStartBank = "c";
            row.dgEndBank = "I";
            row.dgTransposition = "-97";
            row.dgComment = new string('x', 19);
            // Text that is no number is reported with the same range message as an out-of-range
            // note.
            row.dgStopNote = "abc";

            Assert.Equal("C", row.dgStartBank);
            Assert.Null(row["dgStartBank"]);
            Assert.Equal("Die Startbank muss zwischen A-H liegen!", row["dgEndBank"]);
            Assert.Equal("Die Transposition muss zwischen -96 und +96 liegen", row["dgTransposition"]);
            Assert.Equal("Das Kommentar darf nicht länger als 20 Zeichen lang sein!", row["dgComment"]);
            Assert.Equal("Die Stop-Note muss zwischen 0-127 liegen!", row["dgStopNote"]);
            // A leading plus sign is accepted.
            row.dgTransposition = "+12";
            Assert.Null(row["dgTransposition"]);
        }

        [Fact]
        public void NamesWithSpacesAreKeptAndSpecialCharactersRefused()
        {
            // The space is replaced by an underscore and the name still counts as correct, while ß
            // is refused.
            classText name = new classText("Haupt werk");
            Assert.Null(name["Text"]);
            Assert.Equal("Haupt_werk", name.Text);
            Assert.True(name.IsCorrect);

            name.Text = "Oberwerk\u00df";
            Assert.Equal("Keine Sonderzeichen", name["Text"]);
            Assert.False(name.IsCorrect);
        }

        [Fact]
        public void PlayedOutputIsShownWithTheModeOfItsBank()
        {
            modus modes = new modus();
            modes.B = EMODUS.E_MDYNAMIC;
            velo played = new velo(modes);

            // The letter in parentheses is the one expected for bank B's mode, here D for
            // E_MDYNAMIC.
            played.playedPipe = 13;

            Assert.Equal("B2 (D)", played.ActiveOutShort);
        }

        [Fact]
        public void DiscoveryRecordsOfUnknownModulesAndShortRecords()
        {
            string record = "WI_FW_2_2_12".PadRight(18, '\0') + "\u007f\u0000\u0000\u0009Chor";
            IpGridData unknown = new IpGridData(record);
            Assert.Equal("Unknown", unknown.HexMode);
            Assert.Equal("127.0.0.9", unknown.IpModulInfo);
            Assert.Equal("Chor", unknown.ModulnameInfo);

            // A seven-character record is expected to give an empty address rather than throw.
            IpGridData broken = new IpGridData("\u0008\u0001WI_FW");
            Assert.Equal("", broken.IpModulInfo);
        }
    }
}
