/*
 * Unit tests that pin down how the XML and JSON check helpers behave. Each test is independent and
 * only shares the constant input document of its class. Failures are detected through the exact
 * exception type each helper throws: FailedUnittestException for XML checks and
 * AssertFailedException for JSON checks.
 */
using System.IO;
using System.Text;
using System.Text.Json;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CsToolsUnitTestHelper.Tests;

[TestClass]
public class CheckXmlHelperTests
{
  private const string Xml = "<root><item id=\"7\">text</item></root>";

  [TestMethod]
  public void CheckXmlValueAcceptsMatchingElementsAndAttributes()
  {
    CheckXmlHelper.CheckXmlValue(Xml, "/root/item", "text");
    CheckXmlHelper.CheckXmlValue(Xml, "/root/item/@id", "7");
  }

  [TestMethod]
  public void CheckXmlValueThrowsForWrongValueAndMissingNode()
  {
    // A wrong value gives a message that shows both sides in brackets.
    var wrong = Assert.ThrowsExactly<FailedUnittestException>(() => CheckXmlHelper.CheckXmlValue(Xml, "/root/item", "other"));
    Assert.Contains("Expected=[other] Found=[text]", wrong.Message);
    // A path that matches no node counts as an empty found value, so the message ends in
    // "Found=[]".
    var missing = Assert.ThrowsExactly<FailedUnittestException>(() => CheckXmlHelper.CheckXmlValue(Xml, "/root/none", "x"));
    Assert.Contains("Expected=[x] Found=[]", missing.Message);
  }

  [TestMethod]
  public void GetXmlAsBeautifiedStringIndentsWithTabs()
  {
    var doc = new XmlDocument();
    doc.LoadXml(Xml);

    // With no encoding argument the declaration says utf-8, lines end in a bare "\n", and each
    // nesting level is indented by one tab.
    Assert.AreEqual("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n\t<item id=\"7\">text</item>\n</root>",
                    CheckXmlHelper.GetXmlAsBeautifiedString(doc));
    // Passing Encoding.Unicode changes only the declaration, to utf-16. The indenting stays the
    // same.
    Assert.AreEqual("<?xml version=\"1.0\" encoding=\"utf-16\"?>\n<root>\n\t<item id=\"7\">text</item>\n</root>",
                    CheckXmlHelper.GetXmlAsBeautifiedString(doc, Encoding.Unicode));
  }

  [TestMethod]
  public void ShowXmlHandsTheBeautifiedXmlFileToTheOpener()
  {
    var doc = new XmlDocument();
    doc.LoadXml(Xml);

    // ShowXml returns the path of the file it wrote. Its content is the same string that
    // GetXmlAsBeautifiedString gives with the default encoding.
    var path = CheckXmlHelper.ShowXml(doc);

    Assert.EndsWith(".xml", path);
    Assert.AreEqual(CheckXmlHelper.GetXmlAsBeautifiedString(doc), File.ReadAllText(path));
  }
}

[TestClass]
public class JsonPathHelperTests
{
  private const string Json = "{ \"a\": { \"d\": 1.5, \"s\": \"x\", \"i\": 3, \"l\": 4 } }";

  [TestMethod]
  public void CheckValueAcceptsMatchingValuesAndMissingPaths()
  {
    // A null expected value means the path must not exist, so "$.a.none" passes.
    JsonPathHelper.CheckValue(Json, [("$.a.d", 1.5), ("$.a.s", "x"), ("$.a.i", 3), ("$.a.none", null)]);
  }

  [TestMethod]
  public void CheckValueFailsForWrongValuesExistingPathsAndUnhandledTypes()
  {
    Assert.ThrowsExactly<AssertFailedException>(() => JsonPathHelper.CheckValue(Json, [("$.a.d", 2.5)]));
    Assert.ThrowsExactly<AssertFailedException>(() => JsonPathHelper.CheckValue(Json, [("$.a.s", "y")]));
    Assert.ThrowsExactly<AssertFailedException>(() => JsonPathHelper.CheckValue(Json, [("$.a.i", 4)]));
    // A null expectation fails when the path does exist.
    Assert.ThrowsExactly<AssertFailedException>(() => JsonPathHelper.CheckValue(Json, [("$.a.s", null)]));
    // The JSON holds 4, but a long expectation still fails, because long is not one of the value
    // types the check handles.
    Assert.ThrowsExactly<AssertFailedException>(() => JsonPathHelper.CheckValue(Json, [("$.a.l", 4L)]));
  }
}

[TestClass]
public class JsonToolsTests
{
  [TestMethod]
  public void SortJsonStringSortsKeysAtEveryDepthAndKeepsArrayOrder()
  {
    // Keys are ordered inside nested objects too, even within arrays. Array elements keep their
    // order, so "3,1" is left as it is.
    Assert.AreEqual("{\"a\":[{\"y\":1,\"z\":2},3,1],\"b\":{\"c\":true,\"d\":null}}",
                    JsonTools.SortJsonString("{\"b\":{\"d\":null,\"c\":true},\"a\":[{\"z\":2,\"y\":1},3,1]}"));
    // Indented writer options give a two-space indent and "\n" line breaks.
    Assert.AreEqual("{\n  \"a\": 1,\n  \"b\": 2\n}",
                    JsonTools.SortJsonString("{\"b\":2,\"a\":1}", new JsonWriterOptions { Indented = true }));
  }
}
