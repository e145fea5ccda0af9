using System;
using System.IO;
using Newtonsoft.Json;
namespace KTCommon;

/// <summary>
/// The shared settings of the store's client apps, kept in one JSON file in the user's
/// application-data folder. Each get reads the file and each set writes it at once.
/// </summary>
public static class Settings
{
    class Values
    {
        public string Server = "", Port = "", UserId = "", Password = "", DefaultPrinter = "";
        public string[] Printers = new string[0];
    }
    static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KTCommon", "Settings.json");
    static Values Load() {
        string path = FilePath;
        return File.Exists(path) ? JsonConvert.DeserializeObject<Values>(File.ReadAllText(path)) : new Values();
    }
    static void Save(Action<Values> change) {
        Values values = Load();
        change(values);
        string path = FilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
    }
    public static string Server { get => Load().Server; set => Save(v => v.Server = value); }
    public static string Port { get => Load().Port; set => Save(v => v.Port = value); }
    public static string UserId { get => Load().UserId; set => Save(v => v.UserId = value); }
    public static string Password { get => Load().Password; set => Save(v => v.Password = value); }
    public static string DefaultPrinter { get => Load().DefaultPrinter; set => Save(v => v.DefaultPrinter = value); }
    public static string[] Printers { get => Load().Printers; set => Save(v => v.Printers = value); }
}
