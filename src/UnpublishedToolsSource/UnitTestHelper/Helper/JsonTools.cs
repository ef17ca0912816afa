/*
 * Produces a canonical JSON string by rewriting every object with its properties in sorted key
 * order, keeping array element order and scalar values unchanged. SortJsonElement dispatches on
 * the value kind. The object and array branches write through a Utf8JsonWriter into a memory
 * stream, and re-parse each child's sorted text so they can embed it. Two documents that differ
 * only in key order then compare equal as strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace CsToolsUnitTestHelper;

public static class JsonTools
{
  /// <summary>
  /// Sorts json by using alphabetical sorting of all keys in all objects.
  /// Should be used for comparing json.
  /// </summary>
  /// <param name="inputJson">JSON string to sort.</param>
  /// <param name="writerOptions">Format options</param>
  /// <returns>String containing sorted json.</returns>
  public static string SortJsonString(string inputJson, JsonWriterOptions? writerOptions = default)
  {
    var options = new JsonSerializerOptions() { WriteIndented = true };
    // Default writer options are not indented, so objects and arrays come out compact unless the
    // caller sets Indented.
    var writeOptions = writerOptions ?? new JsonWriterOptions();
    // Invalid JSON throws here. The document must stay alive for the whole walk, because every
    // JsonElement refers to it.
    using var jsonDocument = JsonDocument.Parse(inputJson);
    return SortJsonElement(jsonDocument.RootElement, options, writeOptions);
  }

  private static string SortJsonElement(JsonElement element, JsonSerializerOptions options, JsonWriterOptions writerOptions)
  {
    return element.ValueKind switch
    {
      JsonValueKind.Object => SortJsonObject(element, options, writerOptions),
      JsonValueKind.Array  => SortJsonArray(element, options, writerOptions),
      _ => JsonSerializer.Serialize(element, options)
    };
  }

  private static string SortJsonObject(JsonElement element, JsonSerializerOptions options, JsonWriterOptions writerOptions)
  {
    // This uses the default string comparer, not an ordinal one. Add throws on duplicate names, so
    // input such as {"a":1,"a":2} fails.
    var sortedProperties = new SortedDictionary<string, JsonElement>();
    foreach (var property in element.EnumerateObject())
    {
      sortedProperties.Add(property.Name, property.Value);
    }

    using var stream = new MemoryStream();
    using (var writer = new Utf8JsonWriter(stream, writerOptions))
    {
      writer.WriteStartObject();
      foreach (var sortedProperty in sortedProperties)
      {
        writer.WritePropertyName(sortedProperty.Key);
        // Each child is sorted to text and parsed again so it can be written as one element;
        // recursion goes as deep as the nesting.
        using var jsonDocument = JsonDocument.Parse(SortJsonElement(sortedProperty.Value, options, writerOptions));
        jsonDocument.RootElement.WriteTo(writer);
      }

      writer.WriteEndObject();
    }

    // The writer is disposed when its block ends, which flushes it, so the stream is complete
    // before it is rewound and read.
    stream.Seek(0, SeekOrigin.Begin);
    using var reader = new StreamReader(stream);
    return reader.ReadToEnd();
  }

  private static string SortJsonArray(JsonElement element, JsonSerializerOptions options, JsonWriterOptions writerOptions)
  {
    using var stream = new MemoryStream();
    using (var writer = new Utf8JsonWriter(stream, writerOptions))
    {
      writer.WriteStartArray();
      foreach (var item in element.EnumerateArray())
      {
        using var jsonDocument = JsonDocument.Parse(SortJsonElement(item, options, writerOptions));
        jsonDocument.RootElement.WriteTo(writer);
      }

      writer.WriteEndArray();
    }

    stream.Seek(0, SeekOrigin.Begin);
    using var reader = new StreamReader(stream);
    return reader.ReadToEnd();
  }
}
