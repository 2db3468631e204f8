// Starts the game and reads the device's input from standard input, one command a line, printing the
// screen after each; the end of the input or the Quit button ends the run.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Device device = Device.Start();
        Console.WriteLine(device.Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line.Trim());
            string error = device.Run(line.Trim());
            if (error != null) Console.WriteLine("! " + error);
            Console.WriteLine(device.Screen());
        }
    }
}
