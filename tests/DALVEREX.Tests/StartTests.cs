using System;
using System.IO;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Device tests share one app process (Application.Current, DependencyService, MessagingCenter): they run one at a time.
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection
    {
    }

    // The start: the device launches MainActivity against the server stand-in and LoginFR comes up.
    [Collection("Device")]
    public class StartTests
    {
        [Fact]
        public void MainActivityStartsOnLoginAndTakesCommands()
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-start-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                device.Launch();

                Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
                Assert.Equal("LoginFR", device.CurrentPage.GetType().Name);
                Assert.Contains("[EntryPassword: ]", device.Screen());

                device.Type("EntryUsername", "nobody@example.com");
                device.Type("EntryPassword", "wrong-password");
                device.Tap("ButtonLogin");

                Assert.True(device.WaitFor("!! alert"), device.Screen());
                Assert.Equal("LoginFR", device.CurrentPage.GetType().Name);
            }
            Directory.Delete(data, true);
        }
    }
}
