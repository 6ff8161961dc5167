// Stand-in for the wind-chest control module: the TCP side. It splits the GUI's frames by each
// code's layout, applies writes to its ModuleState and answers reads with the replies that
// UC_ModuleTab.ParseRxData reads (see the README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ClassWindNet;
using Code = ClassWindNet.EnumWind.eWindData;

namespace WindladeModule
{
    public class ModuleOptions
    {
        public string Address = "127.0.0.1";
        public int Port = 24808;
        public string HexSwitch = "08";
        public string Firmware = "WI_FW_2_2_12";
        public string StateFile;
        public string Interface = "lo";
        public string ReplyTo = "127.0.0.1";
        public TextWriter Log = Console.Out;
    }

    public class ModuleServer
    {
        const int ReplyPause = 20;

        readonly ModuleOptions _options;
        readonly BlockingCollection<string> _replies = new BlockingCollection<string>();
        TcpListener _listener;
        TcpClient _client;
        Thread _acceptThread;
        Thread _sendThread;
        volatile bool _running;

        public ModuleState State { get; private set; }
        public Discovery Discovery { get; private set; }
        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public ModuleServer(ModuleOptions options)
        {
            _options = options;
            if (options.StateFile != null && File.Exists(options.StateFile))
                State = ModuleState.Load(options.StateFile);
            else
                State = new ModuleState { HexSwitch = options.HexSwitch, Firmware = options.Firmware };
        }

        public void Start()
        {
            _running = true;
            _listener = new TcpListener(IPAddress.Parse(_options.Address), _options.Port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            _acceptThread.Start();
            _sendThread = new Thread(SendLoop) { IsBackground = true };
            _sendThread.Start();
            Log("listening on " + _options.Address + ":" + Port);
        }

        /// <summary>Starts answering the discovery trigger as well.</summary>
        public void StartDiscovery()
        {
            Discovery = new Discovery(this, _options);
            Discovery.Start();
        }

        public void Stop()
        {
            _running = false;
            _listener.Stop();
            if (_client != null)
                _client.Close();
            _replies.CompleteAdding();
            if (Discovery != null)
                Discovery.Stop();
        }

        /// <summary>Sends the E_NOTE_PLAYED reply `ppp;vvv;hhhh` for a played note.</summary>
        public void Play(int pipe, int velocity, int value)
        {
            Reply(Code.E_NOTE_PLAYED, string.Format("{0:D3};{1:D3};{2:D4}", pipe, velocity, value));
        }

        internal void Log(string line)
        {
            lock (_options.Log)
                _options.Log.WriteLine(line);
        }

        void AcceptLoop()
        {
            while (_running)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                client.NoDelay = true;
                _client = client;
                Log("client " + client.Client.RemoteEndPoint + " connected");
                Serve(client);
                Log("client disconnected");
            }
        }

        void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[4096];
            StringBuilder pending = new StringBuilder();
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < read; i++)
                        pending.Append((char)buffer[i]);
                    string text = pending.ToString();
                    int used = 0;
                    int length;
                    while ((length = FrameParser.Length(text, used, State.FeatureLevel)) != 0)
                    {
                        if (length > 0)
                        {
                            Handle(text.Substring(used, length));
                            used += length;
                        }
                        else
                        {
                            // An unreadable start is dropped up to the next frame.
                            used = FrameParser.NextStart(text, used + 1);
                        }
                    }
                    pending.Remove(0, used);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            client.Close();
        }

        void SendLoop()
        {
            try
            {
                foreach (string reply in _replies.GetConsumingEnumerable())
                {
                    TcpClient client = _client;
                    if (client == null || !client.Connected)
                        continue;
                    byte[] bytes = new byte[reply.Length];
                    for (int i = 0; i < reply.Length; i++)
                        bytes[i] = (byte)reply[i];
                    try
                    {
                        client.GetStream().Write(bytes, 0, bytes.Length);
                        Log("TX " + FrameParser.Describe(reply));
                    }
                    catch (Exception e)
                    {
                        Log("TX failed: " + e.Message);
                    }
                    Thread.Sleep(ReplyPause);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Reply(Code code, string payload)
        {
            _replies.Add("R" + (char)code + payload);
        }

        internal void Handle(string frame)
        {
            Log("RX " + FrameParser.Describe(frame));
            Code code = (Code)frame[1];
            lock (State)
            {
                if (frame[0] == 'R')
                    Read(code, frame[2]);
                else if (FrameParser.IsText((char)code, 'W'))
                    WriteText(code, frame.Substring(2));
                else
                    WriteNumbers(code, FrameParser.Numbers(frame));
            }
        }

        void Read(Code code, int pipe)
        {
            ModuleState s = State;
            switch (code)
            {
                case Code.E_HEX_SW: Reply(code, int.Parse(s.HexSwitch).ToString("D2")); break;
                case Code.E_CONFIG_FIRMWARE: Reply(code, s.Firmware + "\0"); break;
                case Code.E_CONFIG_MODUS: Reply(code, s.Modes.ToString("D11")); break;
                case Code.E_RULES_PROJECT_NO: Reply(code, s.ProjectNo + "\0"); break;
                case Code.E_RULES_ROUTING_VERS: Reply(code, s.RoutingVersion + "\0"); break;
                case Code.E_RULES_MODUL_CHESTNAME: Reply(code, s.ChestName + "\0"); break;
                case Code.E_RULES_HAS_VALID_ROUTINGS: Reply(code, (s.RoutingValid ? "1" : "0") + "\0"); break;
                case Code.E_GLOBALALLNOTESOFF: Reply(code, (s.GlobalAllNotesOff ? "1" : "0") + "\0"); break;
                case Code.E_CONFIG_MIDI_CHN: Reply(code, ((char)s.MidiChannel).ToString()); break;
                case Code.E_CONFIG_FIRST_NOTE: Reply(code, ((char)s.StartNote).ToString()); break;
                case Code.E_CONFIG_PLYMODE_PITCH: Reply(code, ((char)s.PlayMode).ToString()); break;
                case Code.E_CONFIG_NOTESTRICT: Reply(code, ((char)s.NoteStrict).ToString()); break;
                case Code.E_CONFIG_ALLNOTESOFF: Reply(code, ((char)s.AllNotesOff).ToString()); break;
                case Code.E_CONFIG_THC:
                    string thc = "";
                    foreach (int value in s.Thc)
                        thc += (char)value;
                    Reply(code, thc);
                    break;
                case Code.E_PARAM_ALL_SINGLE_PIPE:
                    if (pipe < ModuleState.Pipes)
                        Reply(code, FrameParser.PipeText(pipe, s.PipeParameters[pipe], s.FeatureLevel >= 1));
                    break;
                case Code.E_PARAM_DYN_MODE_RAMP:
                case Code.E_PARAM_DYN_MODE_DAMP:
                    if (pipe < ModuleState.Pipes)
                        Reply(code, "" + (char)pipe + (char)s.PipeParameters[pipe][code == Code.E_PARAM_DYN_MODE_RAMP ? ModuleState.Ramp : ModuleState.Damp]);
                    break;
                case Code.E_RULES_ALL:
                    // Slot 63 holds the service route, which is no table route.
                    for (int i = 0; i < ModuleState.Slots - 1; i++)
                        if (s.Routes[i] != null)
                            Reply(code, s.Routes[i].ToReply());
                    break;
            }
        }

        void WriteText(Code code, string text)
        {
            ModuleState s = State;
            switch (code)
            {
                case Code.E_PARAM_ALL_SINGLE_PIPE:
                    FrameParser.ReadPipeText(text, s.PipeParameters, s.FeatureLevel >= 1);
                    break;
                case Code.E_CONFIG_THC:
                    for (int i = 0; i < 8; i++)
                        s.Thc[i] = text[1 + i];
                    break;
                case Code.E_RULES_ALL:
                case Code.E_RULES_SERVICE_ROUTE:
                    Route route;
                    int slot = Route.Parse(text.Substring(1), out route);
                    if (slot >= 0 && slot < ModuleState.Slots)
                        s.Routes[slot] = route;
                    break;
                case Code.E_RULES_PROJECT_NO: s.ProjectNo = text.Substring(1).TrimEnd('\0'); break;
                case Code.E_RULES_ROUTING_VERS: s.RoutingVersion = text.Substring(1).TrimEnd('\0'); break;
                case Code.E_RULES_MODUL_CHESTNAME: s.ChestName = text.Substring(1).TrimEnd('\0'); break;
                case Code.E_FILE_TOUCH_DATE: s.TouchDate = text; break;
            }
        }

        void WriteNumbers(Code code, Write w)
        {
            ModuleState s = State;
            s.LastWrite[(int)code] = w;
            if ((int)code <= (int)Code.E_PARAM_VELMAX)
            {
                if (w.Pipe < ModuleState.Pipes)
                    s.PipeParameters[w.Pipe][(int)code] = w.A;
                return;
            }
            switch (code)
            {
                case Code.E_PARAM_DYN_MODE_RAMP:
                    if (w.Pipe < ModuleState.Pipes)
                        s.PipeParameters[w.Pipe][ModuleState.Ramp] = w.A;
                    break;
                case Code.E_PARAM_DYN_MODE_DAMP:
                    if (w.Pipe < ModuleState.Pipes)
                        s.PipeParameters[w.Pipe][ModuleState.Damp] = w.A;
                    break;
                case Code.E_CONFIG_MODUS: s.Modes = w.A; break;
                case Code.E_CONFIG_NOTESTRICT: s.NoteStrict = w.A; break;
                case Code.E_CONFIG_ALLNOTESOFF: s.AllNotesOff = w.A; break;
                case Code.E_GLOBALALLNOTESOFF: s.GlobalAllNotesOff = w.Pipe == 1; break;
                case Code.E_CONFIG_MIDI_CHN: s.MidiChannel = w.A; break;
                case Code.E_CONFIG_FIRST_NOTE: s.StartNote = w.A; break;
                case Code.E_CONFIG_PLYMODE_PITCH: s.PlayMode = w.A; break;
                case Code.E_RULES_ALL_VALUES:
                    // Ends an upload: the count of routes sent, slots above it are dropped.
                    for (int i = w.Pipe; i < ModuleState.Slots; i++)
                        s.Routes[i] = null;
                    break;
                case Code.E_MODUL_RESET:
                    State = s.Defaults();
                    break;
                case Code.E_FILE_SAVE:
                    if (_options.StateFile != null)
                        s.Save(_options.StateFile);
                    break;
            }
        }
    }
}
