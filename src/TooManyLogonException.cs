/*
 * Certification.Logon throws this exception when a different account already holds the
 * process-wide logon; its constructors only forward to the base class.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Security
{
[Serializable]
public class TooManyLogonException : NlsException {
	public TooManyLogonException():base() {}
	public TooManyLogonException(SystemException e):base(e){}
	public TooManyLogonException(SerializationInfo info, StreamingContext context):base(info,context){}
}
}
