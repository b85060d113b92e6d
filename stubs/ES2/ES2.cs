// Stand-in for Easy Save 2: keys saved for real in one JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    static JsonSerializerOptions options = new() { IncludeFields = true };
    static string FilePath => Path.Combine(Directory.CreateDirectory(Application.persistentDataPath).FullName, "ES2.json");

    static JsonObject Read() => File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject() : new JsonObject();

    public static bool Exists(string key) => Read().ContainsKey(key);
    public static T Load<T>(string key) => Read()[key].Deserialize<T>(options);
    public static List<T> LoadList<T>(string key) => Load<List<T>>(key);
    public static void DeleteDefaultFile() => File.Delete(FilePath);

    public static void Save<T>(T value, string key)
    {
        JsonObject all = Read();
        all[key] = JsonSerializer.SerializeToNode(value, options);
        File.WriteAllText(FilePath, all.ToJsonString());
    }
}
