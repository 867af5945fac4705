/*
 * Round-trips values through BinaryFormatter in memory. It checks that an StaIdentity keeps its
 * name and authentication type, and that a TooManyLogonException keeps its inner exception's type
 * and message.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using Agilent.B1500.Security;
using Xunit;

public class SerializationTests
{
	static T RoundTrip<T>(T value)
	{
		BinaryFormatter formatter = new BinaryFormatter();
		MemoryStream stream = new MemoryStream();
		formatter.Serialize(stream, value);
		// The stream is rewound so Deserialize reads from the start of what Serialize wrote.
		stream.Position = 0;
		return (T)formatter.Deserialize(stream);
	}

	[Fact]
	public void IdentitiesAndErrorsSurviveBinarySerialization()
	{
		WindowsIdentity current = WindowsIdentity.GetCurrent();
		StaIdentity identity = RoundTrip(new StaIdentity(current));
		Assert.Equal(current.Name, identity.Name);
		Assert.Equal(current.AuthenticationType, identity.AuthenticationType);

		TooManyLogonException error = RoundTrip(new TooManyLogonException(new InvalidOperationException("held")));
		Assert.IsType<InvalidOperationException>(error.InnerException);
		Assert.Equal("held", error.InnerException.Message);
	}
}
