/*
 * Exercises WindNet directly: connecting, reading and writing codes, closing the link three ways,
 * and finding modules through discovery. Most tests use a Module whose Net is already connected
 * and whose State shows what each write changed. Progress shows up in the status texts WindNet
 * raises, which Module.HasStatus checks. Sending and receiving run on WindNet's own tasks, so each
 * assertion comes after a Module.WaitFor on the last effect expected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClassWindNet;
using WindladenGUI.LOGIC;
using Xunit;
using Code = ClassWindNet.EnumWind.eWindData;

namespace WindTests
{
    public class WindNetTests
    {
        /// <summary>Sends one read and returns the reply (WindNet takes each read as one reply).</summary>
        static string Read(WindNet net, Code code)
        {
            string reply = null;
            net.dataTransfer(code, 'R', 0, 0, 0, 0, 10);
            // Polls hasDataRx until getData yields a reply; the assignment inside the lambda keeps
            // the reply that ended the wait.
            Module.WaitFor(() => (reply = net.hasDataRx() ? net.getData() : null) != null);
            return reply;
        }

        [Fact]
        public void ConnectReachesTheModuleOnItsSecondPortAndReadsItsReplies()
        {
            using (Module module = new Module("06", "WI_FW_2_0_9"))
            {
                Assert.True(module.Net.IsConnected);
                // A reply is "R", then the code as one character, then the payload: the hex switch
                // 06 here, and the firmware text ending in NUL.
                Assert.Equal("R" + (char)Code.E_HEX_SW + "06", Read(module.Net, Code.E_HEX_SW));
                Assert.Equal("R" + (char)Code.E_CONFIG_FIRMWARE + "WI_FW_2_0_9\0", Read(module.Net, Code.E_CONFIG_FIRMWARE));
                Assert.True(module.HasStatus("connection established"));
            }
        }

        [Fact]
        public void ConnectWithNothingListeningFails()
        {
            WindNet net = new WindNet();
            List<string> status = new List<string>();
            net.StatusAlert += (sender, e) => status.Add(e.uuiData);

            // Nothing listens on loopback, so connect reports "connection failed" through
            // StatusAlert and IsConnected stays false.
            net.connect("127.0.0.1");

            Assert.False(net.IsConnected);
            Assert.Contains("connection failed", status);
        }

        [Fact]
        public void WritesInNumberAndTextFormChangeTheModule()
        {
            using (Module module = new Module())
            {
                // A number write takes the pipe and then the value; a text write takes the string.
                module.Net.dataTransfer(Code.E_PARAM_AR, 'W', 5, 700, 0, 0, 0);
                module.Net.dataTransfer(Code.E_PARAM_TI, 'W', 3, 12345, 0, 0, 0);
                module.Net.dataTransfer(Code.E_RULES_PROJECT_NO, 'W', "4711", 0);

                // The text write went last, so the number writes are checked once it has arrived;
                // in PipeParameters, each code's value is its column.
                Module.WaitFor(() => module.State.ProjectNo == "4711");
                Assert.Equal(700, module.State.PipeParameters[5][(int)Code.E_PARAM_AR]);
                Assert.Equal(12345, module.State.PipeParameters[3][(int)Code.E_PARAM_TI]);
            }
        }

        [Fact]
        public void DisconnectEndsTheTasksAndClosesTheLink()
        {
            using (Module module = new Module())
            {
                module.Net.disconnect();

                Module.WaitFor(() => module.HasStatus("connection closed") && module.HasStatus("network task RX finished"));
                Assert.False(module.Net.IsConnected);
                // A write sent after disconnect never arrives, so pipe 1's Ar still holds 1023
                // after 200 ms.
                module.Net.dataTransfer(Code.E_PARAM_AR, 'W', 1, 5, 0, 0, 0);
                System.Threading.Thread.Sleep(200);
                Assert.Equal(1023, module.State.PipeParameters[1][(int)Code.E_PARAM_AR]);
            }
        }

        [Fact]
        public void DisposeDisconnectsAndALinkClosedByTheModuleIsReportedAsLost()
        {
            using (Module module = new Module())
            {
                // When the module's server stops, WindNet reports "connection lost"; disposing
                // WindNet reports "connection closed", as disconnect does.
                module.Server.Stop();
                Module.WaitFor(() => module.HasStatus("connection lost") && module.HasStatus("network task RX finished"));
            }
            using (Module module = new Module())
            {
                module.Net.Dispose();
                Module.WaitFor(() => module.HasStatus("connection closed"));
                Assert.False(module.Net.IsConnected);
            }
        }

        [Fact]
        public void DisconnectClosesTheLinkAfterAWriteTimedOut()
        {
            // A peer that takes the connection and reads nothing, so the writes time out.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 24808);
            listener.Start();
            WindNet net = new WindNet();
            net.connect("127.0.0.1");
            using (Socket peer = listener.AcceptSocket())
            {
                listener.Stop();
                // Sixteen frames of 1 MiB each fill the socket buffers of a peer that never reads,
                // so later writes block until they time out; the sleep gives them time to do so.
                string frame = new string('x', 1 << 20);
                for (int i = 0; i < 16; i++)
                    net.dataTransfer(Code.E_RULES_ALL, 'W', frame, 0);
                Thread.Sleep(1000);

                // Even after timed-out writes, disconnect must still close the socket.
                net.disconnect();

                // Once the link is closed the peer reads what was sent, then the end of the stream.
                peer.ReceiveTimeout = 5000;
                byte[] buffer = new byte[1 << 16];
                // Receive returns 0 at the end of the stream. If the link stayed open, it would
                // throw after the 5 s timeout and fail the test.
                while (peer.Receive(buffer) > 0) { }
            }
        }

        [Fact]
        public void DiscoveryFindsTheModuleOnLoopback()
        {
            using (Module module = new Module(connect: false))
            {
                // Discovery answers without any WindNet link, and the chest name set here comes
                // back in the record.
                module.Server.StartDiscovery();
                module.State.ChestName = "Hauptwerk";

                // Searches the lo interface and returns one text record for each module that
                // answers.
                List<string> records = new WindNet().DiscoverModules("lo");

                string record = Assert.Single(records);
                IpGridData row = new IpGridData(record);
                Assert.Equal("127.0.0.1", row.IpModulInfo);
                Assert.Equal("Mode8", row.HexMode);
                // Firmware and module name can carry trailing NUL characters, which are trimmed
                // before comparing.
                Assert.Equal("Wi_FW_2_2_12", row.FirmwareInfo.TrimEnd('\0'));
                Assert.Equal("Hauptwerk", row.ModulnameInfo.TrimEnd('\0'));
            }
        }
    }
}
