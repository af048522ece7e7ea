// The host's part of a phone, and no more: it starts the web API stand-in on the address of the app's strings.xml,
// then launches the app's launcher activity on the stand-in device, with this console as its screen.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Android;

class Program
{
    static async Task Main()
    {
        var device = new Device(Assembly.Load("Truck_Planner"), Path.Combine(AppContext.BaseDirectory, "device-data"));
        var address = device.Resources.GetString(device.Resources.GetIdentifier("baseAddress", "string", null));
        await using (await TruckApi.TruckApiServer.Start(address, Path.Combine(AppContext.BaseDirectory, "data.json")))
            DeviceConsole.Run(device, Console.In, Console.Out);
    }
}
