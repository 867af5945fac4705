/*
 * Authenticates a Windows user name and password, or accepts an already authenticated identity,
 * and records one process-wide logged-on account in a static field. The static constructor reads
 * the machine and domain names once. Logon then either calls LogonUser through windowsLogon or
 * checks a pre-authenticated account's domain against those names. Until Logoff runs on the
 * instance whose account object holds the logon, Logon from any other instance fails.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Management;

namespace Agilent.B1500.Security
{
/// <summary>
/// Certification class
/// </summary>
[Serializable]
public class Certification {
	/// <summary>
	/// After a password logon this is replaced by the name Windows reports, so a bare user name
	/// gains its domain part.
	/// </summary>
	private WindowsAccount account;
	private string password;
	/// <summary>
	/// When this is non-null, the caller is already authenticated, so Logon skips LogonUser and
	/// only checks the domain.
	/// </summary>
	private	GenericIdentity identity;
	/// <summary>
	/// Shared by all instances. Logon and Logoff compare it by reference, because WindowsAccount
	/// defines no == operator.
	/// </summary>
	private static WindowsAccount currentAccount = null;
	private static string localAuthenticator;
	private static string domainAuthenticator;
	private static string domainAuthenticatorAlt;

	[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
	private static extern bool LogonUser(string lpszUsername,string lpszDomain,string lpszPassword,
		int dwLogonType,int dwLogonProvider,ref IntPtr phToken);
	[DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
	private static extern bool CloseHandle(IntPtr hObject);

	public Certification(string userName,string password) {
		if (userName!=null && userName.Length>0) {
			this.account = new WindowsAccount(string.Copy(userName));
			this.password = (password!=null)? string.Copy(password):string.Empty;
			this.identity = null;
		} else {
			throw new ArgumentNullException();
		}
	}
	public Certification(StaIdentity identity) {
		if (identity!=null) {
			// An unauthenticated identity leaves this.identity null, so Logon falls back to
			// LogonUser with an empty password.
			this.account = new WindowsAccount(string.Copy(identity.Name));
			this.password = string.Empty;
			this.identity = null;
			if (identity.IsAuthenticated) {
				this.identity = new GenericIdentity(string.Copy(identity.Name),
					string.Copy(identity.AuthenticationType));
			}
		} else {
			throw new ArgumentNullException();
		}
	}

	static Certification() {
		initAuthenticator();
	}

	private static void initAuthenticator()
	{
		localAuthenticator = string.Empty;
		domainAuthenticator = string.Empty;
		domainAuthenticatorAlt = string.Empty;
		string computerName = null;
		string domainName = null;
		string userDomainName = System.Environment.GetEnvironmentVariable("USERDOMAIN");

		// Only the first Win32_ComputerSystem instance is read: the break leaves the loop, and
		// finally disposes that instance.
		using ( ManagementClass instanceCollection = new ManagementClass("Win32_ComputerSystem") ) {
			foreach ( ManagementObject instance in instanceCollection.GetInstances() ) {
				try {
					computerName = (string)instance["Name"];
					try {// Domain joint status
						if ( (bool)instance["PartOfDomain"] ) {// Domain joint
							domainName = (string)instance["Domain"];
							// Keeps the first DNS label; for example, corp.example.com becomes
							// corp.
							string[] tokens = domainName.Split(".".ToCharArray(), 2);
							domainName = tokens[0];
						} else {// Not domain joint
							domainName = computerName;
						}
					} catch {
						// If PartOfDomain or Domain can't be read, the USERDOMAIN environment
						// value is used.
						domainName = userDomainName;
					}
					break;	// exit for statement
				} finally {
					instance.Dispose();
				}
			}
		}

		if (computerName == null)  computerName = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
		if (domainName == null)  domainName = computerName;
		if (userDomainName == null)  userDomainName = string.Empty;
		
		localAuthenticator  = computerName.ToUpper();
		domainAuthenticator = domainName.ToUpper();
		domainAuthenticatorAlt = userDomainName.ToUpper();
	}

	public WindowsAccount Account {
		get {return this.account;}
	}
	public static WindowsAccount CurrentAccount {
		get {return currentAccount;}
	}

	/// <summary>
	/// Logon by set credential.
	/// </summary>
	public void Logon()
	{
		if (currentAccount==null) {
			if (this.identity==null) {
				this.identity = this.windowsLogon(this.account.UserName,this.password);
				this.account = new WindowsAccount(this.identity.Name);
				this.password = string.Empty;
			} else {
				// The names are compared upper-cased, so case in the identity name doesn't matter.
				// NT AUTHORITY admits built-in accounts.
				if (account.DomainName.ToUpper()!=localAuthenticator &&
					account.DomainName.ToUpper()!=domainAuthenticator &&
					account.DomainName.ToUpper()!=domainAuthenticatorAlt &&
					account.DomainName.ToUpper()!="NT AUTHORITY") {
					throw new Win32Exception(5);	// Error_Access_Denied
				}
			}
			currentAccount = this.account;
		} else {
			// Calling Logon again through the holding instance does nothing. A different
			// WindowsAccount object throws, even if its name is equal.
			if (currentAccount!=this.account) {
				throw new TooManyLogonException();
			}
		}
	}

	// Exceptions
	//	InvalidOperationException

	/// <summary>
	/// Logoff from set credential.
	/// </summary>
	public void Logoff()
	{
		if (currentAccount!=null) {
			if (currentAccount==account) {
				currentAccount = null;
			} else {
				throw new System.InvalidOperationException();
			}
		}
	}
	private GenericIdentity windowsLogon(string userName,string password)
	{
		GenericIdentity idBase = null;
		if (userName!=null) {
			password = (password!=null)? password:string.Empty;
			IntPtr token = System.IntPtr.Zero;
			// A failed call sets the Win32 last error, which SetLastError=true on the import lets
			// GetLastWin32Error read below.
			bool isSuccess = Certification.LogonUser(userName,null,password,3,0,ref token);
			if (isSuccess) {
				if (token!=System.IntPtr.Zero) {
					try {
						using (WindowsIdentity id = new WindowsIdentity(token,
							"NTLM",WindowsAccountType.Normal,true)) {
							// The name and authentication type are copied so the result outlives
							// the disposed WindowsIdentity and the closed token.
							idBase = new GenericIdentity(id.Name,id.AuthenticationType);
						}
					} finally {
						Certification.CloseHandle(token);
					}
				} else {
					throw new System.InvalidOperationException();
				}
			} else {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
		} else {
			throw new System.ArgumentNullException();
		}
		return idBase;
	}
}
}
