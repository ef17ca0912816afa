using System;
using System.IO;

namespace CsToolsUnitTestHelper;

public static class ResourceHelpers
{
  /// <summary>
  /// Gets content from target-dir from within unittest.
  /// <param name="testdataFilename">Location and name of local file.</param>
  /// </summary>
  public static string GetEmbeddedFileContent(string testdataFilename)
  {
    // Both separator styles are mapped to the platform's own, so "data\\a.json" and "data/a.json"
    // work on any OS.
    testdataFilename = testdataFilename
                       .Replace('\\', Path.DirectorySeparatorChar)
                       .Replace('/', Path.DirectorySeparatorChar);
    // Reads from disk under the test output directory, not from assembly resources.
    var filePath = Path.Combine(AppContext.BaseDirectory, testdataFilename);
    return File.ReadAllText(filePath);
  }
}
