/*
 * Unit tests for the capturing logger, which keeps formatted messages in memory, and for the
 * NLog-backed logger, which writes to the console. The console test swaps Console.Out and restores
 * it, and it shuts logging down in a finally block so later tests see the normal state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using NLog;

namespace CsToolsUnitTestHelper.Tests;

[TestClass]
public class CapturingTestLoggerTests
{
  [TestMethod]
  public void CapturesFormattedMessagesAndFindsThemIgnoringCase()
  {
    var seen = new List<string>();
    // Action receives each formatted message, so "seen" ends up equal to the stored list.
    var logger = new CapturingTestLogger<CapturingTestLoggerTests> { Action = seen.Add };

    logger.LogWarning("File {name} is missing", "a.txt");

    // Matching is case-insensitive against the message after "{name}" has been replaced by
    // "a.txt".
    Assert.IsTrue(logger.ContainsMessage("FILE a.txt IS MISSING"));
    Assert.IsFalse(logger.ContainsMessage("is present"));
    CollectionAssert.AreEqual(seen, logger.GetLoggedMessages());
    // An empty search text is rejected with an ArgumentException.
    Assert.ThrowsExactly<ArgumentException>(() => logger.ContainsMessage(""));
    logger.Clear();
    Assert.IsTrue(logger.IsEmpty());
  }

  [TestMethod]
  public void AddTakesTheOtherLoggersMessagesSorted()
  {
    var other = new CapturingTestLogger();
    other.LogInformation("early");
    var logger = new CapturingTestLogger();
    logger.LogInformation("late");

    // Add merges the other logger's messages and sorts them, so "early" comes before "late".
    // EndsWith is used because each entry has a prefix in front of the text.
    logger.Add(other);

    var messages = logger.GetLoggedMessages();
    Assert.AreEqual(2, messages.Count);
    Assert.EndsWith("early", messages[0]);
    Assert.EndsWith("late", messages[1]);
  }
}

[TestClass]
public class TestLoggingTests
{
  [TestMethod]
  public void CreateNLoggerWritesToTheColoredConsole()
  {
    var original = Console.Out;
    using var output = new StringWriter();
    Console.SetOut(output);
    try
    {
      TestLogging.CreateNLogger("nlog-test").LogWarning("Hello {who}", "console");
      // Flushing makes sure the output reaches the writer before it is read.
      LogManager.Flush();
    }
    finally
    {
      Console.SetOut(original);
      TestLogging.Shutdown();
    }

    // The expected line has the form level|logger name|message.
    Assert.Contains("WARN|nlog-test|Hello console", output.ToString());
  }
}
