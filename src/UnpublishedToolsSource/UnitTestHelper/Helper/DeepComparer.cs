using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CsToolsUnitTestHelper;

public static class DeepComparer
{
  /// <summary>
  ///   Performs a deep comparison between two objects
  /// </summary>
  /// <param name="obj1">The first object to compare</param>
  /// <param name="obj2">The second object to compare</param>
  /// <returns>
  ///   <see langword="true"/> if the two objects are deep-equal;
  ///   <see langword="false"/> otherwise
  /// </returns>
  public static bool IsDeepEqual(object obj1, object obj2)
  {
    // Properties and fields that hold null reach this point through the recursion.
    if (obj1 == null || obj2 == null)
    {
      return obj1 == obj2; // True only if both are null
    }

    var type = obj1.GetType();
    // Types must match exactly, so a derived instance never equals an instance of its base type.
    if (type != obj2.GetType())
    {
      return false; // Types do not match
    }

    // Strings must be handled here, before the IEnumerable branch, so they are not compared char
    // by char.
    if (IsSimpleValue(type))
    {
      return obj1.Equals(obj2); // Use built in deep compare for types that define it
    }

    // The comparison depends on order: [1,2] and [2,1] are not equal. Dictionaries are compared as
    // key/value pair sequences in enumeration order.
    if (obj1 is IEnumerable enumerable1 && obj2 is IEnumerable enumerable2)
    {
      return CompareEnumerables(enumerable1, enumerable2); // Check for IEnumerable
    }

    // Compare all public properties except indexers, which need index arguments
    foreach (var propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
    {
      var val1 = propertyInfo.GetValue(obj1);
      var val2 = propertyInfo.GetValue(obj2);

      if (!IsDeepEqual(val1, val2))
      {
        return false;
      }
    }

    // Compare all public fields
    foreach (var fieldInfo in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
    {
      var val1 = fieldInfo.GetValue(obj1);
      var val2 = fieldInfo.GetValue(obj2);

      if (!IsDeepEqual(val1, val2))
      {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  ///   Check if a given type is a value type (struct) that defines a Compare method satisfying IEquatable
  /// </summary>
  /// <param name="type"></param>
  /// <returns></returns>
  private static bool IsSimpleValue(Type type)
  {
    // Check if it's a primitive type, enum, or has an overridden Equals method for decimal
    if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
    {
      return true;
    }

    // Check if it's a value type with an Equals method defined
    if (type.IsValueType && typeof(IEquatable<>).MakeGenericType(type).IsAssignableFrom(type))
    {
      return true;
    }

    // Ensure it's not a complex object with properties or fields
    var isComplexType = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Any(p => p.GetIndexParameters().Length == 0)
                        || type.GetFields(BindingFlags.Public | BindingFlags.Instance).Length != 0;

    // A type with no public members and no enumeration falls back to Equals, which is reference
    // equality unless it is overridden.
    return !isComplexType && !typeof(IEnumerable).IsAssignableFrom(type);
  }

  /// <summary>
  ///   Compares the content of two enumerables
  /// </summary>
  /// <param name="enum1"></param>
  /// <param name="enum2"></param>
  /// <returns></returns>
  private static bool CompareEnumerables(IEnumerable enum1, IEnumerable enum2)
  {
    var enumerator1 = enum1.GetEnumerator();
    var enumerator2 = enum2.GetEnumerator();

    try
    {
      while (enumerator1.MoveNext())
      {
        // Fails when the second sequence runs out first or when any pair of items differs.
        if (!(enumerator2.MoveNext() && IsDeepEqual(enumerator1.Current, enumerator2.Current)))
        {
          return false;
        }
      }

      // The second sequence must also be exhausted. For [1,2] against [1,2,3], the extra item
      // makes this return false.
      return !enumerator2.MoveNext();
    }
    finally
    {
      (enumerator1 as IDisposable)?.Dispose();
      (enumerator2 as IDisposable)?.Dispose();
    }
  }
}
