// The start: does Unity's part (see Host) and reads typed commands from standard input, one a line. The environment
// variable EYEMOT_MICROPHONE names the stand-in microphone (none without it).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EyeMoTPaint3DX");
        Host.Start(data, Environment.GetEnvironmentVariable("EYEMOT_MICROPHONE"));
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Host.Execute(line))
        {
        }
    }
}
