/*
 * Test fixture shared by the module tests: each Module owns a ModuleServer with a silenced log and
 * a WindNet whose status messages are collected for polling. Every instance uses the server's
 * default port, which is why the assembly turns off xUnit's parallel test runs. Two modules at
 * once therefore need different loopback addresses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ClassWindNet;
using WindladeModule;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindTests
{
    /// <summary>
    /// Starts the module stand-in in-process on its default port (WindNet.connect tries 443, then
    /// 24808) and connects a WindNet to it, as UC_ModuleTab.Connect does.
    /// </summary>
    public sealed class Module : IDisposable
    {
        public readonly ModuleServer Server;
        public readonly WindNet Net = new WindNet();
        public readonly List<string> Status = new List<string>();

        public Module(string hexSwitch = "08", string firmware = "WI_FW_2_2_12", string stateFile = null, bool connect = true, string address = "127.0.0.1")
        {
            // Raises the pool's minimum, so up to 16 threads are created on demand without the
            // pool's gradual ramp-up.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            Server = new ModuleServer(new ModuleOptions { Address = address, HexSwitch = hexSwitch, Firmware = firmware, StateFile = stateFile, Log = TextWriter.Null });
            Server.Start();
            // Status is filled on whatever thread raises StatusAlert and is read by HasStatus, so
            // both sides lock it.
            Net.StatusAlert += (sender, e) => { lock (Status) Status.Add(e.uuiData); };
            if (connect)
            {
                Net.connect(address);
                WaitFor(() => HasStatus("network task RX started") && HasStatus("network transfer task started"));
            }
        }

        public ModuleState State { get { return Server.State; } }

        /// <summary>Waits until the condition holds, as the stand-in applies frames on its own thread.</summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // The condition is tested before the deadline, so one that already holds returns at
            // once; after that it is polled every 20 ms.
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "condition not met in time");
                Thread.Sleep(20);
            }
        }

        public bool HasStatus(string text)
        {
            lock (Status) return Status.Contains(text);
        }

        public void Dispose()
        {
            Net.disconnect();
            WaitFor(() => !Net.IsConnected);
            Thread.Sleep(100);
            // The server is stopped only after the client has reported that it is disconnected.
            Server.Stop();
        }
    }
}
