// Stand-in for the wind-chest control module: the state one module holds, as the GUI reads and
// writes it (see the README). Saved to and loaded from a state file as XML.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml.Serialization;

namespace WindladeModule
{
    /// <summary>One stored route in the module's own (binary download) form.</summary>
    public class Route
    {
        public int StopPort;
        public int StopChannel;     // 0-based
        public int StopNote;
        public int RecvPort;
        public int RecvChannel;     // 0-based
        public int StartNote;
        public int EndNote;
        public char StartBank;
        public char EndBank;
        public int FirstOut;
        public int Transposition;   // signed
        public int PlayMode;
        public string Comment = "";

        /// <summary>
        /// Reads the upload text `nr;sp;sc;sn;rp;rc;ns;ne;bs;be;fo;tr;pm;comment\0`; returns the slot.
        /// </summary>
        public static int Parse(string text, out Route route)
        {
            string[] f = text.TrimEnd('\0').Split(new[] { ';' }, 14);
            if (f.Length < 13)
                throw new FormatException("route has " + f.Length + " fields");
            route = new Route
            {
                StopPort = int.Parse(f[1]),
                StopChannel = int.Parse(f[2]),
                StopNote = int.Parse(f[3]),
                RecvPort = int.Parse(f[4]),
                RecvChannel = int.Parse(f[5]),
                StartNote = int.Parse(f[6]),
                EndNote = int.Parse(f[7]),
                StartBank = (char)int.Parse(f[8]),
                EndBank = (char)int.Parse(f[9]),
                FirstOut = int.Parse(f[10]),
                Transposition = int.Parse(f[11]),
                PlayMode = int.Parse(f[12]),
                Comment = f.Length > 13 ? f[13] : ""
            };
            return int.Parse(f[0]);
        }

        /// <summary>The download layout: twelve one-char fields, ';', the comment and a NUL.</summary>
        public string ToReply()
        {
            int[] fields = { StopPort, StopChannel, StopNote, RecvPort, RecvChannel, StartNote, EndNote,
                             StartBank, EndBank, FirstOut, Transposition & 0xFF, PlayMode };
            string text = "";
            foreach (int value in fields)
                text += (char)value;
            return text + ";" + Comment + "\0";
        }

        public bool IsValid()
        {
            return StopPort >= 0 && StopPort <= 63 && RecvPort >= 0 && RecvPort <= 63
                && StopChannel >= 0 && StopChannel <= 15 && RecvChannel >= 0 && RecvChannel <= 15
                && StopNote >= 0 && StopNote <= 127 && StartNote >= 1 && StartNote <= 127
                && EndNote >= 1 && EndNote <= 127 && StartBank >= 'A' && StartBank <= 'H'
                && EndBank >= 'A' && EndBank <= 'H' && FirstOut >= 1 && FirstOut <= 12
                && Transposition >= -96 && Transposition <= 96 && PlayMode >= 0 && PlayMode <= 2;
        }
    }

    /// <summary>The last number-form write of a code: pipe field and the three values.</summary>
    public class Write
    {
        public int Pipe;
        public int A;
        public int B;
        public int C;
    }

    public class ModuleState
    {
        public const int Pipes = 96;
        public const int Slots = 64;
        /// <summary>Parameters per pipe in code order: Ai Ti Ar Tr As Ts Ad Td Stak Repi VelMin VelMax, then Ramp and Damp.</summary>
        public const int Ramp = 12;
        public const int Damp = 13;
        static readonly int[] PipeDefaults = { 1023, 20, 1023, 20, 1023, 20, 1023, 20, 0, 0, 0, 127, 0, 3 };

        public string HexSwitch = "08";
        public string Firmware = "WI_FW_2_2_12";
        public int Modes;
        public int NoteStrict;
        public int AllNotesOff;
        public bool GlobalAllNotesOff;
        public int[] Thc = new int[8];
        public int MidiChannel;
        public int StartNote = 36;
        public int PlayMode;
        public string ProjectNo = "1";
        public string RoutingVersion = "1";
        public string ChestName = "NEW";
        public string TouchDate = "";
        public int[][] PipeParameters;
        public Route[] Routes = new Route[Slots];

        /// <summary>Every number-form write by code, for the switches that have no reply of their own.</summary>
        [XmlIgnore]
        public ConcurrentDictionary<int, Write> LastWrite = new ConcurrentDictionary<int, Write>();

        public ModuleState()
        {
            PipeParameters = new int[Pipes][];
            for (int i = 0; i < Pipes; i++)
                PipeParameters[i] = (int[])PipeDefaults.Clone();
        }

        /// <summary>Factory defaults that keep the identity the module was started with.</summary>
        public ModuleState Defaults()
        {
            return new ModuleState { HexSwitch = HexSwitch, Firmware = Firmware };
        }

        /// <summary>Feature level from the firmware text's fourth part: 0 is the short pipe layout.</summary>
        public int FeatureLevel
        {
            get
            {
                string[] parts = Firmware.Split('_');
                int level;
                return parts.Length > 3 && int.TryParse(parts[3], out level) ? level : 0;
            }
        }

        public bool RoutingValid
        {
            get
            {
                foreach (Route route in Routes)
                {
                    if (route == null)
                        continue;
                    if (!route.IsValid())
                        return false;
                }
                return true;
            }
        }

        public void Save(string path)
        {
            using (StreamWriter writer = new StreamWriter(path))
                new XmlSerializer(typeof(ModuleState)).Serialize(writer, this);
        }

        public static ModuleState Load(string path)
        {
            using (StreamReader reader = new StreamReader(path))
                return (ModuleState)new XmlSerializer(typeof(ModuleState)).Deserialize(reader);
        }
    }
}
