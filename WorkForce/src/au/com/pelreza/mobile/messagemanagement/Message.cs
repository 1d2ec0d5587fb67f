using System;

namespace au.com.pelreza.mobile.messagemanagement
{
	/// <summary>
	/// Message stored in the Messages table. MessageBody maps to the private field named message.
	/// </summary>
	public class Message
	{
		private int messageId;
		private string subject;
		private string message;
		private string messageGUID;
		private DateTime created;
		private bool respondedTo;
		
		

		public Message(){
		}
		
		public Message(string subject, string message, string messageGUID)
		{
			this.subject = subject;
			this.message = message;
			this.messageGUID = messageGUID;
			this.created = DateTime.Now;
			this.respondedTo = false;
		}

		public int MessageId{
			get { return messageId; }
			set { this.messageId = value; }
		}
		
		public string Subject
		{
			get { return subject; }
			set { this.subject = value; }
		} 
		
		public string MessageBody
		{
			get { return message; }
			set { this.message = value; }
		}
		
		public string MessageGUID
		{
			get { return this.messageGUID; }
			set { this.messageGUID = value; }
		}
		
		public DateTime Created
		{
			get { return created; }
			set { created = value; }
		}
		//MivoZa returns this field as a string when calling the webservice, thus we need to map it as a string
		public string CreatedStr
		{
			// Date only. The time of day is dropped when this value is set back through
			// CreatedStr.
			get { return created.ToShortDateString(); }
			set { this.created = DateTime.Parse(value); }
		}

		public bool RespondedTo
		{
			get { return respondedTo; }
			set { respondedTo = value; }
		}
		//MivoZa returns this field as a string when calling the webservice, thus we need to map it as a string
		public string RespondedToStr
		{
			get { return respondedTo + ""; }
			// Boolean.Parse accepts only "True" or "False" (any case, surrounding spaces allowed)
			// and throws otherwise.
			set { this.respondedTo = Boolean.Parse(value); }
		}
	}
}
