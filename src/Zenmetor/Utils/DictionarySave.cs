/*
 * Inspector view of a string-to-int dictionary of a profile; filled only in debug builds.
 */
using System;

namespace Zenmetor.Utils
{
	[Serializable]
	public class DictionarySave
	{
	}
}
