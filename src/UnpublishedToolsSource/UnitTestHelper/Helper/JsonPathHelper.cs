using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;

namespace CsToolsUnitTestHelper;

public class JsonPathHelper
{
  /// <summary>
  /// Checks a jsonToTest string with given key/value pairs.
  /// </summary>
  /// <param name="jsonToTest">Value to test.</param>
  /// <param name="expectedPathValues">Expected paths and values. Value=null expects path not exists.</param>
  /// <exception cref="ArgumentNullException"></exception>
  /// <example>
  /// CheckValue(jsonFromTest,
  ///            [("$.glossary.title", "Transactional Communications and Logging"),
  ///             ("$.glossary.GlossDiv.title", "S")
  ///     ]);
  /// </example>
  public static void CheckValue(string jsonToTest, (string pathForTest, object? targetValue)[] expectedPathValues)
  {
    // JObject.Parse throws on invalid JSON and when the root is not an object, for example an
    // array.
    var parsedObject = JObject.Parse(jsonToTest) ?? throw new ArgumentNullException(nameof(jsonToTest));
    foreach (var (path, targetValue) in expectedPathValues)
    {
      var result = parsedObject.SelectToken(path);
      // A null target asserts that the path selects nothing.
      if (targetValue is null)
      {
        Assert.IsNull(result, $"{path} should not exist (target value is null)");
      }
      else
      {
        Assert.IsNotNull(result, $"Error found in {path}");
        switch (targetValue)
        {
          case double:
            // The target type picks the conversion: double and int go through ToObject, and string
            // through ToString. ToString gives the raw text of a string token, but formatted JSON
            // for an object or array.
            Assert.AreEqual(targetValue, result.ToObject<double>(), $"Error found in {path}");
            break;
          case string:
            Assert.AreEqual(targetValue, result.ToString(), $"Error found in {path}");
            break;
          case int:
            Assert.AreEqual(targetValue, result.ToObject<int>(), $"Error found in {path}");
            break;
          // Other target types such as long, bool or decimal always fail.
          default:
            Assert.Fail("Unhandled type");
            break;
        }
      }
    }
  }
}
