/*
 * Exercises sign-on and sign-off through Certification and checks the process-wide CurrentAccount
 * after each step; each test that signs on in this domain calls Logoff in a finally block, so a
 * failed assertion leaves no account signed on for the next test.
 */
using System;
using System.ComponentModel;
using System.Security.Principal;
using Agilent.B1500.Security;
using Xunit;

// CurrentAccount is process-wide: these tests share one class, so xunit runs them one at a time.
// They expect USERDOMAIN unset, and the test account that the README's setup creates.
public class CertificationTests
{
	const string TestUser = "sectest";
	const string TestPassword = "Sec-Test-1";

	static Certification CurrentIdentity()
	{
		return new Certification(new StaIdentity(WindowsIdentity.GetCurrent()));
	}

	// Authenticator names are read once per process, so each USERDOMAIN gets its own AppDomain.
	static string LogonInNewDomain(string userDomain)
	{
		// Saved so the finally block can put it back, even when it was unset.
		string saved = Environment.GetEnvironmentVariable("USERDOMAIN");
		Environment.SetEnvironmentVariable("USERDOMAIN", userDomain);
		AppDomain domain = AppDomain.CreateDomain(userDomain, null, AppDomain.CurrentDomain.SetupInformation);
		try {
			domain.DoCallBack(LogonCurrentIdentity);
			// The result comes back through domain data, set by LogonCurrentIdentity inside the
			// new domain.
			return (string)domain.GetData("result");
		} finally {
			AppDomain.Unload(domain);
			Environment.SetEnvironmentVariable("USERDOMAIN", saved);
		}
	}

	static void LogonCurrentIdentity()
	{
		try {
			Certification certification = CurrentIdentity();
			certification.Logon();
			AppDomain.CurrentDomain.SetData("result", Certification.CurrentAccount.Name);
			certification.Logoff();
		} catch (Win32Exception e) {
			// A refused sign-on is reported as a string holding its native error code, which the
			// caller compares.
			AppDomain.CurrentDomain.SetData("result", "error " + e.NativeErrorCode);
		}
	}

	[Fact]
	public void VerifiedIdentityIsAcceptedUnlessUserDomainNamesADomain()
	{
		// With USERDOMAIN empty, the current identity signs on under its own name; with a domain
		// name, Logon throws with code 5.
		Assert.Equal(WindowsIdentity.GetCurrent().Name, LogonInNewDomain(""));
		Assert.Equal("error 5", LogonInNewDomain("CORP"));
	}

	[Fact]
	public void OnlyOneAccountIsSignedOnAtATime()
	{
		Certification first = CurrentIdentity();
		first.Logon();
		try {
			Assert.Throws<TooManyLogonException>(() => CurrentIdentity().Logon());
			// Signing on again with the object that already holds the account is accepted and
			// keeps the same account.
			first.Logon();
			Assert.Same(first.Account, Certification.CurrentAccount);
		} finally {
			first.Logoff();
		}
	}

	[Fact]
	public void LogoffSignsOffOnlyTheSignedOnObject()
	{
		Certification first = CurrentIdentity();
		// Logoff before any Logon returns without throwing.
		first.Logoff();
		first.Logon();
		try {
			Assert.Throws<InvalidOperationException>(() => CurrentIdentity().Logoff());
			Assert.Same(first.Account, Certification.CurrentAccount);
		} finally {
			first.Logoff();
		}
		Assert.Null(Certification.CurrentAccount);
	}

	[Fact]
	public void SignsOnWithUserNameAndPassword()
	{
		Assert.Throws<ArgumentNullException>(() => new Certification("", TestPassword));
		Win32Exception refused = Assert.Throws<Win32Exception>(() => new Certification(TestUser, "wrong").Logon());
		// A refused Logon leaves CurrentAccount null.
		Assert.Equal(1326, refused.NativeErrorCode);
		Assert.Null(Certification.CurrentAccount);

		Certification certification = new Certification(TestUser, TestPassword);
		certification.Logon();
		try {
			Assert.Equal(TestUser, Certification.CurrentAccount.Name);
		} finally {
			certification.Logoff();
		}
	}
}
