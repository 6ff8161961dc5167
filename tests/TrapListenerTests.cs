/*
 * Feeds hand-built SNMP v1 traps over loopback UDP to a network subclass. It checks that only
 * traps carrying an integer binding raise PipePlayed, in sending order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using WindladenGUI.LOGIC;
using Xunit;

namespace WindTests
{
    public class TrapListenerTests
    {
        /// <summary>network leaves its UDP socket to a subclass; this one binds it on loopback.</summary>
        class TrapListener : network
        {
            public readonly IPEndPoint EndPoint;

            public TrapListener()
            {
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Port 0 lets the system pick a free port; EndPoint keeps it so the test knows
                // where to send.
                _socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                EndPoint = (IPEndPoint)_socket.LocalEndPoint;
            }
        }

        static byte[] Tlv(int tag, params byte[][] parts)
        {
            byte[] content = parts.SelectMany(part => part).ToArray();
            // BER-style encoding with a single length byte, which holds for the short messages
            // built here.
            return new[] { (byte)tag, (byte)content.Length }.Concat(content).ToArray();
        }

        static byte[] Binding(byte[] value)
        {
            // A variable binding: a sequence of an object identifier and the given value.
            return Tlv(0x30, Tlv(0x06, new byte[] { 0x2B, 6, 1 }), value);
        }

        /// <summary>An SNMP v1 trap with the given variable bindings.</summary>
        static byte[] Trap(params byte[][] bindings)
        {
            return Tlv(0x30, Tlv(0x02, new byte[] { 0 }), Tlv(0x04, Encoding.ASCII.GetBytes("public")),
                Tlv(0xA4, Tlv(0x06, new byte[] { 0x2B, 6, 1 }), Tlv(0x40, new byte[] { 127, 0, 0, 1 }),
                    Tlv(0x02, new byte[] { 6 }), Tlv(0x02, new byte[] { 1 }), Tlv(0x43, new byte[] { 0 }),
                    Tlv(0x30, bindings)));
        }

        [Fact]
        public void PlayedPipesArriveAsTrapsAndTrapsWithoutANumberAreSkipped()
        {
            TrapListener listener = new TrapListener();
            List<string> played = new List<string>();
            listener.PipePlayed += (sender, e) => { lock (played) played.Add(e.PropertyName); };
            // The receive loop is armed before any trap is sent, and the test requires it to
            // report success.
            Assert.True(listener.RegisterReceiveOperation());

            using (UdpClient module = new UdpClient())
            {
                // Four traps are sent: one without bindings, one with a string value, one with the
                // integer 12, and one with a two-byte integer, which the assertion expects as
                // "Ping".
                foreach (byte[] trap in new[] { Trap(), Trap(Binding(Tlv(0x04, Encoding.ASCII.GetBytes("abc")))),
                    Trap(Binding(Tlv(0x02, new byte[] { 12 }))), Trap(Binding(Tlv(0x02, new byte[] { 0x05, 0x39 }))) })
                {
                    module.Send(trap, trap.Length, listener.EndPoint);
                }
                // Only two events are expected, and the skipped traps are sent first, so a count
                // of two means all deliveries are in.
                Module.WaitFor(() => { lock (played) return played.Count == 2; });
            }
            Assert.Equal(new[] { "12", "Ping" }, played);
        }
    }
}
