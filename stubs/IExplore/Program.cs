// Stand-in for the web browser that the about box's web button starts with
// Process.Start("IExplore.exe", address). A browser is a host program and is not rebuilt here:
// this one only records the address it was asked to open, on its output and in IExplore.log
// beside itself, and exits.
using System;
using System.IO;

static class IExplore
{
    static void Main(string[] args)
    {
        string address = string.Join(" ", args);
        Console.WriteLine("IExplore stand-in asked to open: " + address);
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IExplore.log");
        File.AppendAllText(log, address + Environment.NewLine);
    }
}
