/*
 * Declares three document request messages, each followed by a response class with no members of
 * its own. One fetches by owner and tags, one stores raw bytes with tags under an
 * ExistingDocumentMode, and one stores bytes under a given document id.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	// The document requests and responses that sort after GetDocumentByIdResponse, the last class of Document.cs.

	public class GetDocumentsRequest : AbstractGluonMessage
	{
		public GetDocumentsRequest(DocumentOwnerType ownerType, string ownerId, List<string> tags)
		{
			this.ownerType = ownerType;
			this.ownerId = ownerId;
			this.tags = tags;
		}

		public DocumentOwnerType ownerType { get; set; }
		public string ownerId { get; set; }
		public List<string> tags { get; set; }
	}

	public class GetDocumentsResponse : AbstractGluonResponseMessage { }

	public class SetDocumentRequest : AbstractGluonMessage
	{
		/// <summary>
		/// The byte array and tags list are kept by reference, not copied, and nothing is checked
		/// for null, so later changes by the caller show in the request.
		/// </summary>
		public SetDocumentRequest(byte[] document, List<string> tags, ExistingDocumentMode mode)
		{
			this.document = document;
			this.tags = tags;
			this.mode = mode;
		}

		public byte[] document { get; set; }
		public List<string> tags { get; set; }
		public ExistingDocumentMode mode { get; set; }
	}

	public class SetDocumentResponse : AbstractGluonResponseMessage { }

	public class SetDocumentByIdRequest : AbstractGluonMessage
	{
		/// <summary>
		/// It takes no ExistingDocumentMode, unlike SetDocumentRequest; the stored document is
		/// named by documentId instead.
		/// </summary>
		public SetDocumentByIdRequest(byte[] document, List<string> tags, string documentId)
		{
			this.document = document;
			this.tags = tags;
			this.documentId = documentId;
		}

		public byte[] document { get; set; }
		public List<string> tags { get; set; }
		public string documentId { get; set; }
	}

	public class SetDocumentByIdResponse : AbstractGluonResponseMessage { }
}
