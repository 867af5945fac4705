// Stand-in for WMI's System.Management, which these machines lack: just the members that
// Certification calls. Win32_ComputerSystem answers from this machine, which is joined to no
// Windows domain; any other class has no instances.
using System;
using System.Collections.Generic;

namespace System.Management
{
public class ManagementClass : IDisposable {
	private readonly string path;

	public ManagementClass(string path) {
		this.path = path;
	}

	public ManagementObjectCollection GetInstances() {
		ManagementObjectCollection instances = new ManagementObjectCollection();
		if (path == "Win32_ComputerSystem") {
			ManagementObject computer = new ManagementObject();
			computer.Properties["Name"] = Environment.MachineName;
			computer.Properties["PartOfDomain"] = false;
			instances.Add(computer);
		}
		return instances;
	}

	public void Dispose() {}
}

public class ManagementObjectCollection : List<ManagementObject> {}

public class ManagementObject : IDisposable {
	internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

	public object this[string propertyName] {
		get {return Properties[propertyName];}
	}

	public void Dispose() {}
}
}
