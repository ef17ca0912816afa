using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CsToolsUnitTestHelper;

public class JsonUnitTestHelper
{
  /// <summary>
  /// Load a JSON string from file into an serializable object
  /// </summary>
  /// <typeparam name="T">Output data type</typeparam>
  /// <param name="fileName">File to load</param>
  /// <param name="settings">Load settings for serializer</param>
  /// <returns>Typed value from JSON</returns>
  public static T? LoadAndParse<T>(string fileName, JsonSerializerSettings? settings = null)
  {
    // The path is relative to the test output directory, so the file must be copied there on
    // build.
    var content = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, fileName)) ?? "{}";
    // With null settings, Json.NET defaults apply. Empty content yields default(T).
    return JsonConvert.DeserializeObject<T>(content, settings);
  }

  /// <summary>
  /// Load a JSON string from file into an JObject for which its content can be manipulated
  /// </summary>
  /// <param name="fileName">File to load</param>
  /// <param name="settings">Load settings for serializer</param>
  /// <returns>Parsed JObject from JSON</returns>
  public static JObject LoadAndParse(string fileName, JsonLoadSettings? settings = null)
  {
    var content = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, fileName)) ?? "{}";
    // An empty file makes JObject.Parse throw instead of returning an empty object.
    return JObject.Parse(content, settings);
  }
}
