// Stand-in for Windows.Storage app data from the Windows SDK projection, which only works on
// Windows. LocalSettings is written through to LocalState/settings.json under the running
// program's folder and read back when the next process starts.
using System.Text.Json;

namespace Windows.Storage;

/// <summary>
/// The app's data: its local folder and its local settings.
/// </summary>
public sealed class ApplicationData
{
    public static ApplicationData Current { get; } = new();
    public StorageFolder LocalFolder { get; } = new(Path.Combine(AppContext.BaseDirectory, "LocalState"));
    public ApplicationDataContainer LocalSettings { get; }

    private ApplicationData() => LocalSettings = new(Path.Combine(LocalFolder.Path, "settings.json"));
}

public sealed class StorageFolder(string path)
{
    public string Path { get; } = path;
}

public sealed class ApplicationDataContainer(string file)
{
    public ApplicationDataContainerSettings Values { get; } = new(file);
}

/// <summary>
/// Settings by key. Reading a missing key gives null; each write saves the whole set to its file
/// and throws as File does when the file can't be written.
/// </summary>
public sealed class ApplicationDataContainerSettings
{
    private readonly string file;
    private readonly Dictionary<string, object> values = [];

    internal ApplicationDataContainerSettings(string file)
    {
        this.file = file;
        if (File.Exists(file))
            foreach (var property in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                values[property.Name] = Read(property.Value);
    }

    public object? this[string key]
    {
        get => values.GetValueOrDefault(key);
        set
        {
            values[key] = value!;
            Write();
        }
    }

    public void Clear()
    {
        values.Clear();
        Write();
    }

    private void Write()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        File.WriteAllText(file, JsonSerializer.Serialize(values));
    }

    /// <summary>
    /// Numbers come back as double, objects as composite values.
    /// </summary>
    private static object Read(JsonElement element)
    {
        if (element.ValueKind == JsonValueKind.Object)
        {
            var composite = new ApplicationDataCompositeValue();
            foreach (var property in element.EnumerateObject()) composite[property.Name] = Read(property.Value);
            return composite;
        }
        return element.ValueKind switch
        {
            JsonValueKind.String => element.GetString()!,
            JsonValueKind.Number => element.GetDouble(),
            _ => element.GetBoolean(),
        };
    }
}

/// <summary>
/// Several values kept together under one settings key. Reading a missing key gives null.
/// </summary>
public sealed class ApplicationDataCompositeValue : Dictionary<string, object>
{
    public new object? this[string key]
    {
        get => this.GetValueOrDefault(key);
        set => base[key] = value!;
    }
}
