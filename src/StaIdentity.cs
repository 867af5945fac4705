/*
 * A serializable IIdentity that copies a WindowsIdentity's name and authentication type into a
 * GenericIdentity. IsAuthenticated is therefore true whenever that copied name is non-empty, and
 * none of the values can change after construction.
 */
using System;
using System.Security.Principal;

namespace Agilent.B1500.Security
{
[Serializable]
public class StaIdentity : IIdentity
{
	private	readonly GenericIdentity identity;
	public StaIdentity(WindowsIdentity identity) {
		if (identity!=null) {
			this.identity = new GenericIdentity(identity.Name,identity.AuthenticationType);
		} else {
			throw new System.ArgumentNullException();
		}
	}

	#region IIdentity ÉÅÉìÉo

	public string AuthenticationType {
		get {
			return this.identity.AuthenticationType;
		}
	}

	public bool IsAuthenticated {
		get {
			return this.identity.IsAuthenticated;
		}
	}

	public string Name {
		get {
			return this.identity.Name;
		}
	}

	#endregion
}
}
