/*
 * Discovers modules over UDP multicast, then holds one TCP connection to a chosen module and moves
 * text messages over it through two queues. DiscoverModules binds a receiver to the chosen
 * adapter's IPv4 address, sends a multicast trigger, collects every datagram for a fixed wait and
 * returns them as strings. connect tries the service port and then the second port. On success it
 * starts RxData and TxData, which share _tcpClient, _netStream and one cancellation source.
 * dataTransfer formats commands into a queue that TxData writes out, RxData queues incoming chunks
 * for getData, and state changes reach callers only through the StatusAlert event.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;

namespace ClassWindNet
{
    public class WindNet : IDisposable
    {
        public class TcpException : Exception
        {
            public TcpException(string msg)
                :
                base(msg)
            {
            }
        }
        // Constants
        int _portA = 443;     //Service Port
        int _portB = 24808;   //DMX Port   
        int _nrOfPipes = 96;
        /// <summary>
        /// _nrOfParameter is read only by DiscoverModules, as the number of 100 ms sleeps that make
        /// up the listening window.
        /// </summary>
        int _nrOfParameter = 12;

        // Variables
        TcpClient _tcpClient;
        NetworkStream _netStream;
        Task _taskRx;
        Task _taskTx;
        /// <summary>
        /// Shared by RxData and TxData: connect creates a new one for each successful connection
        /// and disconnect cancels it to end both loops.
        /// </summary>
        CancellationTokenSource Cts;
        /// <summary>
        /// Created anew by Receiver on each discovery; DiscoverModules and StopDiscover cancel it.
        /// </summary>
        CancellationTokenSource CtsDiscovery;
        CancellationToken _cancelDiscoveryT;
        /// <summary>
        /// Replaced by DiscoveryTask at the start of each run and filled by it on a pool thread;
        /// DiscoverModules returns this list.
        /// </summary>
        List<string> _modules;
        string IpInterfaceUID;
        /// <summary>
        /// IPv4 address of the adapter chosen in DiscoverModules; DiscoveryTask binds to it and
        /// joins the multicast group on it.
        /// </summary>
        IPAddress IPInterfaceAddress;
        bool isDisposed;
        static int _NetworkInterfaceNo;
        static ConcurrentQueue<string> pendingMessagesToSend = new ConcurrentQueue<string>();

        private string _version = "0.2";
        /// <summary>
        /// Outgoing messages, filled by the dataTransfer overloads and drained one entry per pass
        /// by TxData; ConcurrentQueue lets the caller's thread and the TX task share it without a
        /// lock.
        /// </summary>
        private ConcurrentQueue<EnumWind.strNetData> _cQueueTxData = new ConcurrentQueue<EnumWind.strNetData>();
        /// <summary>
        /// Incoming messages: RxData enqueues each accepted chunk and getData removes them oldest
        /// first.
        /// </summary>
        private ConcurrentQueue<string> _cQueueRxData = new ConcurrentQueue<string>();

        public WindNet()
        {
            _tcpClient = new TcpClient();
        }
        /// <summary>
        /// The finalizer passes false, so a collected object is only marked disposed and no
        /// disconnect is attempted.
        /// </summary>
        ~WindNet() => Dispose(false);

        /// <summary>
        /// Cancels any running discovery first. CtsDiscovery is null until DiscoverModules has run,
        /// hence the null-conditional. Dispose(bool) also disconnects a connected module.
        /// </summary>
        public void Dispose()
        {
            CtsDiscovery?.Cancel();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed flag makes repeated calls do nothing; only the explicit path, with
        /// disposing true, calls disconnect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                    disconnect();
                isDisposed = true;
            }
        }

        public WindNet(bool ftp)
        {
            _tcpClient = new TcpClient();
        }

        public string version { get { return _version; } }

        public bool IsGuiInFocus { get; set; }
        public bool IsConnected { get; set; }
        /// <summary>
        /// Returns the oldest received message, or the string "error!" when the queue is empty,
        /// because TryDequeue then leaves txt null and IsNullOrEmpty catches it. Queued entries are
        /// never empty, since RxData only queues reads of at least one byte.
        /// </summary>
        public string getData()
        {
            string txt = "";

            _cQueueRxData.TryDequeue(out txt);

            if (string.IsNullOrEmpty(txt))
                return "error!";
            else
                return txt;
        }
        /// <summary>
        /// Precondition: a discovery must have been started, because CtsDiscovery is only created
        /// in Receiver.
        /// </summary>
        public void StopDiscover()
        {
            CtsDiscovery.Cancel();
        }
        private void SetNetworkInterfaceID(int no)
        {
            _NetworkInterfaceNo = no;
        }
        /// <summary>
        /// Listens on the multicast group at _portA through IPInterfaceAddress and turns every
        /// datagram into one entry of _modules until the token is cancelled. Failures while binding
        /// or joining are swallowed and the loop still runs. The method contains no await, so it
        /// runs synchronously on the thread that calls it; Receiver starts it through Task.Run.
        /// </summary>
        public async Task DiscoveryTask(CancellationToken ct)
        {
            Socket _socket = new Socket(
                         AddressFamily.InterNetwork,
                         SocketType.Dgram,
                         ProtocolType.Udp);

            IPAddress interfaceIp = IPInterfaceAddress; // use correct ip interface
            IPAddress groupAddress = IPAddress.Parse("225.225.225.225");           //create multicast address

            try
            {
                EndPoint endPoint = new IPEndPoint(interfaceIp, _portA);            // use bind socket
                _socket.Bind(endPoint);

                MulticastOption mcastOption = new MulticastOption(groupAddress, interfaceIp);
                _socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, mcastOption);
            }
            catch (Exception)
            {
            }

            IPEndPoint remoteEp = new IPEndPoint(groupAddress, _portA);
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);

            try
            {
                _modules = new List<string>();

                while (!ct.IsCancellationRequested)
                {
                    byte[] buffer = new byte[100];
                    // ReceiveFrom blocks and does not observe the token. The check below ends the
                    // loop once the wake-up datagram from StopReceiver arrives, so that datagram
                    // is not added as a module.
                    _socket.ReceiveFrom(buffer, ref ep);

                    if (ct.IsCancellationRequested)
                        break;

                    string name = "";
                    // All 100 bytes are converted, including zero bytes after a shorter datagram,
                    // so each name is 100 characters long and two replies with the same content
                    // give duplicate entries.
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        name += ((char)buffer[i]).ToString();
                    }
                    _modules.Add(name);
                }
                _socket.Close();

            }
            catch (Exception)
            {
                _socket.Close();
            }
        }
        /// <summary>
        /// Creates a fresh cancellation source and starts DiscoveryTask on the thread pool,
        /// returning without waiting for it.
        /// </summary>
        private void Receiver()
        {
            CtsDiscovery = new CancellationTokenSource();

            Task.Run(() => DiscoveryTask(CtsDiscovery.Token), CtsDiscovery.Token);
        }
        /// <summary>
        /// Matches on NetworkInterface.Id, not on the name or description, and throws when no
        /// adapter has that Id.
        /// </summary>
        public static NetworkInterface GetNetworkInterfaceById(string targetInterfaceName)
        {
            foreach (NetworkInterface intface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (intface.Id == targetInterfaceName)
                {
                    return intface;
                }
            }
            throw new Exception("Error: Can't find network interface with the name " 
                + targetInterfaceName + ".");
        }
        public int GetIPv4Index(NetworkInterface nic)
        {
            // Proper way to get the network index in accordance with http://msdn.microsoft.com/en-us/library/system.net.sockets.ipproperties.getipv4properties
            return nic.GetIPProperties().GetIPv4Properties().Index;
        }
        /// <summary>
        /// Sends one fixed three-byte datagram to a second multicast group on port 80 out of the
        /// adapter chosen in DiscoverModules, after writing the interface list to the console. Any
        /// failure is swallowed, and discovery then collects no replies.
        /// </summary>
        private void TriggerDiscovery()
        {
            try
            {
                foreach (NetworkInterface intface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    Console.WriteLine("Id: {0} - Description: {1}", intface.Id , intface.Description);
                }


                // The adapter's IPv4 interface index is put into network byte order before being
                // passed as the integer value of the MulticastInterface option, which selects the
                // outgoing adapter.
                int interfaceIndex = IPAddress.HostToNetworkOrder(GetNetworkInterfaceById(IpInterfaceUID).GetIPProperties().GetIPv4Properties().Index);
                UdpClient _udpTrigger = new UdpClient();
                IPAddress groupAddress = IPAddress.Parse("225.0.0.37");

                _udpTrigger.Client.SetSocketOption(SocketOptionLevel.IP,
                                                   SocketOptionName.MulticastInterface,
                                                   interfaceIndex);

                _udpTrigger.JoinMulticastGroup(groupAddress); // <-- All the time 0.0 source ip

                IPEndPoint remote = new IPEndPoint(groupAddress, 80);

                byte[] buffer = new byte[] { 0xB0, 0xF4, 0x00 };
                _udpTrigger.Send(buffer, buffer.Length, remote);
                _udpTrigger.Close();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sends a single byte to the group and port that DiscoveryTask listens on, so its blocked
        /// ReceiveFrom returns and the loop can see the cancelled token.
        /// </summary>
        private void StopReceiver()
        {
            UdpClient _udpTrigger = new UdpClient();
            IPAddress groupAddress = IPAddress.Parse("225.225.225.225");
            _udpTrigger.JoinMulticastGroup(groupAddress);
            IPEndPoint remote = new IPEndPoint(groupAddress, _portA);
            byte[] buffer = new byte[] { 0xFF };
            _udpTrigger.Send(buffer, buffer.Length, remote);
            _udpTrigger.Close();
        }
        /// <summary>
        /// Blocks the caller for about 1.2 s, because with _nrOfParameter = 12 the loop sleeps 12 ×
        /// 100 ms. The receiver is started before the trigger is sent. The token is cancelled
        /// before StopReceiver's datagram goes out, so that datagram ends the loop instead of being
        /// listed. An unknown Id throws from GetNetworkInterfaceById before anything is started.
        /// </summary>
        public List<string> DiscoverModules(string interfaceName)
        {
            IpInterfaceUID = interfaceName;
            NetworkInterface adapter = GetNetworkInterfaceById(IpInterfaceUID);
            // If the adapter has several IPv4 addresses the last one listed is used; with none,
            // IPInterfaceAddress keeps its previous value.
            foreach (UnicastIPAddressInformation uip in adapter.GetIPProperties().UnicastAddresses)
            {
                if ((adapter.Id == IpInterfaceUID) && (uip.Address.AddressFamily == AddressFamily.InterNetwork))
                    IPInterfaceAddress = uip.Address;
            }

            Receiver();
            TriggerDiscovery();

            for (int i = _nrOfParameter; i != 0; i--)
                Thread.Sleep(100);

            CtsDiscovery.Cancel();
            StopReceiver();

            // The returned list is the same object DiscoveryTask fills, not a copy.
            return _modules;
        }
        public bool hasDataRx()
        {
            if (_cQueueRxData.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Empties both queues; connect calls it so nothing left from an earlier connection is sent
        /// or read.
        /// </summary>
        private void clearQueue()
        {
            EnumWind.strNetData tmp;
            string txt;

            while (_cQueueTxData.TryDequeue(out tmp)) { }
            while (_cQueueRxData.TryDequeue(out txt)) { }
        }

        /// <summary>
        /// Races ConnectAsync against a 700 ms delay: WhenAny returns whichever finishes first and
        /// Unwrap yields its TcpClient result. A failed connect and the timeout both yield null, so
        /// true means the connect finished in time. Each call closes the previous client and
        /// creates a new one, which connect relies on when it falls back to the second port.
        /// </summary>
        private bool conTask(string addr, int iPort)
        {
            const int timeout = 700; // TimeOut

            if (_tcpClient != null)
                _tcpClient.Close();
            _tcpClient = new TcpClient();

            var connectTask = _tcpClient.ConnectAsync(addr, iPort).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    return null;
                }

                return _tcpClient;
            }, TaskContinuationOptions.ExecuteSynchronously);

            var timeoutTask = Task.Delay(timeout).ContinueWith(task =>
            {
                return (TcpClient)null;
            }, TaskContinuationOptions.ExecuteSynchronously);

            var connectOrTimeout = Task.WhenAny(connectTask, timeoutTask).Unwrap();

            // Blocks the calling thread until one of the two tasks completes, at most about 700
            // ms.
            connectOrTimeout.Wait();

            if (connectOrTimeout.Result != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tries _portA and then _portB. A module that answers on neither costs about 1.4 s (two
        /// 700 ms timeouts) before "connection failed" is raised. On success both loops are started
        /// with the same new token and share the fresh _tcpClient from conTask.
        /// </summary>
        public void connect(string addr)
        {
            clearQueue();
            //Test PortA
            if(conTask(addr, _portA))
            {
                statusEvent("connection established");
                Cts = new CancellationTokenSource();
                _taskRx = Task.Run(() => RxData(Cts.Token), Cts.Token);
                _taskTx = Task.Run(() => TxData(Cts.Token), Cts.Token);
                IsConnected = true;
                return;
            }
            //Test PortB
            if (conTask(addr, _portB))
            {
                statusEvent("connection established");
                Cts = new CancellationTokenSource();
                _taskRx = Task.Run(() => RxData(Cts.Token), Cts.Token);
                _taskTx = Task.Run(() => TxData(Cts.Token), Cts.Token);
                IsConnected = true;
                return;
            }
            //connection De-Ereigung, keine antwort erhalten !
            statusEvent("connection failed");
            _tcpClient.Dispose();
            IsConnected = false;
        }

        /// <summary>
        /// Reads until cancelled or until the module closes the connection. Only chunks whose first
        /// byte is 'R' or 'W' are queued, and every other chunk is dropped. Each read becomes at
        /// most one queue entry, with no joining of data across reads.
        /// </summary>
        public async Task RxData(CancellationToken ct)
        {
            statusEvent("network task RX started");

            // We have to receive in blocksize 1440 Byte, else the windrelais overwrites Data !!
            // Its hardcoded in windrelais.
            Byte[] buffer = new byte[1440];

            _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            _netStream = _tcpClient.GetStream();
            int readBytes = 0;

            //Poll for TCP data
            while (!ct.IsCancellationRequested)
            {
                // Reset on every pass so a cancelled wait does not queue the bytes of the previous
                // read again.
                readBytes = 0;
                try
                {
                    // Waiting with the token lets cancellation end the wait without completing the
                    // read. The resulting exception is swallowed, nothing is queued, and the loop
                    // condition then ends the task.
                    Task<int> x = _netStream.ReadAsync(buffer, 0, buffer.Length);
                    x.Wait(ct);
                    readBytes = await x;
                    // A completed read of 0 bytes means the module closed the connection.
                    if (readBytes == 0)
                    {
                        statusEvent("connection lost");
                        break;
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // ignore
                }

                Thread.Sleep(1);

                if (readBytes > 0)
                {
                    if ((buffer[0] == 'R') || (buffer[0] == 'W'))
                    {
                        string ReceivedData = "";
                        // Each byte is widened to one char, so values 0 to 255 map one to one;
                        // TxData's byte cast reverses this for characters below 256.
                        for (int i = 0; i < readBytes; i++)
                        {
                            ReceivedData += ((char)buffer[i]).ToString();
                        }
                        _cQueueRxData.Enqueue(ReceivedData);
                        statusEvent("RX");
                    }
                }
            }

            statusEvent("network task RX finished");
        }
        /// <summary>
        /// Sends at most one queued message per pass and raises "TX;max;position" status events
        /// while the queue is being worked off. max is the highest queue length seen since the
        /// queue was last empty, and position is the Position of the entry just sent, or 0 when
        /// none was. Example: three messages queued with positions 1, 2 and 3 give "TX;3;1",
        /// "TX;3;2" and "TX;3;3". The next pass sees a count of 0, resets max and raises nothing.
        /// </summary>
        public async Task TxData(CancellationToken ct)
        {
            statusEvent("network transfer task started");
            _tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            _netStream = _tcpClient.GetStream();
            // Writes that cannot complete within 100 ms throw, and the loop does not catch them,
            // so such a failure ends the task.
            _netStream.WriteTimeout = 100;

            bool needStatus = true;

            int max = 0;
            int status = 0;
            int poTQueue = 0;

            //Poll for TCP data
            while (!ct.IsCancellationRequested)
            {
                Thread.Sleep(1);
                status = _cQueueTxData.Count;

                poTQueue = 0;
                if (max < status)
                    max = status;

                if ((!_cQueueTxData.IsEmpty) && _tcpClient.Connected)
                {
                    needStatus = true;
                    EnumWind.strNetData tmp;
                    if (_cQueueTxData.TryDequeue(out tmp))
                    {
                        poTQueue = tmp.Position;

                        // Each char is cast to a byte, keeping only its low 8 bits, so the payload
                        // is sent one byte per character with no text encoding.
                        Byte[] buffer = new Byte[tmp.Length];
                        string txtFromTMP = tmp.Data;
                        for (int i = 0; i < tmp.Length; i++)
                        {
                            buffer[i] = (byte)txtFromTMP[i];
                        }
                        _netStream.Write(buffer, 0, tmp.Length);
                       
                        // The entry's Delay (1 ms by default in strNetData, otherwise the value
                        // given to dataTransfer) pauses this loop after the write, spacing out
                        // consecutive messages.
                        if (tmp.Delay > 0)
                            Thread.Sleep(tmp.Delay);
                    }
                }

                string txtStat = "TX;" + max.ToString() + ";" + poTQueue.ToString();

                if (status == 0)
                {
                    max = 0;
                    needStatus = false;
                }
                if (needStatus)
                    statusEvent(txtStat);
            }
        }

        /// <summary>
        /// Waits for both tasks before disposing them, since a Task can only be disposed once
        /// completed, whether it ran through or faulted. The stream and client are closed only
        /// after that.
        /// </summary>
        private async Task StopTask()
        {
            // Wait till all task without RX has stopped 
            while (!_taskTx.IsCompleted)
                await Task.Delay(100);

            while (!_taskRx.IsCompleted)
                await Task.Delay(100);

            while (!_taskRx.IsCompleted)
                await Task.Delay(100);

            _taskRx.Dispose();

            while (!_taskTx.IsCompleted)
                await Task.Delay(100);
            
            _taskTx.Dispose();
            
            _netStream.Close();
            if (_tcpClient.Connected)
                _tcpClient.Close();
        }

        /// <summary>
        /// Does nothing unless IsConnected is set. It waits at most 1 s for StopTask and swallows
        /// all exceptions. Being async void, it returns to its caller at the first await, before
        /// shutdown has finished.
        /// </summary>
        public async void disconnect()
        {
            try
            {
                if (IsConnected)
                {
                    IsConnected = false;
                    // Cancelling ends both loops: TxData at its next check, and RxData by
                    // abandoning its pending read wait.
                    Cts.Cancel();
                    var task = StopTask();
                    var timeoutTask = Task.Delay(1000);
                    await Task.WhenAny(task, timeoutTask);
                    statusEvent("connection closed");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one message as the direction char, then the command char, then the payload, and
        /// queues it for TxData. The command char is the numeric value of type cast to char, so
        /// E_CONFIG_THC gives char 20.
        /// </summary>
        public void dataTransfer(EnumWind.eWindData type, char direction, string data, int delay)
        {
            string strNetData = "";
            EnumWind.strNetData sDataString;
            char dataType = (char)type;

            switch (type)
            {
                case EnumWind.eWindData.E_RULES_SERVICE_ROUTE:
                    if (direction == 'R')
                        break;
                    // These cases put a literal '0' character between the command char and the
                    // data.
                    strNetData = string.Format("{0}{1}0{2}", direction, dataType, data);  //fileData Array to string, MAX 2048 chars
                    break;
                case EnumWind.eWindData.E_PARAM_ALL_SINGLE_PIPE:
                    strNetData = string.Format("{0}{1}{2}", direction, dataType, data);   //fileData Array to string, MAX 2048 chars
                    break;
                case EnumWind.eWindData.E_CONFIG_THC:
                    strNetData = string.Format("{0}{1}0{2}", direction, dataType, data);  //fileData Array to string, MAX 2048 chars
                    break;
                case EnumWind.eWindData.E_RULES_PROJECT_NO:
                    if (direction == 'R')
                        break;
                    // E_RULES_PROJECT_NO, E_RULES_ROUTING_VERS and E_RULES_MODUL_CHESTNAME
                    // additionally end with a '\0' char.
                    strNetData = string.Format("{0}{1}0{2}" + "\0", direction, dataType, data);
                    break;
                case EnumWind.eWindData.E_RULES_ROUTING_VERS:
                    if (direction == 'R')
                        break;
                    strNetData = string.Format("{0}{1}0{2}" + "\0", direction, dataType, data);
                    break;
                case EnumWind.eWindData.E_RULES_MODUL_CHESTNAME:
                    if (direction == 'R')
                        break;
                    strNetData = string.Format("{0}{1}0{2}" + "\0", direction, dataType, data);
                    break;
                case EnumWind.eWindData.E_RULES_ALL:
                    strNetData = string.Format("{0}{1}0{2}", direction, dataType, data);  //fileData Array to string, MAX 2048 chars
                    break;
                case EnumWind.eWindData.E_FILE_TOUCH_DATE:
                    if (direction == 'R')
                        break;
                    DateTime tempDatt = DateTime.Now;
                    // Fields are the current local second, minute, hour, day, month and year,
                    // separated by ';' and written without padding, so 7 minutes is "7", not "07".
                    strNetData = string.Format("{0}{1}{2};{3};{4};{5};{6};{7}", direction, dataType, tempDatt.Second.ToString(), tempDatt.Minute.ToString(), tempDatt.Hour.ToString(), tempDatt.Day.ToString(), tempDatt.Month.ToString(), tempDatt.Year.ToString());  //fileData Array to string, MAX 2048 chars
                    break;
            }
            sDataString = new EnumWind.strNetData();
            sDataString.set(strNetData, delay);
            _cQueueTxData.Enqueue(sDataString);
            // Position is the queue length right after enqueueing, that is, this message's 1-based
            // place at that moment; TxData reports it in its status line.
            sDataString.Position = _cQueueTxData.Count;
        }

        /// <summary>
        /// Sends pipe-addressed values: the direction, the command char, the pipe number as one
        /// char, then three values zero-padded to four digits and separated by ';'. Example: 'W',
        /// E_PARAM_AI (value 0), pipe 5 and values 12, 300 and 7 give 'W', char 0, char 5, then
        /// "0012;0300;0007", 17 chars in all. Values above 9999 take more digits, and negative ones
        /// get a leading '-'.
        /// </summary>
        public void dataTransfer(EnumWind.eWindData type, char direction, int pipeNo, int valueA, int valueB, int valueC, int delay)
        {
            string strNetData = "";
            EnumWind.strNetData sDataString;
            char dataType = (char)type;
            char pipe = (char)pipeNo;

            strNetData = string.Format("{0}{1}{2}{3, 0:D4};{4, 0:D4};{5, 0:D4}", direction, dataType, pipe, valueA, valueB, valueC);
            sDataString = new EnumWind.strNetData();
            sDataString.set(strNetData, delay);
            _cQueueTxData.Enqueue(sDataString);
            sDataString.Position = _cQueueTxData.Count;
        }

        /// <summary>
        /// Raises StatusAlert with a new object as sender. With no handler attached the invocation
        /// throws a NullReferenceException, which is caught here like any exception from a handler,
        /// so the status message is then lost.
        /// </summary>
        private void statusEvent(string msg)
        {
            AlertEventArgs alert = new AlertEventArgs();
            alert.uuiData = msg;
            try
            {
                StatusAlert(new object(), alert);
            }
            catch (Exception)
            {
            }
        }
        public event DataEventHandler CallAlert;
        public event StatusEventHandler StatusAlert;
        public event DataDiscoveryHandler DiscoveryAlert;

        public delegate void DataDiscoveryHandler(object sender, AlertEventArgs e);
        public delegate void DataEventHandler(object sender, AlertEventArgs e);
        public delegate void StatusEventHandler(object sender, AlertEventArgs e);
    }

    /// <summary>
    /// Event data for StatusAlert: uuiData carries the status text, such as "RX" or a "TX;..."
    /// line.
    /// </summary>
    public class AlertEventArgs : EventArgs
    {
        private string _uui;
        public string uuiData
        {
            get { return _uui; }
            set { _uui = value; }
        }
    }
}
