// The start: does Unity's part (see Host) and reads typed commands from standard input, one a line.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EyeMoTPaint3DX");
        Host.Start(data);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Host.Execute(line))
        {
        }
    }
}
