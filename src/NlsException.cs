using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.Nls
{
/// <summary>
/// Base of the library's exceptions; a SystemException given to it is kept as the inner exception.
/// </summary>
[Serializable]
public class NlsException : Exception {
	public NlsException():base() {}
	public NlsException(SystemException e):base(e?.Message,e){}
	public NlsException(SerializationInfo info, StreamingContext context):base(info,context){}
}
}
