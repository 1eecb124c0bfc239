// Registers the prefabs that Resources.Load finds (not yet written).
public static class Prefabs
{
    public static void Register()
    {
    }
}
