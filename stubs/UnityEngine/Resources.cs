// Stand-in for Unity's Resources: the host registers prefab templates by name; Load returns them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        public static void Register(string name, GameObject template)
        {
            templates[name] = template;
        }

        public static Object Load(string path) => templates.TryGetValue(path, out GameObject t) ? t : null;
    }
}
