/*
 * Provides a test-failure exception type and two static helpers. One helper throws MSTest's
 * AssertFailedException when a condition is false. The other lists the public instance property
 * names of an object's runtime type. The exception only forwards its message and optional inner
 * exception to Exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CsToolsUnitTestHelper;

[Serializable]
[SuppressMessage("Minor Code Smell",
                 "S4200:Native methods should be wrapped",
                 Justification = "<Pending>")]
[ExcludeFromCodeCoverage]
public sealed class FailedUnittestException
  : Exception
{
  /// <summary>
  /// The empty default message lets callers throw this without any arguments.
  /// </summary>
  public FailedUnittestException(string message = "")
    : base(message)
  {
  }

  public FailedUnittestException(string message, Exception innerException)
    : base(message, innerException)
  {
  }
}

[SuppressMessage("Major Code Smell",
                 "S3928:Parameter names used into ArgumentException constructors should match an existing one",
                 Justification = "<Pending>")]
public static class UnittestHelperClasses
{
  // ReSharper disable once UnusedMember.Global
  public static void Assert(bool condition, string message)
  {
    if (!condition)
    {
      // Throwing the MSTest exception type makes the test runner report this as a failed
      // assertion.
      throw new AssertFailedException(message);
    }
  }

  public static List<string> GetPropertyList(object obj)
  {
    ArgumentNullException.ThrowIfNull(obj, paramName: nameof(obj));
    // Names come from the runtime type, so a derived object passed as a base reference also lists
    // the derived properties; static and non-public properties are left out.
    return obj.GetType()
           .GetProperties(BindingFlags.Instance | BindingFlags.Public)
           .Select(property => property.Name)
           .ToList();
  }
}
