
/*
 * Enumerates four choices for handling a document that already exists.
 */
using HTTP;

namespace zenmetor.Telbeto
{
	public enum ExistingDocumentMode {
		REPLACE, 
		OVERWRITE,
		ABORT,
		IGNORE
	}
}
