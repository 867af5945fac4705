using System;
using System.Security.Principal;
using Agilent.B1500.Security;

// Signs on with the user name and password given on the command line, or with the current
// identity when none is given; prints the signed-on account and signs off.
class Program
{
	static int Main(string[] args)
	{
		try {
			Certification certification = (args.Length > 0)
				? new Certification(args[0], (args.Length > 1) ? args[1] : null)
				: new Certification(new StaIdentity(WindowsIdentity.GetCurrent()));
			certification.Logon();
			Console.WriteLine("Signed on: " + Certification.CurrentAccount.Name);
			certification.Logoff();
			return 0;
		} catch (Exception e) {
			Console.Error.WriteLine(e.Message);
			return 1;
		}
	}
}
