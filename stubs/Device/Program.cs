// The launcher: `EXTERNAL_STORAGE=<folder> dotnet run --project stubs/Device` starts BrisaTec on the Mono.Android
// stand-in; each line typed is one touch (see README.md for the commands).
using System;

var driver = new Device.Driver();
Console.WriteLine(driver.Start());
Console.WriteLine(Device.Driver.Screen());
string line;
while (!driver.Ended && (line = Console.ReadLine()) != null)
{
    string output = driver.Run(line);
    if (output.Length > 0)
        Console.WriteLine(output);
}
