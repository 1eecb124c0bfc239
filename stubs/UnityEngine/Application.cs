// Stand-in for Unity's Application, Screen, Cursor, SystemInfo, Profiling.Profiler and Rendering.GraphicsDeviceType.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        // Set by the host.
        public static string version { get; set; } = "1.0";
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "EyeMoTPaint3DX");

        public static void Quit()
        {
            Engine.Quit();
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        // Set by the host.
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        static Cursor()
        {
            Engine.Resetting += () => visible = true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the process architecture here, whereas Unity gives the processor's name.
        /// </summary>
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// A fixed null device here; Unity reports the actual graphics device.
        /// </summary>
        public static string graphicsDeviceName => "Null Device";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1048576);
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)GC.GetTotalMemory(false);
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}
