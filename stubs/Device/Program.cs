// The device program: starts the drug server stand-in and the app, then reads one command a line
// from standard input and prints the screen after each.
using System;
using System.IO;
using System.Linq;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Option(string name) => Array.IndexOf(args, name) is var i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            var dataDir = Option("--data") ?? Path.Combine(Path.GetTempPath(), "mydrugs-device");
            if (Option("--android-version") is string version) DrugApi.DrugServer.AndroidVersion = version.Split('.').Select(int.Parse).ToArray();
            if (!args.Contains("--no-server")) DrugApi.DrugServer.Start();

            var device = new Device(dataDir);
            Console.WriteLine(Device.Help);
            Console.Write(device.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.Write(device.Do(line));
            }
            return 0;
        }
    }
}
