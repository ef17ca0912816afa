using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace CsToolsUnitTestHelper;

/// <summary>
/// An ILogger implementation which allows verification of log messages triggered by the object using it as ILogger.
/// </summary>
/// <example>
/// Typical usage may look like:
/// 1. let's imagine you want to check something with this class: 
///   	public class SomeDecentLogDependentObject
///     {
///   		public string DoSomething(int anyValue) => Enumerable.Empty<int>().Average().ToString(CultureInfo.InvariantCulture);
///   }
///   
///   2. Inject/use this logger instance of this object:
///   
///   var loggerFake = new CapturingTestLogger();
///   var testSubject = new SomeDecentLogDependentObject(loggerFake);
///   
///   3. Run your test and verify your logging statements as expected:
///   
///   var someObject = new SomeDecentLogDependentObject(_loggerFake);
///   someObject.DoSomething(12);
///   Assert.IsTrue(_loggerFake.ContainsMessage("The process could not be entered"));
///   
/// </example>
// ReSharper disable once ClassCanBeSealed.Global
public class CapturingTestLogger : ILogger
{
  /// <summary>
  /// Messages are stored with a timestamp prefix, so callers should match on substrings rather than
  /// on whole messages.
  /// </summary>
  private List<string> LoggedMessages { get; } = [];

  /// <summary>
  /// Returns a snapshot, so messages logged afterwards do not show up in it.
  /// </summary>
  public ImmutableList<string> GetLoggedMessages()
  {
    return LoggedMessages.ToImmutableList();
  }

  /// <summary>
  /// Copy all logged messages of another CapturingTestLogger to this instance.
  /// </summary>
  /// <param name="anotherCapturingTestLogger">Logged messages are added to this instance.</param>
  public void Add(CapturingTestLogger anotherCapturingTestLogger)
  {
    // Merged messages are not deduplicated.
    LoggedMessages.AddRange(anotherCapturingTestLogger.LoggedMessages);
    // Every message starts with a round-trip ("O") timestamp, so sorting ordinally orders the
    // merged list by that prefix. The original insertion order of both loggers is lost.
    LoggedMessages.Sort(StringComparer.Ordinal);
  }

  /// <summary>
  /// ILogger interface implementation
  /// </summary>
  public IDisposable? BeginScope<TState>(TState state)
  {
    // Scopes are not tracked, so scope state never appears in the captured messages.
    return null;
  }

  /// <summary>
  /// ILogger interface implementation
  /// </summary>
  public bool IsEnabled(LogLevel logLevel)
  {
    // All levels are enabled, so every call reaches Log and is captured, including Trace and
    // Debug.
    return true;
  }

  /// <summary>
  /// ILogger interface implementation
  /// </summary>
  public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
  {
    // When no exception is logged, the formatter gets a new empty Exception, so it never receives
    // null.
    var message = $"{DateTime.Now:O}: {formatter(state, exception ?? new())}";
    LoggedMessages.Add(message);
    // The callback runs after the message is stored, so it already sees the message in the list.
    Action?.Invoke(message);
  }

  /// <summary>
  /// Check there is at least one message which contains the expected message.
  /// </summary>
  /// <example>
  /// Example usage: 
  /// Assert.IsTrue(_capturingTestLogger.ContainsMessage("File is missing"));
  /// </example>
  /// <param name="message">Value which needs to be accessible in logged messages.</param>
  /// <exception cref="ArgumentException">In case someone wants to check for empty string which is too error prone for common usages.</exception>
  public bool ContainsMessage(string message)
  {
    // An empty needle would match any message, because string.Contains("") is always true.
    if (message.Length == 0)
    {
      throw new ArgumentException("Do not compare against an empty string which is always TRUE. Use IsEmpty() method instead!", nameof(message));
    }

    // Matching ignores case, so "file is missing" also finds "File is Missing".
    return LoggedMessages.Any(m => m.Contains(message, StringComparison.OrdinalIgnoreCase));
  }

  /// <summary>
  /// Delete all loggedMessages.
  /// </summary>
  public void Clear()
  {
    LoggedMessages.Clear();
  }

  /// <summary>
  /// Convert all strings to a simple string
  /// </summary>
  public override string ToString()
  {
    return string.Join(Environment.NewLine, LoggedMessages);
  }

  public bool IsEmpty()
  {
    return LoggedMessages.Count == 0;
  }

  public Action<string>? Action { get; set; }
}

/// <summary>
/// An ILogger implementation which allows verification of log messages triggered by the object using it as ILogger.
/// </summary>
/// <example>
/// Typical usage may look like:
/// 1. let's imagine you want to check something with this class:
///   	public class SomeDecentLogDependentObject
///     {
///   		public string DoSomething(int anyValue) => Enumerable.Empty<int>().Average().ToString(CultureInfo.InvariantCulture);
///   }
///   
///   2. Inject/use this logger instance of this object:
///   
///   var loggerFake = new CapturingTestLogger&lt;SomeDecentLogDependentObject&gt;();
///   var testSubject = new SomeDecentLogDependentObject(loggerFake);
///   
///   3. Run your test and verify your logging statements as expected:
///   
///   var someObject = new SomeDecentLogDependentObject(_loggerFake);
///   someObject.DoSomething(12);
///   Assert.IsTrue(_loggerFake.ContainsMessage("The process could not be entered"));
///   
/// </example>
// ReSharper disable once ClassCanBeSealed.Global
public class CapturingTestLogger<T>
  : CapturingTestLogger, ILogger<T>;
