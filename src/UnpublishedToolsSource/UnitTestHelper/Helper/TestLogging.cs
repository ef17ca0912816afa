/*
 * Sets up Microsoft logging backed by NLog for tests. Factory is built once, with the NLog
 * provider, when the type is first used. CreateNLogger replaces NLog's global configuration with a
 * colored console target for all levels and logger names. It then creates a logger from Factory
 * and keeps it in Logger. Config throws until CreateNLogger has run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;
using NLog.Targets;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace CsToolsUnitTestHelper;

/// <summary>
/// Logging infrastructure for unit tests
/// </summary>
public static class TestLogging
{
  static LoggingConfiguration? _config;

  /// <summary>
  /// Microsoft Logger Factory to create logger instances
  /// </summary>
  public static ILoggerFactory Factory { get; } = new ServiceCollection().AddLogging(b => b.AddNLog()).BuildServiceProvider().GetRequiredService<ILoggerFactory>();

  /// <summary>
  /// Reference to the logger most recently created by CreateNLogger.
  /// </summary>
  [SuppressMessage("Minor Code Smell",
                   "S1450:Private fields only used as local variables in methods should become local variables",
                   Justification = "<Pending>")]
  public static ILogger? Logger { get; private set; }

  /// <summary>
  /// Gets the configuration.
  /// </summary>
  public static LoggingConfiguration Config
  {
    // Reading Config before the first CreateNLogger call throws instead of returning null.
    get => _config ?? throw new NullReferenceException("Access to logger configuration not yet initialized.");
    private set => _config = value;
  }

  public static ILogger CreateNLogger(string serviceName)
  {
    Console.WriteLine("Initialize logging with hard coded console logging only...");
    // Each call builds a fresh configuration, so the latest call replaces the global settings for
    // all loggers.
    Config = new LoggingConfiguration();
    ColoredConsoleTarget console = new("target1");
    Config.AddTarget(console);
    // The "*" pattern matches every logger name, so nothing is filtered.
    Config.AddRuleForAllLevels(console, "*");
    LogManager.Configuration = Config;
    LogManager.Configuration.Install(new InstallationContext());
    Logger = Factory.CreateLogger(serviceName);
    return Logger;
  }

  public static void Shutdown()
  {
    // This flushes and closes NLog's global state for every logger created through Factory.
    LogManager.Shutdown();
  }
}
