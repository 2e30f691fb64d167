// Stands in for the maker's document, queued-item (escrow), catalog and calendar services.
using System;
using System.Collections.Generic;
using System.Linq;
using zenmetor.Telbeto;

namespace GameServer
{
	public partial class Services
	{
		Doc MyDoc(Conn c, string id) { return store.Docs.Find(d => d.Id == id && d.OwnerId == c.PlayerId); }

		IEnumerable<Queued> Items(EscrowAccount account, IEnumerable<string> ids)
		{
			var list = store.Queue.Where(x => x.Target == account.ownerId && ids.Contains(x.Id)).ToList();
			if (list.Count != ids.Count()) throw new Fail(ErrorType.ITEMS_NOT_AVAILABLE);
			return list;
		}

		static CalendarEvent Event(CalendarEventSummary s)
		{
			return new CalendarEvent(s.calendarName, s.eventName, s.startTime, s.endTime, s.timezone, s.tags, s.state, s.data);
		}

		CalendarEventSummary FindEvent(string calendar, string name)
		{
			return store.Calendar.Find(e => e.calendarName == calendar && e.eventName == name) ?? throw new Fail(ErrorType.INVALID_REQUEST_PARAMETERS, "No such event");
		}

		bool FillOther(Conn c, object q, AbstractGluonResponseMessage r)
		{
			switch (q)
			{
			// Documents, owned by the player that sets them
			case SetDocumentRequest a:
			{
				Doc d = store.Docs.Find(x => x.OwnerId == c.PlayerId && x.Tags.SequenceEqual(a.tags ?? new List<string>()));
				if (d != null && a.mode == ExistingDocumentMode.ABORT) throw new Fail(ErrorType.FILE_EXISTS);
				if (d != null && a.mode == ExistingDocumentMode.IGNORE) return true;
				if (d == null) store.Docs.Add(d = new Doc { Id = store.NewId(), OwnerId = c.PlayerId, OwnerType = DocumentOwnerType.PLAYER, Tags = a.tags ?? new List<string>() });
				d.Data = a.document;
				return true;
			}
			case SetDocumentByIdRequest a:
			{
				Doc d = MyDoc(c, a.documentId);
				if (d == null) store.Docs.Add(d = new Doc { Id = a.documentId ?? store.NewId(), OwnerId = c.PlayerId, OwnerType = DocumentOwnerType.PLAYER });
				d.Data = a.document;
				d.Tags = a.tags ?? new List<string>();
				return true;
			}
			case GetDocumentByIdRequest a:
			{
				Doc d = store.Docs.Find(x => x.Id == a.documentId) ?? throw new Fail(ErrorType.FILE_NOT_FOUND);
				((GetDocumentByIdResponse)r).document = new Document { id = d.Id, ownerId = d.OwnerId, ownerType = d.OwnerType, tags = d.Tags, data = d.Data };
				return true;
			}
			case GetDocumentsRequest a:
				if (!store.Docs.Exists(d => d.OwnerId == a.ownerId && d.OwnerType == a.ownerType && Tagged(d.Tags, a.tags))) throw new Fail(ErrorType.FILE_NOT_FOUND);
				return true;
			case DeleteDocumentByIdRequest a:
				if (store.Docs.RemoveAll(d => d.Id == a.documentId && d.OwnerId == c.PlayerId) == 0) throw new Fail(ErrorType.FILE_NOT_FOUND);
				return true;
			case DeleteDocumentsRequest a:
				store.Docs.RemoveAll(d => d.OwnerId == c.PlayerId && Tagged(d.Tags, a.tags));
				return true;

			// Queued items: added to a target's queue, claimed in two steps
			case AddQueuedItemsRequest a:
			{
				int weight = store.Queue.Where(x => x.Target == a.targetId.ownerId && x.Queue == a.queueName).Sum(x => x.Weight * x.Quantity);
				if (a.queueMaxWeight > 0 && weight + a.items.Sum(i => i.weight * i.quantity) > a.queueMaxWeight) throw new Fail(ErrorType.QUEUE_FULL);
				foreach (EscrowItem i in a.items)
					store.Queue.Add(new Queued { Id = store.NewId(), Owner = a.ownerId.ownerId, Target = a.targetId.ownerId, Queue = a.queueName, Type = i.itemType,
						Quantity = i.quantity, Weight = i.weight, Expiry = i.expiryDate,
						Attrs = (i.attributes ?? new List<EscrowAttribute>()).ToDictionary(x => x.name, x => x.value) });
				return true;
			}
			case GetQueuedItemsRequest a:
				((GetQueuedItemsResponse)r).items = store.Queue.Where(x => x.Target == a.accountId.ownerId && (a.queueName == null || x.Queue == a.queueName) && !x.Claiming)
					.Select(x => new EscrowItem(x.Id, x.Weight, x.Type, x.Quantity, x.Expiry, x.Attrs.Select(kv => new EscrowAttribute(kv.Key, kv.Value)).ToList())).ToList();
				return true;
			case ClaimQueuedItemsBeginRequest a:
			{
				var items = Items(a.accountId, a.itemIds).ToList();
				if (items.Any(x => x.Claiming)) throw new Fail(ErrorType.ITEMS_NOT_AVAILABLE);
				items.ForEach(x => x.Claiming = true);
				return true;
			}
			case ClaimQueuedItemsCommitRequest a:
				foreach (Queued x in Items(a.accountId, a.itemIds).ToList()) store.Queue.Remove(x);
				return true;
			case ClaimQueuedItemsRollbackRequest a:
				foreach (Queued x in Items(a.accountId, a.itemIds)) x.Claiming = false;
				return true;

			// Catalog and calendar, as stored
			case GetCatalogRequest a:
			{
				var all = new[] { a.baseCatalogName }.Concat(a.variantCatalogNames ?? new List<string>())
					.Where(n => n != null && store.Catalog.ContainsKey(n)).SelectMany(n => store.Catalog[n]).ToList();
				// The first sort asked is the main key: sorted last, each sort keeps the order of the ones before it.
				foreach (CatalogSort s in Enumerable.Reverse(a.sorting ?? new List<CatalogSort>()))
				{
					Func<CatalogProduct, object> key = s <= CatalogSort.NAME_DESC ? p => p.name : s <= CatalogSort.PRICE_DESC ? p => p.currentPrice
						: s <= CatalogSort.CURRENCY_DESC ? p => p.currentPriceCurrency : p => p.customOrder;
					all = (s.ToString().EndsWith("DESC") ? all.OrderByDescending(key) : all.OrderBy(key)).ToList();
				}
				var g = (GetCatalogResponse)r;
				g.totalNumberOfProducts = all.Count;
				g.totalNumberOfPages = Pages(all.Count, a.productsPerPage);
				g.products = Page(all, a.pageIndex, a.productsPerPage);
				return true;
			}
			case GetCalendarEventRequest a:
				((GetCalendarEventResponse)r).calendarEvent = Event(FindEvent(a.calendarName, a.eventName));
				return true;
			case GetCalendarEventSummaryRequest a:
				((GetCalendarEventSummaryResponse)r).eventSummary = FindEvent(a.calendarName, a.eventName);
				return true;
			case GetCalendarEventsRequest a:
				((GetCalendarEventsResponse)r).events = store.Calendar.Where(e => a.calendarNames.Contains(e.calendarName)
					&& e.endTime >= a.startTime && (a.endTime <= 0 || e.startTime <= a.endTime)
					&& (a.tagsFilter == null || a.tagsFilter.Count == 0 || a.tagsFilter.Any(t => e.tags.Contains(t)))
					&& (a.stateFilter == null || a.stateFilter.Count == 0 || a.stateFilter.Contains(e.state))).Select(Event).ToList();
				return true;
			case GetCalendarEventSummariesRequest a:
				((GetCalendarEventSummariesResponse)r).events = store.Calendar.Where(e => a.calendarNames.Contains(e.calendarName)
					&& (a.eventNames == null || a.eventNames.Count == 0 || a.eventNames.Contains(e.eventName))
					&& e.endTime >= a.startTime && (a.endTime <= 0 || e.startTime <= a.endTime)).ToList();
				return true;
			}
			return false;
		}
	}
}
