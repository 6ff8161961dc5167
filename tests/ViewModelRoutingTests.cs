/*
 * Tests how ModulViewModel builds, edits and uploads the routing table and sends solo and mute
 * masks. Each result is checked either in the Module's state or in the view model's own
 * collections. Join is shared with the pipe tests and wires a view model to a Module's WindNet.
 * Row builds one ruleDataGrid with fixed notes, first out and play mode, so a test sets only
 * channels, banks, transposition and comment. Commands are run directly through their Execute and
 * CanExecute methods. Tests that reach the module wait for a write to appear in
 * ModuleState.LastWrite before reading it.
 */
using System.Linq;
using WindGUIv4.LOGIC;
using WindGUIv4.UTILITIES;
using WindladenGUI.LOGIC;
using WindladeModule;
using Xunit;
using Code = ClassWindNet.EnumWind.eWindData;

namespace WindTests
{
    public class ViewModelRoutingTests
    {
        /// <summary>A ModulViewModel joined as UC_ModuleTab.InitData joins it, on the stand-in's link.</summary>
        internal static ModulViewModel Join(Module module, string address = "127.0.0.1")
        {
            // The view model gets a new logic here. isConnected is set by hand because module.Net
            // is already connected and the view model never runs connect itself.
            ModulViewModel vm = new ModulViewModel(address);
            vm._data = new logic();
            vm._NetWork = module.Net;
            vm._update.isConnected = true;
            return vm;
        }

        internal static ruleDataGrid Row(string stopChn, string recvChn, string startBank, string endBank, string transposition, string comment)
        {
            // Ports are left unset. Every row shares stop note 60, notes 36 to 96, first out 2 and
            // play mode 1.
            return new ruleDataGrid(true)
            {
                dgStopChn = stopChn, dgStopNote = "60", dgRecvChn = recvChn, dgStartNote = "36", dgEndNote = "96",
                dgStartBank = startBank, dgEndBank = endBank, dgFirstOut = "2", dgTransposition = transposition,
                dgPlayMode = "1", dgComment = comment
            };
        }

        /// <summary>
        /// Uses &amp; rather than &amp;&amp; so that all three indexers are read, even when one of
        /// them already reports an error.
        /// </summary>
        static bool TextsValid(ModulViewModel vm)
        {
            // The bindings read the "Text" error of each box, which sets IsCorrect.
            return vm._chestName["Text"] == null & vm._projectNo["Text"] == null & vm._routingVersion["Text"] == null;
        }

        [Fact]
        public void UploadSendsTheTableAndItsTextsToTheModule()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = Join(module);
                vm._extMidi.A = true;  // hex switch 8: the ports go out as entered
                vm._RoutingTable.Add(Row("1", "16", "A", "C", "-5", "Pedal"));
                // Ports are set only on the first row and come back unchanged as 3 and 63.
                vm._RoutingTable[0].dgStopPort = "3";
                vm._RoutingTable[0].dgRecvPort = "63";
                vm._RoutingTable.Add(Row("10", "2", "D", "H", "12", "Manual"));
                vm._projectNo.Text = "815";
                vm._routingVersion.Text = "3";
                vm._chestName.Text = "Hauptwerk";
                Assert.True(TextsValid(vm));
                // With valid texts and at least one row, the upload is enabled.
                Assert.True(vm.CanExecuteCmdIsRoutingUpload(null));

                vm.ExecuteCmdRouteUpload(null);

                // The upload counts as arrived once E_RULES_ALL_VALUES appears in LastWrite; the
                // texts and routes are read after that.
                Module.WaitFor(() => module.State.LastWrite.ContainsKey((int)Code.E_RULES_ALL_VALUES));
                ModuleState s = module.State;
                Assert.Equal(new[] { "815", "3", "Hauptwerk" }, new[] { s.ProjectNo, s.RoutingVersion, s.ChestName });
                Route first = s.Routes[0], second = s.Routes[1];
                // Channels are entered from 1 and sent from 0, so stop 1 becomes 0 and receive 16
                // becomes 15; the transposition -5 keeps its sign.
                Assert.Equal(new[] { 3, 0, 63, 15, -5 }, new[] { first.StopPort, first.StopChannel, first.RecvPort, first.RecvChannel, first.Transposition });
                // Banks arrive as single characters.
                Assert.Equal(new[] { 'A', 'C' }, new[] { first.StartBank, first.EndBank });
                Assert.Equal("Pedal", first.Comment);
                // In the second row, stop 10 and receive 2 become 9 and 1. Transposition 12, first
                // out 2 and play mode 1 pass through as entered.
                Assert.Equal(new[] { 9, 1, 12, 2, 1 }, new[] { second.StopChannel, second.RecvChannel, second.Transposition, second.FirstOut, second.PlayMode });
                Assert.Equal('H', second.EndBank);
                // Only two rows were sent, so the third route slot stays null.
                Assert.Null(s.Routes[2]);
                Assert.True(s.RoutingValid);
            }
        }

        [Fact]
        public void UploadStaysOffWithoutRowsOrWithASpecialCharacterInTheChestName()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = Join(module);
                Assert.True(TextsValid(vm));
                // With no rows, the upload is off even though every text is valid.
                Assert.False(vm.CanExecuteCmdIsRoutingUpload(null));

                vm._RoutingTable.Add(Row("1", "1", "A", "H", "0", "x"));
                Assert.True(vm.CanExecuteCmdIsRoutingUpload(null));
                // The special character ä gives the chest name a Text error, which turns the
                // upload off again.
                vm._chestName.Text = "Schwellwerk\u00e4";
                Assert.False(TextsValid(vm));
                Assert.False(vm.CanExecuteCmdIsRoutingUpload(null));
            }
        }

        [Fact]
        public void ShowingAndEditingAValidRowChangesNoCollection()
        {
            // No Module is used here; the test only watches the view model's collection events.
            ModulViewModel vm = new ModulViewModel("127.0.0.1");
            vm._RoutingTable.Add(Row("1", "1", "A", "H", "0", "x"));
            var names = new System.Collections.Generic.List<string>();
            int collectionChanges = 0;
            // ItemPropertyChanged reports changes inside rows, while CollectionChanged reports
            // adds, removals and resets.
            vm._RoutingTable.ItemPropertyChanged += (sender, e) => names.Add(e.PropertyName);
            vm._RoutingTable.CollectionChanged += (sender, e) => collectionChanges++;

            // The cells validate on showing: they read every field through the row's indexer.
            foreach (string field in new[] { "dgStopPort", "dgStopChn", "dgStopNote", "dgRecvPort", "dgRecvChn", "dgStartNote",
                "dgEndNote", "dgStartBank", "dgEndBank", "dgFirstOut", "dgTransposition", "dgPlayMode", "dgComment" })
                Assert.Null(vm._RoutingTable[0][field]);
            vm._RoutingTable[0].dgComment = "Pedal";

            // The edit raises the row's validity as "Grid Row Correct" alongside the field's own
            // name, yet the collection raises nothing.
            Assert.Contains("Grid Row Correct", names);
            Assert.Contains("dgComment", names);
            Assert.Equal(0, collectionChanges);
        }

        [Fact]
        public void CopyAddDuplicateAndDeleteCheckedRows()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = Join(module);
                for (int i = 0; i < 3; i++)
                    vm._RoutingTable.Add(Row((i + 1).ToString(), "1", "A", "H", "0", "r" + i));
                vm._RoutingTable[1].dgChecked = true;
                // Checking row 1 and then running the checkbox command enables the change
                // commands.
                vm.ExecuteCmdGridCheckBox(null);
                Assert.True(vm.CanExecuteCmdRouteChange(null));

                // Copy takes the checked row. Add and Duplicate each append an unchecked copy of
                // it, numbered on from the table as 4 and 5.
                vm.ExecuteCmdRouteCopy(null);
                Assert.True(vm.CanAddRoutings);
                vm.ExecuteCmdRouteAdd(null);
                vm.ExecuteCmdRouteDuplicate(null);
                Assert.Equal(new[] { "r0", "r1", "r2", "r1", "r1" }, vm._RoutingTable.Select(r => r.dgComment));
                Assert.Equal(new[] { "4", "5" }, vm._RoutingTable.Skip(3).Select(r => r.dgRoutingNumber));
                Assert.False(vm._RoutingTable[3].dgChecked);

                vm._RoutingTable[0].dgChecked = true;
                // Delete removes every checked row, here r0 and the first r1, and renumbers the
                // rest from 1.
                vm.ExecuteCmdRouteDelete(null);
                Assert.Equal(new[] { "r2", "r1", "r1" }, vm._RoutingTable.Select(r => r.dgComment));
                Assert.Equal(new[] { "1", "2", "3" }, vm._RoutingTable.Select(r => r.dgRoutingNumber));

                // The table holds 64 rows at most; a full table refuses more.
                vm._RoutingTable[0].dgChecked = true;
                vm.ExecuteCmdGridCheckBox(null);
                vm.ExecuteCmdRouteCopy(null);
                // Seventy adds on a table of three stop at 64 rows and refuse the rest. After
                // that, both CanAddRoutings and New are off.
                for (int i = 0; i < 70; i++)
                    vm.ExecuteCmdRouteAdd(null);
                Assert.Equal(64, vm._RoutingTable.Count);
                Assert.Equal("64", vm._RoutingTable[63].dgRoutingNumber);
                Assert.False(vm.CanAddRoutings);
                Assert.False(vm.CanExecuteCmdRouteNew(null));
            }
        }

        [Fact]
        public void SoloMuteAndOffReachTheModule()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = Join(module);
                // With 34 rows, route 33 falls in the upper mask, where route 32 is bit 0.
                for (int i = 0; i < 34; i++)
                    vm._RoutingTable.Add(Row("1", "1", "A", "H", "0", "r" + i));
                foreach (int i in new[] { 0, 2, 33 })
                    vm._RoutingTable[i].dgChecked = true;
                Write mask = null, active = null;
                // Uses & so that both TryGetValue calls run and fill both out variables every time
                // the lambda is polled.
                System.Func<bool> sent = () =>
                    module.State.LastWrite.TryGetValue((int)Code.E_RULES_MUTE_AND_SOLO, out mask) &
                    module.State.LastWrite.TryGetValue((int)Code.E_RULES_MUTE_AND_SOLO_ACTIVE, out active);

                vm._SoloMute.Selected = ESOLOMUTE.E_SOLO;
                vm.ExecuteCmdSoloMute(null);
                // Solo sets one bit for each checked route below 32: routes 0 and 2 give 1 + 4 =
                // 5.
                Module.WaitFor(() => sent() && mask.A == 5);
                Assert.Equal(2, mask.B);      // route 33 is bit 1 of the upper mask
                // Active's Pipe field holds 1 while solo is on.
                Module.WaitFor(() => sent() && active.Pipe == 1);

                vm._SoloMute.Selected = ESOLOMUTE.E_MUTE;
                vm.ExecuteCmdSoloMute(null);
                // Mute sends the complement, a bit for each unchecked route. In A that is ~5. In B
                // only routes 32 and 33 exist, so route 32 alone gives 1.
                Module.WaitFor(() => sent() && mask.A == ~5);
                Assert.Equal(1, mask.B);
                Assert.True(vm._update.isSoloMute);

                vm._SoloMute.Selected = ESOLOMUTE.E_DEACTIVE;
                vm.ExecuteCmdSoloMute(null);
                // Deactivating sends 0 as active and clears isSoloMute.
                Module.WaitFor(() => sent() && active.Pipe == 0);
                Assert.False(vm._update.isSoloMute);
            }
        }
    }
}
