using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyDrugs.Tests
{
    /// <summary>
    /// Starts the app on the stand-in device, each start in a data folder of its own, with the
    /// drug server stand-in running on its port.
    /// </summary>
    public static class TestDevice
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "mydrugs-tests");

        static TestDevice()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Server = DrugApi.DrugServer.Start();
        }

        public static Microsoft.AspNetCore.Builder.WebApplication Server { get; set; }

        public static Device.Device New() =>
            new Device.Device(Path.Combine(Root, Guid.NewGuid().ToString("N")));

        /// <summary>Waits for what the app does off the UI thread, such as a download it does not await.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++) System.Threading.Thread.Sleep(50);
            Assert.True(condition());
        }

        /// <summary>Adds a drug to the favourites through its details' action sheet.</summary>
        public static void AddFavourite(this Device.Device device, string vnr)
        {
            device.Run("start DrugDetailsActivity --es vnr " + vnr);
            device.Run("tap add_action_button");
            device.Run("tap Lisää omiin lääkkeisiin");
            device.Run("back");
        }

        /// <summary>Runs a command and fails the test if the app crashed on it.</summary>
        public static string Run(this Device.Device device, string command)
        {
            var screen = device.Do(command);
            Assert.DoesNotContain("CRASH", screen);
            Assert.DoesNotContain("error:", screen);
            return screen;
        }
    }
}
