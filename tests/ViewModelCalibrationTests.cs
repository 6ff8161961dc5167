using WindGUIv4.LOGIC;
using WindGUIv4.UTILITIES;
using WindladeModule;
using Xunit;
using Code = ClassWindNet.EnumWind.eWindData;

namespace WindTests
{
    public class ViewModelCalibrationTests
    {
        /// <summary>Waits for the last write of code to carry pipe field and value a.</summary>
        static void Expect(Module module, Code code, int pipe, int a = 0)
        {
            Write w = null;
            // Polls until the newest write for the code matches. An older matching write is
            // replaced as soon as a new one of that code arrives, so only the latest write counts.
            Module.WaitFor(() => module.State.LastWrite.TryGetValue((int)code, out w) && w.Pipe == pipe && w.A == a);
        }

        [Fact]
        public void ManualChirpAutoModeAndToneSwitchTheModule()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                // Pipe 17 is what the automatic chirp mode later sends as E_PIPE_NO.
                vm._data._network.CurrentPipe = 17;

                // The toggle's binding sets the status before its command runs.
                vm._update.calibrationChirpStatus = true;
                vm.ExecuteCmdCalibChirp(null);
                Expect(module, Code.E_CALIB_CHIRP_ACTIVE, 1);
                Expect(module, Code.E_RULES_SERVICE_ACTIVE, 1);
                // Switching the chirp on also uploads the service route into slot 63 and marks
                // routing active.
                Route service = module.State.Routes[63];
                Assert.Equal(new[] { 0, 127, 0, 36, 120, 1 }, new[] { service.StopChannel, service.StopNote, service.RecvChannel, service.StartNote, service.EndNote, service.FirstOut });
                Assert.Equal("service", service.Comment);
                Assert.True(vm._update.routingStatus);
                vm._update.calibrationChirpStatus = false;
                vm.ExecuteCmdCalibChirp(null);
                Expect(module, Code.E_CALIB_CHIRP_ACTIVE, 0);
                Expect(module, Code.E_RULES_SERVICE_ACTIVE, 0);

                vm._update.calibrationChirpAuto = true;
                vm.ExecuteCmdCalibChirpAutoMode(null);
                Expect(module, Code.E_CALIB_INTERACTIVE_ACTIVE, 1);
                Expect(module, Code.E_PIPE_NO, 17);
                vm._update.calibrationChirpAuto = false;
                vm.ExecuteCmdCalibChirpAutoMode(null);
                Expect(module, Code.E_CALIB_INTERACTIVE_ACTIVE, 0);

                vm._update.calibrationTonStatus = true;
                vm._update.calibMode = ECALIBTON.E_CALIBTONREPI;
                // A _calibrationTon of 100 is expected to reach the module as 25 in the value
                // field of both the pulse write and the pause write.
                vm._calibrationTon = 100;
                vm.ExecuteCmdCalibTon(null);
                Expect(module, Code.E_CALIB_REACT_PULSE_ACTIVE, 1, 25);
                vm._update.calibMode = ECALIBTON.E_CALIBTONPAUSE;
                // Changing the mode while the tone runs switches to the pause write with the same
                // value.
                vm.ExecuteCmdCalibTonMode(null);
                Expect(module, Code.E_CALIB_REACT_PAUSE_ACTIVE, 1, 25);
                vm._update.calibrationTonStatus = false;
                vm.ExecuteCmdCalibTon(null);
                Expect(module, Code.E_CALIB_REACT_PAUSE_ACTIVE, 0);
                Expect(module, Code.E_CALIB_REACT_PULSE_ACTIVE, 0);
            }
        }

        [Fact]
        public void DisconnectAndStopAllSwitchCalibrationAndSoloMuteOff()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                string disconnect = null;
                vm.CommandDisconnectEvent += (sender, e) => disconnect = e.PropertyName;
                vm._update.calibrationChirpStatus = true;
                vm.ExecuteCmdCalibChirp(null);
                // A one-row routing table is present while solo is switched on.
                vm._RoutingTable.Add(ViewModelRoutingTests.Row("1", "1", "A", "H", "0", "x"));
                vm._SoloMute.Selected = ESOLOMUTE.E_SOLO;
                vm.ExecuteCmdSoloMute(null);
                Expect(module, Code.E_RULES_MUTE_AND_SOLO_ACTIVE, 1);

                vm.StopAllCalibrations();
                Expect(module, Code.E_CALIB_CHIRP_ACTIVE, 0);
                Expect(module, Code.E_RULES_SERVICE_ACTIVE, 0);
                Expect(module, Code.E_CALIB_ALL_ACTIVE, 0);
                Expect(module, Code.E_RULES_MUTE_AND_SOLO_ACTIVE, 0);
                Assert.False(vm._update.calibrationChirpStatus || vm._update.isSoloMute);

                // Clearing the record means the next waits pass only on writes sent by the
                // disconnect, not on the zeros StopAllCalibrations already left.
                module.State.LastWrite.Clear();
                vm.ExecuteCmdDisConnect(null);
                Expect(module, Code.E_CALIB_CHIRP_ACTIVE, 0);
                Expect(module, Code.E_RULES_SERVICE_ACTIVE, 0);
                Expect(module, Code.E_CALIB_ALL_ACTIVE, 0);
                Expect(module, Code.E_RULES_MUTE_AND_SOLO_ACTIVE, 0);
                // The disconnect also raises CommandDisconnectEvent with the name DISCONNECT.
                Assert.Equal("DISCONNECT", disconnect);
            }
        }
    }
}
