/*
 * Checks that ModulViewModel copies one pipe's settings and pastes them to a single pipe or to a
 * bank of twelve, and that the module ends up holding what the view model's list shows. Each test
 * joins a view model to a Module and fills _parameterList. It points _network.CurrentPipe at the
 * source and runs the copy command, then moves CurrentPipe to each target and runs a paste or
 * calibration command. The writes arrive asynchronously, so each test first waits on the last pipe
 * the last command touches. It then reads module.State.PipeParameters, with one row per pipe and
 * columns in the order Values uses.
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
    public class ViewModelPipeTests
    {
        /// <summary>A pipe set in the stand-in's order: Ai Ti Ar Tr As Ts Ad Td Stak Repi VelMin VelMax Ramp Damp.</summary>
        static int[] Values(paramDataSet p)
        {
            // Ramp and damp go in at 12 and 13 as ints, so the result compares directly with a row
            // of PipeParameters.
            return new[] { p.pdAi, p.pdTi, p.pdAr, p.pdTr, p.pdAs, p.pdTs, p.pdAd, p.pdTd, p.pdStak, p.pdRepi,
                           p.pdVelMin, p.pdVelMax, (int)p.pdRamp, (int)p.pdDamp };
        }

        /// <summary>
        /// Takes fourteen values in the same order as Values; fewer than fourteen throws
        /// IndexOutOfRangeException.
        /// </summary>
        static void Set(paramDataSet p, params int[] v)
        {
            p.pdAi = v[0]; p.pdTi = v[1]; p.pdAr = v[2]; p.pdTr = v[3]; p.pdAs = v[4]; p.pdTs = v[5]; p.pdAd = v[6];
            p.pdTd = v[7]; p.pdStak = v[8]; p.pdRepi = v[9]; p.pdVelMin = v[10]; p.pdVelMax = v[11];
            p.pdRamp = (EDYNAMIC)v[12]; p.pdDamp = (EDYNAMIC)v[13];
        }

        /// <summary>
        /// Both firmware cases expect the same rows, so these fields come out alike whether or not
        /// extended parameters are on.
        /// </summary>
        [Theory]
        [InlineData("WI_FW_2_2_12", true)]
        [InlineData("WI_FW_2_0_9", false)]
        public void PipeSettingsPastedToAPipeAndABankReachTheModule(string firmware, bool extended)
        {
            using (Module module = new Module(firmware: firmware))
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                vm.HasExtendedParameters = extended;
                vm._modus.A = EMODUS.E_MDYNAMIC;
                vm._modus.B = EMODUS.E_MDYNAMIC;
                // Called after both modes are dynamic, so the visibility it sets hides Ts, which
                // the pastes then write as 0.
                vm.changeVisibilityBasedOnModus();
                Set(vm._parameterList[2], 500, 180, 600, 170, 700, 160, 800, 150, 40, 50, 10, 100, 1, 5);
                // Pipe 20 gets its own ramp, so the bank paste can be seen keeping it.
                vm._parameterList[20].pdRamp = EDYNAMIC.E_DINDELAY;
                vm._data._network.CurrentPipe = 2;
                vm.ExecuteCmdCopyParams(null);
                // Once a copy exists, the paste commands are enabled.
                Assert.True(vm.CanExecuteCmdCopyTo(null));

                // With B off, the single-pipe paste skips the velocity pair, so pipe 5 gets 0 for
                // VelMin and VelMax.
                vm._copySettings.CopySelect.B = false;
                vm._data._network.CurrentPipe = 5;
                vm.ExecuteCmdCopyToSinglePipe(null);
                vm._copySettings.CopySelect.B = true;
                // With D off, ramp and damp stay out of the bank paste; pipe 14 lies in the bank
                // of pipes 12 to 23, and all of them receive the values.
                vm._copySettings.CopySelect.D = false;
                vm._data._network.CurrentPipe = 14;
                vm.ExecuteCmdCopyToBank(null);

                int[][] pipes = module.State.PipeParameters;
                // Pipe 23 ends the bank, so the test waits for its pasted Ai before reading any
                // row.
                Module.WaitFor(() => pipes[23][0] == 500);
                // Ts is hidden in the dynamic mode, velocity (pipe 5) and ramp/damp (bank B) were left out.
                Assert.Equal(new[] { 500, 180, 600, 170, 700, 0, 800, 150, 40, 50, 0, 0, 1, 5 }, pipes[5]);
                Assert.Equal(new[] { 500, 180, 600, 170, 700, 0, 800, 150, 40, 50, 10, 100, 2, 3 }, pipes[20]);
                // Pipe 5 and the whole bank read the same in the view model as in the module, so
                // the list records what was sent.
                foreach (int pipe in new[] { 5 }.Concat(Enumerable.Range(12, 12)))
                    Assert.Equal(Values(vm._parameterList[pipe]), pipes[pipe]);
                // Pipe 21 is a bank pipe whose ramp was never set, and it keeps 0.
                Assert.Equal(0, pipes[21][12]);
                // The source pipe still has ramp 1 and damp 5 after both pastes.
                Assert.Equal(new[] { 1, 5 }, Values(vm._parameterList[2]).Skip(12));
            }
        }

        [Fact]
        public void StaccatoAndRepetitionFollowTheToneForTheWholeBank()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                int[][] pipes = module.State.PipeParameters;
                vm._data._network.CurrentPipe = 30;
                // Tone 61 on pipe 30 writes Stak 68 and Repi 80 into columns 8 and 9 of every pipe
                // from 24 to 35, the bank that holds pipe 30.
                vm._calibrationTon = 61;
                vm.ExecuteCmdCalibSetRepStak(null);
                Module.WaitFor(() => pipes[35][9] == 80);
                Assert.All(Enumerable.Range(24, 12), p => Assert.Equal(new[] { 68, 80 }, pipes[p].Skip(8).Take(2)));
                // Pipes 23 and 36, just outside that bank, stay at 0.
                Assert.Equal(0, pipes[23][8]);
                Assert.Equal(0, pipes[36][8]);

                // A second tone rewrites the same bank; at 195, both values come out as 200.
                vm._calibrationTon = 195;
                vm.ExecuteCmdCalibSetRepStak(null);
                Module.WaitFor(() => pipes[35][9] == 200);
                Assert.Equal(new[] { 200, 200 }, pipes[24].Skip(8).Take(2));
            }
        }

        [Fact]
        public void ChirpPointAndInitialParametersArePastedToAPipeAndABank()
        {
            using (Module module = new Module())
            {
                ModulViewModel vm = ViewModelRoutingTests.Join(module);
                int[][] pipes = module.State.PipeParameters;
                // Only Ai, Ti and Ar are set, the three columns that the chirp and
                // initial-parameter commands write.
                vm._parameterList[3].pdTi = 120;
                vm._parameterList[3].pdAi = 400;
                vm._parameterList[3].pdAr = 650;
                vm._data._network.CurrentPipe = 3;
                vm.ExecuteCmdCopyParams(null);

                vm._data._network.CurrentPipe = 7;
                // The chirp commands paste Ai, Ti and Ar from the copy, first to pipe 7 alone and
                // then to pipe 40's bank, pipes 36 to 47.
                vm.ExecuteCmdCalibSetChirpSingle(null);
                vm._data._network.CurrentPipe = 40;
                vm.ExecuteCmdCalibSetChirpBank(null);
                vm._data._network.CurrentPipe = 50;
                // The initial-parameter commands paste Ai and Ti but give Ar 1023, first to pipe
                // 50 alone and then to pipe 70's bank, pipes 60 to 71.
                vm.ExecuteCmdCalibSetIParamSingle(null);
                vm._data._network.CurrentPipe = 70;
                vm.ExecuteCmdCalibSetIParamBank(null);

                // Pipe 71 ends the last bank written, so its Ai is waited on before anything is
                // read.
                Module.WaitFor(() => pipes[71][0] == 400);
                int[] chirp = { 400, 120, 650 }, initial = { 400, 120, 1023 };
                foreach (int p in new[] { 7, 36, 47 })
                    Assert.Equal(chirp, new[] { pipes[p][0], pipes[p][1], pipes[p][2] });
                foreach (int p in new[] { 50, 60, 71 })
                    Assert.Equal(initial, new[] { pipes[p][0], pipes[p][1], pipes[p][2] });
                // Pipes 8 and 72 lie next to the targets and keep 1023 in Ai.
                Assert.Equal(1023, pipes[8][0]);
                Assert.Equal(1023, pipes[72][0]);
                // The bank paste also updates the view model's own list.
                Assert.Equal(650, vm._parameterList[36].pdAr);
            }
        }
    }
}
