/*
 * Checks that WindowsAccount splits a name at the backslash, treats names that differ only in case
 * as equal with equal hash codes, and survives an XmlSerializer round trip.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Agilent.B1500.Security;
using Xunit;

public class WindowsAccountTests
{
	[Fact]
	public void NamesParseCompareAndSerialize()
	{
		WindowsAccount account = new WindowsAccount(@"PC1\Bob");
		Assert.Equal("PC1", account.DomainName);
		Assert.Equal("Bob", account.UserName);
		Assert.Equal("", new WindowsAccount("Bob").DomainName);

		WindowsAccount lower = new WindowsAccount(@"pc1\bob");
		Assert.Equal(account, lower);
		Assert.Equal(account.GetHashCode(), lower.GetHashCode());
		Assert.NotEqual(account, new WindowsAccount(@"PC2\Bob"));

		XmlSerializer serializer = new XmlSerializer(typeof(WindowsAccount));
		StringWriter xml = new StringWriter();
		serializer.Serialize(xml, account);
		WindowsAccount copy = (WindowsAccount)serializer.Deserialize(new StringReader(xml.ToString()));
		Assert.Equal(@"PC1\Bob", copy.Name);
		Assert.Equal("Bob", copy.UserName);

		// Setting Name on the copy leaves it unchanged, and an empty name is rejected with
		// ArgumentNullException.
		copy.Name = "Alice";
		Assert.Equal(@"PC1\Bob", copy.Name);
		Assert.Throws<ArgumentNullException>(() => new WindowsAccount(""));
	}
}
