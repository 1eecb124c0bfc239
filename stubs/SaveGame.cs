// Stand-in for the Save Game Free asset (BayatGames.SaveGameFree.SaveGame): one JSON file per key under persistentDataPath.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        public static void Save<T>(string identifier, T obj)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(obj));
        }

        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = PathOf(identifier);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : defaultValue;
        }

        static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier);
    }
}
