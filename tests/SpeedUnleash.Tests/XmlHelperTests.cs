using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class XmlHelperTests
{
	[Fact]
	public void SequenceLosesInScopeDeclarationsAndHandsOnTheOthers()
	{
		XNamespace a = "urn:a", b = "urn:b";
		var first = new XElement("first", My.InternalXmlHelper.CreateNamespaceAttribute(XNamespace.Xmlns + "a", a));
		var second = new XElement("second", My.InternalXmlHelper.CreateNamespaceAttribute(XNamespace.Xmlns + "b", b));
		var moved = new List<XAttribute>();

		// Prefix "a" is already in scope, so its declaration is dropped. The one for "b" is moved
		// into the list.
		object result = My.InternalXmlHelper.RemoveNamespaceAttributes(new[] { "a" }, new[] { a }, moved, new List<XElement> { first, second });
		Assert.Equal(new[] { first, second }, ((IEnumerable<XElement>)result).ToArray());
		Assert.False(first.HasAttributes);
		Assert.False(second.HasAttributes);
		Assert.Equal("b", Assert.Single(moved).Name.LocalName);

		object[] mixed = { "text", 3 };
		// Items that are not elements pass through unchanged, even with null prefixes.
		Assert.Equal(mixed, ((IEnumerable<object>)My.InternalXmlHelper.RemoveNamespaceAttributes(null, null, moved, (object)mixed)).ToArray());
	}
}
