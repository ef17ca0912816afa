/*
 * Unit tests for loading JSON test data, reading embedded resources, deep object comparison, debug
 * file saving and the small reflection and assert helpers. Sample and Indexed are fixture types
 * built only for these checks. Sample mixes properties with a public field, and Indexed carries an
 * indexer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CsToolsUnitTestHelper.Tests;

public class Sample
{
  public string? Name { get; set; }
  public List<int> Values { get; set; } = [];
  /// <summary>
  /// Child is a field rather than a property. It is still compared deeply, but GetPropertyList
  /// leaves it out.
  /// </summary>
  public Sample? Child;
}

public class Indexed
{
  public int Size { get; set; }
  /// <summary>
  /// The indexer has no stored values. The tests show that a type with an indexer can be compared,
  /// with Size deciding the result.
  /// </summary>
  public int this[int index] => index * Size;
}

[TestClass]
public class TestDataTests
{
  [TestMethod]
  public void LoadAndParseReadsTheShippedFileTypedAndAsJObject()
  {
    var typed = JsonUnitTestHelper.LoadAndParse<Sample>("TestData/sample.json");
    Assert.AreEqual("sample", typed?.Name);
    CollectionAssert.AreEqual(new List<int> { 1, 2 }, typed?.Values);
    // The untyped overload returns a node that can be indexed by key and then by position. Casting
    // to int? reads the second entry of "values" as 2.
    Assert.AreEqual(2, (int?)JsonUnitTestHelper.LoadAndParse("TestData/sample.json")["values"]?[1]);
  }

  [TestMethod]
  public void GetEmbeddedFileContentAcceptsBackslashSeparators()
  {
    // Backslashes in the resource path are accepted just like forward slashes.
    Assert.Contains("\"sample\"", ResourceHelpers.GetEmbeddedFileContent("TestData\\sample.json"));
  }
}

[TestClass]
public class DeepComparerTests
{
  /// <summary>
  /// Every object is named "root" and gets a child, so two results differ only in the child's name
  /// and the list values.
  /// </summary>
  private static Sample Make(string childName, params int[] values) =>
    new() { Name = "root", Values = [.. values], Child = new Sample { Name = childName } };

  [TestMethod]
  public void IsDeepEqualComparesNestedValuesListsTypesAndNull()
  {
    Assert.IsTrue(DeepComparer.IsDeepEqual(Make("c", 1, 2), Make("c", 1, 2)));
    Assert.IsFalse(DeepComparer.IsDeepEqual(Make("c", 1, 2), Make("d", 1, 2)));
    // Lists of different length are unequal even when the shared prefix matches.
    Assert.IsFalse(DeepComparer.IsDeepEqual(Make("c", 1, 2), Make("c", 1, 2, 3)));
    Assert.IsFalse(DeepComparer.IsDeepEqual(Make("c"), "root"));
    // Two nulls count as equal, but one null against an object does not.
    Assert.IsTrue(DeepComparer.IsDeepEqual(null!, null!));
    Assert.IsFalse(DeepComparer.IsDeepEqual(Make("c"), null!));
    Assert.IsTrue(DeepComparer.IsDeepEqual(new Indexed { Size = 2 }, new Indexed { Size = 2 }));
    Assert.IsFalse(DeepComparer.IsDeepEqual(new Indexed { Size = 2 }, new Indexed { Size = 3 }));
  }
}

[TestClass]
public class DebugHelperTests
{
  [TestMethod]
  public void SaveFileWritesStringsAndBytesOnly()
  {
    // A unique folder name stops runs from colliding, and the finally block removes it
    // recursively.
    var folder = "debug-" + Guid.NewGuid().ToString("N");
    try
    {
      DebugHelper.SaveFile(Path.Combine(folder, "text.txt"), "hello");
      // SaveFile creates the missing "sub" directory itself.
      DebugHelper.SaveFile(Path.Combine(folder, "sub", "data.bin"), new byte[] { 1, 2 });
      // An int payload is neither a string nor bytes, so no file is written.
      DebugHelper.SaveFile(Path.Combine(folder, "other.txt"), 42);

      Assert.AreEqual("hello", File.ReadAllText(Path.Combine(folder, "text.txt")));
      CollectionAssert.AreEqual(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(folder, "sub", "data.bin")));
      Assert.IsFalse(File.Exists(Path.Combine(folder, "other.txt")));
    }
    finally
    {
      Directory.Delete(folder, true);
    }
  }
}

[TestClass]
public class UnittestHelperClassesTests
{
  [TestMethod]
  public void AssertThrowsOnlyForFalse()
  {
    UnittestHelperClasses.Assert(true, "fine");
    var failed = Assert.ThrowsExactly<AssertFailedException>(() => UnittestHelperClasses.Assert(false, "broken"));
    Assert.AreEqual("broken", failed.Message);
  }

  [TestMethod]
  public void GetPropertyListNamesPublicInstanceProperties()
  {
    // AreEquivalent ignores order. The public field Child is not listed.
    CollectionAssert.AreEquivalent(new List<string> { "Name", "Values" }, UnittestHelperClasses.GetPropertyList(new Sample()));
    Assert.ThrowsExactly<ArgumentNullException>(() => UnittestHelperClasses.GetPropertyList(null!));
  }
}
