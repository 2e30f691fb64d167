/*
 * Collects mail pushed by the server and hands it out first in, first out. The constructor
 * subscribes to mail notifications. Each notification is appended to the queue, and then
 * onNewMessage fires with the queue itself so the listener can drain it.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class NewMailQueue
	{	
		private List<MailMessage> MailQueue;
		
		public NewMailQueue.OnNewMessage onNewMessage;
		
		public NewMailQueue() {
			MailQueue = new List<MailMessage>();
			TelbetoClient.Instance.SubscribeToMessage(typeof(MailMessageNotification), OnMailNotification);
		}
		
		private void OnMailNotification(object o)
		{
			MailMessageNotification mailNotification = (MailMessageNotification) o;
			MailQueue.Add(mailNotification.message);
			if(onNewMessage != null)
				onNewMessage(this);
		}

		public int Count
		{
			get {return MailQueue.Count;}
		}

		public MailMessage PopMessage()
		{
			if(Count > 0)
			{
				MailMessage message = MailQueue[0];
				// Taking index 0 keeps the messages in arrival order.
				MailQueue.RemoveAt(0);
				return message;
			}
			return null;
		}
		
		public List<MailMessage> PopAllMessages()
		{
			// Hands over the current list and starts a new one, so the caller owns the returned
			// messages.
			List<MailMessage> ret = MailQueue;
			MailQueue = new List<MailMessage>();
			return ret;
		}
		
		public MailMessage this[int index]
		{
			get {return MailQueue[index];}
		}
		
		public delegate void OnNewMessage(NewMailQueue nmq);
	}
}
