/*
 * Listens for SNMP version 1 traps from a module over a UDP socket and reports each one through
 * the PipePlayed event. RegisterReceiveOperation starts an asynchronous receive on _socket.
 * ReceiveCallback decodes the datagram, raises PipePlayed and then calls RegisterReceiveOperation
 * again, so a new receive follows each completed one while _socket is set. Setting _socket to null
 * ends the loop at the next callback. CurrentPipe announces changes through PropertyChanged, using
 * the new pipe number as the property name.
 */
using ClassWindNet;
using SnmpSharpNet;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Controls;
using System.Windows;

namespace WindladenGUI.LOGIC
{
    public class network : windladeEnums, INotifyPropertyChanged
    {

        #region MemberVars
        bool conStat;
        public bool isConnected
        {
            get { return conStat; }
            set {
                if ((conStat = value) == true)
                {
                    conStat = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// PipePlayed is raised from ReceiveCallback, on whichever thread completes the socket
        /// receive, which is not necessarily the UI thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangedEventHandler PipePlayed;
        public event PropertyChangedEventHandler ConnectionStatus;
        private void OnPipePlayed(string data)
        {
            if (PipePlayed != null)
                PipePlayed(this, new PropertyChangedEventArgs(data));
        }
        private void OnPropertyChanged(string pipeNo)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(pipeNo));
        }
        string _routingStr;
        int _var;
        public string _boardName;
        public string _modulChestName;
        public int _hexSwVal;
        public string _firmware;
        public int _gettedPlayedData;
        public int _gettedRamp;
        public int _gettedDamp;
        public int _gettedModus;
        public thc _gettedTHC;
        boolProperty _gettedNoteStrict;
        boolProperty _gettedAllNoteOff;
        public ruleDataGrid _gettedRule;
        Pdu _pduG_ModulName = new Pdu(PduType.Get);
        Pdu _pduG_Firmware = new Pdu(PduType.Get);
        Pdu _pduS_TrapAddr = new Pdu(PduType.Set);
        int _currentPipe;
       ///////////////////////////////////////////////////////////////
        string _ownIpAddr;
        string _group;
        AgentParameters _agentParam = null;
        UdpTarget _target;
        protected Socket _socket;
        protected byte[] _inbuffer;
        private IpAddress _peer;
        protected IPEndPoint _modulIP;
        #region MemberClassIsRoutingOK
        /// <summary>
        /// Holds a single flag that is false on creation. The constructor gives network one
        /// instance of it in _routeTest.
        /// </summary>
        public class isRoutingOK
        {
            public isRoutingOK()
            {
                status = false;
            }
            public bool status { get; set; }
        }
        #endregion
        isRoutingOK _routeTest;
        paramDataSet gettedParamSet;
        #region Konstruktor
        /// <summary>
        /// The object starts without a socket, so RegisterReceiveOperation returns false until
        /// _socket is assigned. Pipe 0, chest name "new", loopback as the own address and empty
        /// routing text are the starting values.
        /// </summary>
        public network()
        {
            _routeTest = new isRoutingOK();
            _gettedRule = new ruleDataGrid();
            _routingStr = "";
            _gettedNoteStrict = new boolProperty();
            _gettedAllNoteOff = new boolProperty();
            gettedParamSet = new paramDataSet();
            _gettedTHC = new thc();
            isConnected = false;
            _group = "public";
            _ownIpAddr="127.0.0.1";
            _socket = null;
            _agentParam = null;
            _currentPipe = 0;
            _modulChestName="new";
        }
        #endregion
        #region LISTENER

        /// <summary>
        /// Returns false when there is no socket. Otherwise it allocates a fresh 65536-byte buffer,
        /// large enough for any UDP datagram, and begins receiving from any sender. If
        /// BeginReceiveFrom throws, the socket is closed and cleared, which also stops later
        /// callbacks from re-arming.
        /// </summary>
        public bool RegisterReceiveOperation()
        {
            if (_socket == null)
            {
                return false;
            }

            try
            {
                // tmpRemote only supplies the address family for BeginReceiveFrom. EndReceiveFrom
                // fills in the actual sender.
                _modulIP = new IPEndPoint(IPAddress.Any, 0);
                _modulIP.Address = IPAddress.Any;
                EndPoint tmpRemote = _modulIP;
                _inbuffer = new byte[65536];
                _socket.BeginReceiveFrom(_inbuffer, 0, 65536, SocketFlags.None, ref tmpRemote, new AsyncCallback(ReceiveCallback), _socket);
            }
            catch
            {
                _socket.Close();
                _socket = null;
            }
            if (_socket == null)
            {
                return false;
            }

            return true;
        }
        #region Receive CallBack
        /// <summary>
        /// Runs once per received datagram. A failed EndReceiveFrom counts as length -1, which only
        /// re-arms the receive, and a cleared _socket returns without re-arming. Otherwise the
        /// datagram is decoded, and a new receive starts at the end whatever the content was.
        /// </summary>
        void ReceiveCallback(IAsyncResult result)
        {
            Socket sock = (Socket)result.AsyncState;
            _modulIP = new IPEndPoint(IPAddress.Any, 0);
            _modulIP.Address = IPAddress.Any;
            int recLen;

            try
            {
                EndPoint moduleIP = _modulIP;
                recLen = sock.EndReceiveFrom(result, ref moduleIP);
                // _modulIP now holds the sender of this datagram.
                _modulIP = (IPEndPoint)moduleIP;
            }
            catch
            {
                recLen = -1;
            }

            /*
             * Falls es hier zu einem Null-Pointer kommt, wurde ReceiveFrom unkorrekt mit EP.MAX_PACKETSIZE von 1492 initialisiert, anstatt mit 65536
            */
            if (_socket == null)
            {
                return;
            }

            if (recLen <= 0)
            {
                RegisterReceiveOperation();
                return;
            }
            // If the version cannot be read, version stays -1 and the packet falls into the
            // unknown branch, which ignores it.
            int version = -1;
            try
            {
                version = SnmpPacket.GetProtocolVersion(_inbuffer, recLen);
            }
            catch
            {
            }
            if (version == (int)SnmpVersion.Ver1)
            {
                // Parse SNMP Version 1 TRAP packet
                SnmpV1TrapPacket oPkt = new SnmpV1TrapPacket();
                try
                {
                    oPkt.decode(_inbuffer, recLen);
                }
                catch
                {
                    oPkt = null;
                }
                // A trap without variables, or whose first value is not a number, is skipped.
                int id;
                if (oPkt != null && oPkt.Pdu.VbList.Count > 0 && int.TryParse(oPkt.Pdu.VbList[0].Value.ToString(), out id))
                {
                    // The value 1337 is reported as the text "Ping", and any other number as its
                    // decimal text; for example, 42 raises PipePlayed with "42".
                    if (id == 1337)
                    {
                        OnPipePlayed("Ping");
                    }
                    else
                    {
                        OnPipePlayed(id.ToString());
                    }
                }

            }
            else
            {
                // Unknown snmp packet
            }
            RegisterReceiveOperation();
        }
        #endregion

        // Delegate used for posting async messages
        protected delegate void PostAsyncMessageDelegate(string msg);
        #endregion

        /// <summary>
        /// The setter raises PropertyChanged only on a real change, and it names the new pipe
        /// number instead of the property. Going from 3 to 5 raises "5", while setting 5 again
        /// raises nothing.
        /// </summary>
        public int CurrentPipe
        {
            get
            {
                return _currentPipe;
            }

            set
            {
                if (_currentPipe != value)
                {
                    _currentPipe = value;
                    OnPropertyChanged(value.ToString());
                }
            }
        }
    }
}
