// Stand-in for the wind-chest control module: the discovery answer. It joins 225.0.0.37 on UDP
// port 80 and answers the trigger B0 F4 00 with its 100-byte record, sent as one unicast datagram
// (Linux delivers no multicast to the GUI's socket, which is bound to a unicast address).
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace WindladeModule
{
    public class Discovery
    {
        const int TriggerPort = 80;
        const int AnswerPort = 443;
        const int AnswerDelay = 200;
        static readonly IPAddress Group = IPAddress.Parse("225.0.0.37");

        readonly ModuleServer _module;
        readonly ModuleOptions _options;
        UdpClient _udp;
        Thread _thread;

        public Discovery(ModuleServer module, ModuleOptions options)
        {
            _module = module;
            _options = options;
        }

        public void Start()
        {
            IPAddress local = NetworkInterface.GetAllNetworkInterfaces()
                .First(nic => nic.Name == _options.Interface || nic.Id == _options.Interface)
                .GetIPProperties().UnicastAddresses
                .First(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Address;
            _udp = new UdpClient();
            _udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _udp.Client.Bind(new IPEndPoint(IPAddress.Any, TriggerPort));
            _udp.JoinMulticastGroup(Group, local);
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
            _module.Log("discovery on " + _options.Interface + " (" + local + "), answers to " + _options.ReplyTo + ":" + AnswerPort);
        }

        public void Stop()
        {
            _udp.Close();
        }

        /// <summary>
        /// [0] hex status, [1] hardware revision, [2..16] firmware after its first two characters,
        /// [18..21] the module's IPv4 bytes, [22..] its name, NUL padded.
        /// </summary>
        public byte[] Record()
        {
            ModuleState state = _module.State;
            byte[] record = new byte[100];
            record[0] = (byte)int.Parse(state.HexSwitch);
            record[1] = 1;
            string firmware = state.Firmware.Length > 2 ? state.Firmware.Substring(2) : "";
            for (int i = 0; i < 15 && i < firmware.Length; i++)
                record[2 + i] = (byte)firmware[i];
            IPAddress.Parse(_options.Address).GetAddressBytes().CopyTo(record, 18);
            for (int i = 0; i < state.ChestName.Length && 22 + i < record.Length; i++)
                record[22 + i] = (byte)state.ChestName[i];
            return record;
        }

        void Listen()
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] data;
                try
                {
                    data = _udp.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                if (data.Length < 3 || data[0] != 0xB0 || data[1] != 0xF4 || data[2] != 0x00)
                    continue;
                _module.Log("discovery trigger from " + from);
                // A module on the network answers after a moment; the GUI's receiver starts on
                // its own task just before the trigger goes out.
                Thread.Sleep(AnswerDelay);
                byte[] record = Record();
                _udp.Send(record, record.Length, new IPEndPoint(IPAddress.Parse(_options.ReplyTo), AnswerPort));
                _module.Log("discovery record sent");
            }
        }
    }
}
