// Base of the tests: a fresh engine, game statics and data folder for each test, the game started at the title.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Directory.CreateTempSubdirectory("eyemot").FullName;
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        // Invariant culture keeps number and colour text, such as "N1" scores and Color strings,
        // the same on every machine the expected strings are compared on.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        ResetStatics();
        // A fixed seed makes random-driven play repeat from run to run.
        UnityEngine.Random.InitState(1);
        Console.SetOut(Log);
        Host.Output = Log;
        Host.Start(Folder);
        // The eye-mouse helper answers from its own thread: a test ends only after its start-up exchange.
        SpinWait.SpinUntil(() =>
        {
            // Console.Out is now the synchronized writer over Log, so holding its lock keeps the
            // helper thread from writing while the text is read.
            lock (Console.Out)
            {
                return Log.ToString().Contains("args.Data: 1");
            }
        }, 5000);
    }

    // The game keeps its state in statics: back to their initial values, as at a fresh start.
    static void ResetStatics()
    {
        foreach (Type type in typeof(VariableScripts).Assembly.GetTypes())
        {
            // Static fields of an open generic type belong to each closed type, so they cannot be
            // set here.
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants cannot be set; readonly statics get their values from the rerun
                // initializer below.
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            // Zeroing comes first, so fields with an initializer end at their declared values and
            // the rest stay at zero or null.
            if (type.TypeInitializer != null)
            {
                Rerun(type.TypeInitializer);
            }
        }
    }

    // Runs a static initializer again: reflection's Invoke no longer reruns one that already ran.
    static void Rerun(ConstructorInfo initializer)
    {
        // Owned by the declaring type and skipping visibility checks, so the private static
        // constructor can be called.
        var method = new DynamicMethod("Rerun", null, Type.EmptyTypes, initializer.DeclaringType, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, initializer);
        il.Emit(OpCodes.Ret);
        method.Invoke(null, null);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Execute(line);
        }
    }

    protected static string Show(string path) => Host.Show(path);

    public void Dispose()
    {
        Engine.Quit();
        Engine.Reset();
        Console.SetOut(console);
        Host.Output = console;
        // A file still open in the folder makes Delete throw IOException; the folder is then left
        // behind instead of failing the test.
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }
}
