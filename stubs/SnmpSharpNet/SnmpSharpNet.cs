// Stand-in for the SnmpSharpNet library (no registry here serves it). It holds only the members that
// WindladenGUI.LOGIC.network names; GetProtocolVersion and SnmpV1TrapPacket.decode read the BER of an
// SNMP v1 trap for real, far enough for the version and the variable bindings.
using System;
using System.Collections.Generic;

namespace SnmpSharpNet
{
    public enum PduType
    {
        Get = 0xA0,
        Set = 0xA3,
        Trap = 0xA4
    }

    public enum SnmpVersion
    {
        Ver1 = 0
    }

    /// <summary>One variable binding's decoded value.</summary>
    public class Vb
    {
        /// <summary>An integer type decodes to its number, an octet string to its text, others to their raw bytes.</summary>
        public object Value { get; set; }
    }

    public class Pdu
    {
        public Pdu(PduType type)
        {
            Type = type;
            VbList = new List<Vb>();
        }

        public PduType Type { get; set; }
        public List<Vb> VbList { get; private set; }
    }

    public class AgentParameters
    {
    }

    public class UdpTarget
    {
    }

    public class IpAddress
    {
    }

    /// <summary>Reads BER tag-length-value items from a buffer.</summary>
    internal class BerReader
    {
        private readonly byte[] _buffer;
        private readonly int _end;

        public int Position { get; private set; }

        public BerReader(byte[] buffer, int offset, int end)
        {
            if (buffer == null || end > buffer.Length)
                throw new ArgumentException("buffer too short");
            _buffer = buffer;
            Position = offset;
            _end = end;
        }

        /// <summary>Reads a tag and its length; the content starts at Position afterwards.</summary>
        public int ReadHeader(out int length)
        {
            int tag = ReadByte();
            int first = ReadByte();
            if ((first & 0x80) == 0)
            {
                length = first;
            }
            else
            {
                int count = first & 0x7F;
                if (count == 0 || count > 4)
                    throw new FormatException("unsupported BER length");
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | ReadByte();
            }
            if (length < 0 || Position + length > _end)
                throw new FormatException("BER length past the end of the packet");
            return tag;
        }

        public int Expect(int tag)
        {
            int length;
            int found = ReadHeader(out length);
            if (found != tag)
                throw new FormatException("unexpected BER tag 0x" + found.ToString("X2"));
            return length;
        }

        public byte[] ReadContent(int length)
        {
            byte[] content = new byte[length];
            Array.Copy(_buffer, Position, content, 0, length);
            Position += length;
            return content;
        }

        public long ReadInteger(int length)
        {
            if (length < 1 || length > 8)
                throw new FormatException("bad BER integer length");
            long value = (_buffer[Position] & 0x80) != 0 ? -1 : 0;
            for (int i = 0; i < length; i++)
                value = (value << 8) | ReadByte();
            return value;
        }

        private int ReadByte()
        {
            if (Position >= _end)
                throw new FormatException("packet ends inside a BER item");
            return _buffer[Position++];
        }
    }

    public class SnmpPacket
    {
        /// <summary>Returns the version number carried in the packet's outer sequence.</summary>
        public static int GetProtocolVersion(byte[] buffer, int length)
        {
            BerReader reader = new BerReader(buffer, 0, length);
            reader.Expect(0x30);
            return (int)reader.ReadInteger(reader.Expect(0x02));
        }
    }

    public class SnmpV1TrapPacket : SnmpPacket
    {
        public SnmpV1TrapPacket()
        {
            Pdu = new Pdu(PduType.Trap);
        }

        public Pdu Pdu { get; private set; }

        /// <summary>Decodes a v1 trap and fills the PDU's variable bindings; returns the bytes read.</summary>
        public int decode(byte[] buffer, int length)
        {
            BerReader reader = new BerReader(buffer, 0, length);
            reader.Expect(0x30);
            if (reader.ReadInteger(reader.Expect(0x02)) != (int)SnmpVersion.Ver1)
                throw new FormatException("not an SNMP version 1 packet");
            // Community, enterprise, agent address, generic and specific trap and time stamp
            // are read past; only the variable bindings are kept.
            reader.ReadContent(reader.Expect(0x04));
            reader.Expect((int)PduType.Trap);
            reader.ReadContent(reader.Expect(0x06));
            reader.ReadContent(reader.Expect(0x40));
            reader.ReadContent(reader.Expect(0x02));
            reader.ReadContent(reader.Expect(0x02));
            reader.ReadContent(reader.Expect(0x43));

            Pdu pdu = new Pdu(PduType.Trap);
            int listEnd = reader.Expect(0x30) + reader.Position;
            while (reader.Position < listEnd)
            {
                reader.Expect(0x30);
                reader.ReadContent(reader.Expect(0x06));
                Vb vb = new Vb();
                int valueLength;
                int tag = reader.ReadHeader(out valueLength);
                switch (tag)
                {
                    case 0x02: // Integer32
                    case 0x41: // Counter32
                    case 0x42: // Gauge32
                    case 0x43: // TimeTicks
                        vb.Value = valueLength == 0 ? 0L : reader.ReadInteger(valueLength);
                        break;
                    case 0x04:
                        vb.Value = System.Text.Encoding.ASCII.GetString(reader.ReadContent(valueLength));
                        break;
                    default:
                        vb.Value = reader.ReadContent(valueLength);
                        break;
                }
                pdu.VbList.Add(vb);
            }
            Pdu = pdu;
            return reader.Position;
        }
    }
}
