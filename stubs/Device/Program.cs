// Stands in for the phone: starts the app in the console device and reads a person's taps, text, checks and swipes.
using ConsoleHost;
using Microsoft.Maui.Hosting;

HostOutput.Written += line => Console.WriteLine(">> " + line);
var device = ConsoleDevice.Start(Juice_Pro_Evolve.MauiProgram.CreateMauiApp);
Console.WriteLine(device.Render());
Console.WriteLine(ConsoleDevice.Help);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.WriteLine(device.Execute(line));
