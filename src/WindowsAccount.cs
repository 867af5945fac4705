/*
 * Holds a Windows account name and splits it at the first backslash into domain and user parts.
 * Equality and hashing ignore case.
 */
using System;
using System.Xml.Serialization;

namespace Agilent.B1500.Security
{
[Serializable]
public class WindowsAccount
{
	private	string	account;
	private string	userName;
	private	string	domainName;

	public WindowsAccount() {
		initClass(string.Empty);
	}

	public WindowsAccount(string windowsAccount) {
		if (windowsAccount!=null && windowsAccount.Length>0) {
			initClass(windowsAccount);
		} else {
			throw new System.ArgumentNullException();
		}
	}

	private void initClass(string windowsAccount) {
		this.account = windowsAccount;
		// For example, CORP\alice gives domain CORP and user alice, and a\b\c gives domain a and
		// user b\c. A name with no backslash leaves the domain empty.
		string[] tokens = windowsAccount.Split("\\".ToCharArray(),2);
		if (tokens.Length>1) {
			this.userName   = tokens[1];
			this.domainName = tokens[0];
		} else {
			this.userName   = windowsAccount;
			this.domainName = string.Empty;
		}
	}

	public string Name {
		get {return this.account;}
		set {this.setName(value);}
	}

	private void setName(string name) {
		// The name can be set only while the account is still empty, as after the parameterless
		// constructor; later sets are ignored.
		if (!this.isValidInstance() && name!=null && name.Length>0) {
			this.initClass(name);
		}
	}
	private bool isValidInstance() {
		return (this.account!=null && this.account.Length>0);
	}

	[XmlIgnore]	 public string UserName {get {return this.userName;}}
	[XmlIgnore]	 public string DomainName {get {return this.domainName;}}

	#region Operations
	public override bool Equals(object obj) {
		bool isEqual = false;
		if (obj!=null && obj is WindowsAccount) {
			WindowsAccount compare = (WindowsAccount)obj;
			if (compare.Name.ToUpper()==this.account.ToUpper()) {
				isEqual = true;
			}
		}
		return isEqual;
	}
	public override int GetHashCode() {
		// Upper-casing matches Equals, so accounts that compare equal also hash alike.
		return this.account.ToUpper().GetHashCode();
	}
	#endregion
}
}
