/*
 * Holds the payloads for the queued items service: adding items to a named queue, claiming items
 * by id in begin, commit and rollback steps, and reading an account's queue. It also defines the
 * account, item and attribute types these payloads carry. Each request is wrapped in a
 * GluonMessage, whose ValidateRequest rejects a null account or one with an empty ownerId.
 * GetQueuedItemsResponse is the only response here that declares a field.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	// Requests and responses of the queued items (gift/escrow) service, and the account and item types they carry.

	public class AddQueuedItemsRequest : AbstractGluonMessage
	{
		/// <summary>
		/// AddQueuedItemsMessage needs ownerId and targetId to be non-null, each with a non-empty
		/// ownerId string, and items and queueName to be non-null. queueMaxWeight is not checked,
		/// so 0 is sent as is.
		/// </summary>
		public AddQueuedItemsRequest(EscrowAccount ownerId, EscrowAccount targetId, List<EscrowItem> items, string queueName, int queueMaxWeight)
		{
			this.ownerId = ownerId;
			this.targetId = targetId;
			this.items = items;
			this.queueName = queueName;
			this.queueMaxWeight = queueMaxWeight;
		}

		public EscrowAccount ownerId { get; set; }
		public EscrowAccount targetId { get; set; }
		public List<EscrowItem> items { get; set; }
		public string queueName { get; set; }
		public int queueMaxWeight { get; set; }
	}

	public class AddQueuedItemsResponse : AbstractGluonResponseMessage { }

	public class ClaimQueuedItemsBeginRequest : AbstractGluonMessage
	{
		public ClaimQueuedItemsBeginRequest(EscrowAccount accountId, List<string> itemIds)
		{
			this.accountId = accountId;
			this.itemIds = itemIds;
		}

		public EscrowAccount accountId { get; set; }
		/// <summary>
		/// The wrapper requires itemIds to be non-null; an empty list passes. Commit and rollback
		/// use this same shape.
		/// </summary>
		public List<string> itemIds { get; set; }
	}

	public class ClaimQueuedItemsBeginResponse : AbstractGluonResponseMessage { }

	public class ClaimQueuedItemsCommitRequest : AbstractGluonMessage
	{
		public ClaimQueuedItemsCommitRequest(EscrowAccount accountId, List<string> itemIds)
		{
			this.accountId = accountId;
			this.itemIds = itemIds;
		}

		public EscrowAccount accountId { get; set; }
		public List<string> itemIds { get; set; }
	}

	public class ClaimQueuedItemsCommitResponse : AbstractGluonResponseMessage { }

	public class ClaimQueuedItemsRollbackRequest : AbstractGluonMessage
	{
		public ClaimQueuedItemsRollbackRequest(EscrowAccount accountId, List<string> itemIds)
		{
			this.accountId = accountId;
			this.itemIds = itemIds;
		}

		public EscrowAccount accountId { get; set; }
		public List<string> itemIds { get; set; }
	}

	public class ClaimQueuedItemsRollbackResponse : AbstractGluonResponseMessage { }

	public class GetQueuedItemsRequest : AbstractGluonMessage
	{
		/// <summary>Which of the account's queued items to return.</summary>
		public enum Filter
		{
			/// <summary>
			/// ALL is the only member, so it is also the default value of Filter.
			/// </summary>
			ALL
		}

		public GetQueuedItemsRequest(EscrowAccount accountId, Filter filter, string queueName)
		{
			this.accountId = accountId;
			this.filter = filter;
			this.queueName = queueName;
		}

		public EscrowAccount accountId { get; set; }
		public Filter filter { get; set; }
		public string queueName { get; set; }
	}

	public class GetQueuedItemsResponse : AbstractGluonResponseMessage
	{
		/// <summary>
		/// items stays null until a reply replaces this object; a failure built locally on timeout,
		/// cancel or invalid input leaves it unset.
		/// </summary>
		public List<EscrowItem> items { get; set; }
	}

	/// <summary>
	/// Whose queue an escrow operation works on.
	/// </summary>
	public class EscrowAccount
	{
		public enum EscrowOwnerType
		{
			/// <summary>
			/// PLAYER is the only member, so it is what default(EscrowOwnerType) gives.
			/// </summary>
			PLAYER
		}

		public EscrowAccount(EscrowOwnerType ownerType, string ownerId)
		{
			this.ownerType = ownerType;
			this.ownerId = ownerId;
		}

		public EscrowOwnerType ownerType { get; set; }
		public string ownerId { get; set; }
	}

	/// <summary>
	/// One queued item; itemId is null until the server has queued it, and claims name items by it.
	/// </summary>
	public class EscrowItem
	{
		public EscrowItem(string itemId, int weight, string itemType, int quantity, DateTime expiryDate, List<EscrowAttribute> attributes)
		{
			this.itemId = itemId;
			this.weight = weight;
			this.itemType = itemType;
			this.quantity = quantity;
			this.expiryDate = expiryDate;
			this.attributes = attributes;
		}

		public string itemId { get; set; }
		public int weight { get; set; }
		public string itemType { get; set; }
		public int quantity { get; set; }
		/// <summary>
		/// DateTime is a value type, so this is never null; a caller must always supply some date.
		/// </summary>
		public DateTime expiryDate { get; set; }
		public List<EscrowAttribute> attributes { get; set; }
	}

	public class EscrowAttribute
	{
		public EscrowAttribute(string name, object value)
		{
			this.name = name;
			this.value = value;
		}

		public string name { get; set; }
		/// <summary>
		/// The value can be of any type; a value-type argument such as an int is boxed when stored.
		/// </summary>
		public object value { get; set; }
	}
}
