// Stand-in for the wind-chest control module (a device this machine lacks), started by hand:
//   mono WindladeModule.exe [--address 127.0.0.1] [--port 24808] [--hexswitch 08]
//        [--firmware WI_FW_2_2_12] [--state FILE] [--interface lo] [--reply-to 127.0.0.1]
// A line "play PIPE VELOCITY VALUE" on standard input sends a played note to the connected GUI.
using System;
using System.Threading;

namespace WindladeModule
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ModuleOptions options = new ModuleOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--address": options.Address = value; break;
                    case "--port": options.Port = int.Parse(value); break;
                    case "--hexswitch": options.HexSwitch = value; break;
                    case "--firmware": options.Firmware = value; break;
                    case "--state": options.StateFile = value; break;
                    case "--interface": options.Interface = value; break;
                    case "--reply-to": options.ReplyTo = value; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }

            ModuleServer module = new ModuleServer(options);
            module.Start();
            try
            {
                module.StartDiscovery();
            }
            catch (Exception e)
            {
                module.Log("discovery off: " + e.Message);
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 4 && words[0] == "play")
                    module.Play(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
                else if (words.Length > 0)
                    module.Log("unknown command: " + line);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
