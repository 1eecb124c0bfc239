// The "remote ..." commands: act as the other clients through the Photon stand-in (not yet written).
public static class Remote
{
    public static void Execute(string[] words)
    {
        Host.Output.WriteLine("remote: not yet written");
    }
}
