using System.Text.Json;

namespace Galvaza.Shared.Json;

public static class JSonHelper
{
    /// <summary>
    /// Writes JSON on one line, without indentation.
    /// </summary>
    public static readonly JsonSerializerOptions Compact = new()
    {
        WriteIndented = false,
    };

    /// <summary>
    /// Serializes the value with the given options and returns the JSON text.
    /// </summary>
    public static string SaveAsJson<T>(this T value, JsonSerializerOptions options)
        => JsonSerializer.Serialize(value, options);
}
