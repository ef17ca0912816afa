using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace CsToolsUnitTestHelper;

public static class DebugHelper
{
  /// <summary>
  /// Creates a file in current working directory with content given.
  /// Creates directories automatically
  /// </summary>
  /// <param name="filename">Filename to save the content in.</param>
  /// <param name="content">Content + encoding used.</param>
  /// <param name="logger">Optional log information.</param>
  /// <param name="caller">Optional name of calling method.</param>
  public static void SaveFile(string filename, object content, ILogger? logger = null, [CallerMemberName] string caller = "")
  {
    // Relative names resolve against the current working directory, not the test binaries'
    // directory.
    var target = Path.Combine(Directory.GetCurrentDirectory(), filename);
    Directory.CreateDirectory(Path.GetDirectoryName(target) ?? "");
    switch (content)
    {
      case byte[] bytes:
        File.WriteAllBytes(target, bytes);
        logger?.LogDebug("{method}: Wrote file |{filename}|", caller, target);
        break;
      case string text:
        File.WriteAllText(target, text);
        logger?.LogDebug("{method}: Wrote file |{filename}|", caller, target);
        break;
      // Content other than byte[] or string is ignored: no file is written and nothing is logged.
      default:
        break;
    }
  }
}
