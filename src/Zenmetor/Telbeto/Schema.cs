/*
 * Groups enums for message kinds, receipt states, calendar event lifecycle and transitions,
 * recurrence periods and catalog sort orders.
 */
namespace zenmetor.Telbeto
{
	public enum RequestType
	{
		REQUEST,
		ASYNC,
		CLIENT,
		NOTIFICATION,
		RESPONSE
	}


	public enum ReceiptState
	{
		RECEIVED,
		SENT,
		DENIED,
		ACCEPTED
	}

	public enum CalendarEventState
	{
		ACTIVE,
		CONSUMING,
		CONSUMED
	}
	
	public enum RecurrenceType{
		HOURLY,
		DAILY,
		WEEKLY,
		MONTHLY,
		ANNUAL
	}

	public enum CalendarEventTransitionState
	{
		NOT_STARTED,
		STARTED,
		ENDED
	}
	/// <summary>
	/// ASC and DESC alternate, and each pair shares one sort key.
	/// </summary>
	public enum CatalogSort {
		NAME_ASC,
		NAME_DESC,
		PRICE_ASC,
		PRICE_DESC,
		CURRENCY_ASC,
		CURRENCY_DESC,
		CUSTOM_ASC,
		CUSTOM_DESC
	}
}
