/*
 * Defines the messages for deleting and fetching stored documents, and the Document record itself.
 * The delete-by-id and get-by-id requests each carry one documentId, the delete-documents request
 * carries a tag list, and every request has an optional passthrough. The responses add the
 * inherited status, and GetDocumentByIdResponse also returns a Document. Document holds an owner,
 * an id, tags, a data blob and three DateTime bounds.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class DeleteDocumentByIdRequest : AbstractGluonMessage
    {
        public DeleteDocumentByIdRequest(string documentId)
        {
            this.documentId = documentId;
            this.passthrough = null;
        }

        public DeleteDocumentByIdRequest(string documentId, string passthrough)
        {
            this.documentId = documentId;
            this.passthrough = passthrough;
        }

        public string documentId
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "DeleteDocumentByIdRequest: " +
                            "\n  documentId: " + this.documentId +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }

    /// <summary>
    /// Carries only the inherited status; ToString prints the label and then the status block on
    /// the next line.
    /// </summary>
    public class DeleteDocumentByIdResponse : AbstractGluonResponseMessage
    {
        public DeleteDocumentByIdResponse()
        {
            
        }

        public override string ToString()
        {
            string retval = "DeleteDocumentByIdResponse: " + "\n  " + StatusToString();

            return retval;
        }
    }


    /// <summary>
    /// DeleteDocuments
    /// </summary>
    public class DeleteDocumentsRequest : AbstractGluonMessage
    {
        /// <summary>
        /// The tag list selects which documents to delete; it is stored as given, so later changes
        /// by the caller show up in this request.
        /// </summary>
        public DeleteDocumentsRequest(List<string> tags)
        {
            this.tags = tags;
            this.passthrough = null;
        }

        public DeleteDocumentsRequest(List<string> tags, string passthrough)
        {
            this.tags = tags;
            this.passthrough = passthrough;
        }

        public List<string> tags
        {
            get;
            set;
        }

        public override string ToString()
        {
            string tagStr = string.Empty;
            if (this.tags != null)
            {
                foreach (string tag in this.tags)
                {
                    // Tags are separated by two spaces here and in Document.ToString, rather than
                    // the single space the other messages use, so ["a", "b"] becomes "a  b  ".
                    tagStr = tagStr + tag + "  ";
                }
            }

            string retval = "DeleteDocumentsRequest: " +
                            "\n  tags: " + tagStr +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    public class DeleteDocumentsResponse : AbstractGluonResponseMessage
    {
        public DeleteDocumentsResponse()
        {
            
        }

        public override string ToString()
        {
            string retval = "DeleteDocumentsResponse: " + "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Document
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Leaves id, ownerId, tags and data null, and expires, startDate and endDate at
        /// DateTime.MinValue, which ToString prints as they are.
        /// </summary>
        public Document()
        {
        }

        /// <summary>
        /// The type of document hosted in this object.
        /// </summary>
        public DocumentOwnerType ownerType
        {
            get;
            set;
        }

        /// <summary>
        /// The id of the document owner.
        /// </summary>
        public string ownerId
        {
            get;
            set;
        }

        /// <summary>
        /// String that represents this document's unique Id.
        /// </summary>
        public string id
        {
            get;
            set;
        }

        /// <summary>
        /// List of tag names associated with this document.
        /// </summary>
        public List<string> tags
        {
            get;
            set;
        }

        /// <summary>
        /// Blob of data stored in this object.
        /// </summary>
        public byte[] data
        {
            get;
            set;
        }

        /// <summary>
        /// The absolute time when the document expires.
        /// </summary>
        public DateTime expires
        {
            get;
            set;
        }

        /// <summary>
        /// The absolute time when the document starts to be returned from queries.
        /// </summary>
        public DateTime startDate
        {
            get;
            set;
        }

        /// <summary>
        /// The absolute time when the document will stop being queryable.
        /// </summary>
        public DateTime endDate
        {
            get;
            set;
        }

        public override string ToString()
        {
            string tagStr = string.Empty;
            if (this.tags != null)
            {
                foreach (string tag in this.tags)
                {
                    tagStr = tagStr + tag + "  ";
                }
            }

            // data.Length is read with no null check, so a Document whose data is null throws a
            // NullReferenceException here; tags, by contrast, may be null.
            string retval = "    Total bytes: " + this.data.Length +
                            "\n    ownerType: " + this.ownerType +
                            "\n    ownerId: " + this.ownerId +
                            "\n    id: " + this.id +
                            "\n    tags: " + tagStr +
                            "\n    expires: " + this.expires +
                            "\n    startDate: " + this.startDate +
                            "\n    endDate: " + this.endDate;

            return retval;
        }
    }

    public class GetDocumentByIdRequest : AbstractGluonMessage
    {
        public GetDocumentByIdRequest(string documentId)
        {
            this.documentId = documentId;
            // Set to null; use the two-argument overload to attach a passthrough tag.
            this.passthrough = null;
        }

        public GetDocumentByIdRequest(string documentId, string passthrough)
        {
            this.documentId = documentId;
            this.passthrough = passthrough;
        }

        public string documentId
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "GetDocumentByIdRequest: " +
                            "\n  documentId: " + this.documentId +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    public class GetDocumentByIdResponse : AbstractGluonResponseMessage
    {
        public GetDocumentByIdResponse()
        {
            
        }

        /// <summary>
        /// May be null, in which case ToString prints nothing after the label; a non-null document
        /// whose data is null makes ToString throw from Document.ToString.
        /// </summary>
        public Document document
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Document's first line follows the label directly and starts with its own four-space
            // indent.
            string retval = "GetDocumentByIdResponse: " +
                            "\n  document: " + this.document + "\n  " + StatusToString();

            return retval;
        }
    }
}
