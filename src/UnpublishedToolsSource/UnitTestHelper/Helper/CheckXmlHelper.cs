using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace CsToolsUnitTestHelper;

public static class CheckXmlHelper
{
  /// <summary>
  /// Checks if xpath in xml matches string.
  /// </summary>
  /// <param name="xml">Xml to search at.</param>
  /// <param name="xpath">Xpath to verify.</param>
  /// <param name="expected">Value expected at xpath.</param>
  /// <exception cref="FailedUnittestException">In case value does not match expectations.</exception>
  public static void CheckXmlValue(string xml, string xpath, string expected)
  {
    using var readerDefinition = new StringReader(xml);
    var xpathdoc = new XPathDocument(readerDefinition);
    var nav = xpathdoc.CreateNavigator();
    // If the xpath selects nothing, the value becomes empty. An expected "" therefore passes both
    // when the node is empty and when it is missing.
    var node = nav.SelectSingleNode(xpath);
    var value = node?.InnerXml ?? string.Empty;
    // The comparison is culture-aware over the inner markup, so child elements must appear in
    // expected exactly as they are serialized.
    if (string.Compare(expected, value, StringComparison.InvariantCulture) != 0)
    {
      throw new FailedUnittestException($"Unexpected value found. Expected=[{expected}] Found=[{value}]");
    }
  }

  private static readonly Encoding _defaultEncoding = Encoding.UTF8;

  /// <summary>
  /// Show xmlDoc in the application associated with xml files.
  /// </summary>
  /// <param name="xmldoc">Xml to open in a browser.</param>
  /// <returns>Temp path used for the current xml.</returns>
  public static string ShowXml(XmlDocument xmldoc)
  {
    var doc = GetXmlAsBeautifiedString(xmldoc);
    // The ".xml" extension lets the shell choose the application associated with XML files.
    var tempFile = Path.GetTempFileName() + ".xml";
    File.WriteAllText(tempFile, doc);
    // UseShellExecute is needed to open a document path instead of starting an executable.
    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tempFile) { UseShellExecute = true });
    return tempFile;
  }

  public static string GetXmlAsBeautifiedString(XmlDocument doc, Encoding? encoding = null)
  {
    var settings = new XmlWriterSettings
    {
      Indent = true,
      IndentChars = "\t",
      NewLineChars = "\n",
      Encoding = encoding ?? _defaultEncoding
    };
    return DocToFormattedXml(doc, settings);
  }

  private static string DocToFormattedXml(XmlDocument doc, XmlWriterSettings settings)
  {
    using MemoryStream ms = new();
    using (XmlWriter writer = XmlWriter.Create(ms, settings))
    {
      doc.Save(writer);
      // The UTF-8 writer emits a byte order mark, which is trimmed so the string starts with the
      // XML declaration.
      return settings.Encoding.GetString(ms.ToArray()).TrimStart('\uFEFF');
    }
  }
}
