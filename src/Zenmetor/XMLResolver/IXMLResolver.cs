using System.Collections;
using System.Collections.Generic;

namespace Zenmetor.XMLResolver
{
	/// <summary>
	/// Public interface for XMLResolver plugin.
	/// </summary>
	public interface IXMLResolver
	{
		/// <summary>
		/// Resolves XML markup containing variables.
		/// </summary>
		IDictionary<string,object> Resolve(IDictionary<string,object> inputValues, string rules);
	}
}
