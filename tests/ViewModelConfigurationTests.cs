/*
 * Checks that the configuration commands pack their settings into the module's words and that a
 * copied configuration lands on another module. Modes take four bits per bank from A to H, with A
 * lowest. The note-off and strict flags take one bit per bank.
 */
using System.Globalization;
using System.Threading;
using WindGUIv4.LOGIC;
using WindGUIv4.UTILITIES;
using WindladenGUI.LOGIC;
using WindladeModule;
using Xunit;
using Code = ClassWindNet.EnumWind.eWindData;

namespace WindTests
{
    public class ViewModelConfigurationTests
    {
        [Fact]
        public void ModesFlagsGlobalNotesOffAndMidiValuesReachTheModule()
        {
            // Hex switch 06 on both the module and the view model is what lets the MIDI values
            // through, as the next test shows for 08.
            using (Module module = new Module("06"))
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                ModuleState s = module.State;
                vm._modulHexSW = 6;
                vm._modus.A = EMODUS.E_MDYNAMIC;
                vm._modus.H = EMODUS.E_MSTATIC;
                vm.ExecuteCmdModus(null);
                vm._ano.A = true;
                vm._ano.H = true;
                vm.ExecuteCmdANO(null);
                vm._nOffS.B = true;
                vm.ExecuteCmdNoffStrict(null);
                vm._GlobalAllNotesOff.Selected = ERESETALLNOTESOFF.ACTIVE;
                vm.ExecuteCmdGlobalAllNotesOff(null);
                vm._uniDecoderMode.dgRecvChn = "3";
                vm._uniDecoderMode.dgStartNote = "40";
                vm._uniDecoderMode.dgPlayMode = "2";
                vm.ExecuteCmdMidiParameter(null);

                // Waits on the play mode set by the last command; the checks below assume the
                // earlier writes had arrived by then.
                Module.WaitFor(() => s.PlayMode == 2);
                // A dynamic gives 1 in the lowest field, and H static gives 4 in the top field,
                // shifted by 7 × 4 = 28.
                Assert.Equal(1 | 4 << 28, s.Modes);
                // Banks A and H set bits 0 and 7, so 1 + 128 = 129; bank B alone gives 2 for
                // strict.
                Assert.Equal(129, s.AllNotesOff);
                Assert.Equal(2, s.NoteStrict);
                Assert.True(s.GlobalAllNotesOff);
                // The grid's channel 3 arrives as 2, so the module counts channels from zero.
                Assert.Equal(2, s.MidiChannel);
                Assert.Equal(40, s.StartNote);

                vm._GlobalAllNotesOff.Selected = ERESETALLNOTESOFF.INACTIVE;
                vm.ExecuteCmdGlobalAllNotesOff(null);
                Module.WaitFor(() => !s.GlobalAllNotesOff);
            }
        }

        [Fact]
        public void MidiValuesGoOnlyToHexSwitchSix()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                vm._modulHexSW = 8;
                vm._uniDecoderMode.dgRecvChn = "5";
                vm.ExecuteCmdMidiParameter(null);
                // The all-notes-off write serves as a marker: once it has arrived, a MIDI channel
                // write sent before it would have been recorded too.
                vm.ExecuteCmdANO(null);

                Module.WaitFor(() => module.State.LastWrite.ContainsKey((int)Code.E_CONFIG_ALLNOTESOFF));
                Assert.False(module.State.LastWrite.ContainsKey((int)Code.E_CONFIG_MIDI_CHN));
            }
        }

        [Fact]
        public void TextsFollowTheUserInterfaceLanguage()
        {
            ModulViewModel vm = new ModulViewModel("127.0.0.1");
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            string text = null;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                vm.SetLanguageText(ref text, "Save", "Speichern");
                Assert.Equal("Speichern", text);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                vm.SetLanguageText(ref text, "Save", "Speichern");
                Assert.Equal("Save", text);
            }
            finally
            {
                // Restored so that the culture set here does not leak into later tests on this
                // thread.
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ConfigurationCopiedOnOneModuleIsInsertedOnAnother()
        {
            using (Module source = new Module())
            using (Module target = new Module("06", address: "127.0.0.2"))
            {
                ModulViewModel from = ViewModelRoutingTests.Join(source);
                ModulViewModel to = ViewModelRoutingTests.Join(target, "127.0.0.2");
                to._modulHexSW = 6;
                from._modus.B = EMODUS.E_MPERKUSSIV;
                from._ano.C = true;
                from._nOffS.D = true;
                from._uniDecoderMode.dgStartNote = "48";
                // Insert is unavailable before any configuration has been copied.
                Assert.False(to.CanExecuteCmdConfInsert(null));

                from.ExecuteCmdConfCopy(null);
                // MainWindow hands the copy to every module tab on EventCopyConfigurationPage.
                to._copyConfiguration.Modus = (modus)from._copyConfiguration.Modus.Clone();
                to._copyConfiguration.Thc = (thc)from._copyConfiguration.Thc.Clone();
                to._copyConfiguration.GlobalAllNotesOff = from._copyConfiguration.GlobalAllNotesOff.Clone();
                to._copyConfiguration.NoteOff = (boolProperty)from._copyConfiguration.NoteOff.Clone();
                to._copyConfiguration.NoteStrict = (boolProperty)from._copyConfiguration.NoteStrict.Clone();
                to._copyConfiguration.Parameter = (ruleDataGrid)from._copyConfiguration.Parameter.Clone();
                to._copyConfiguration.Copied = true;
                from._modus.B = EMODUS.E_MSTATIC;  // later edits on the source leave the copy alone
                from._ano.C = false;
                to.ExecuteCmdConfInsert(null);

                ModuleState s = target.State;
                Module.WaitFor(() => s.StartNote == 48);
                // Perkussiv on bank B sits in the second four-bit field, C's note-off bit gives 4,
                // and D's strict bit gives 8.
                Assert.Equal((int)EMODUS.E_MPERKUSSIV << 4, s.Modes);
                Assert.Equal(4, s.AllNotesOff);
                Assert.Equal(8, s.NoteStrict);
                // The copy itself writes nothing to the source module.
                Assert.Equal(0, source.State.Modes);

                // The insert leaves each module its own modes, and the played output shows the inserted one.
                to._modus.D = EMODUS.E_MVELOCITY;
                Assert.Equal(EMODUS.E_MSTANDARD, from._modus.D);
                to._velo.playedPipe = 12;
                // Pipe 12 is shown as bank B, marked P for the perkussiv mode that the insert
                // brought.
                Assert.Equal("B1 (P)", to._velo.ActiveOutShort);
            }
        }
    }
}
