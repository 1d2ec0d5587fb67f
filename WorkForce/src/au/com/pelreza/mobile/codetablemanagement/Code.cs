/*
 * Plain data holder for one code-table entry; its Value, Tag and Guid mirror columns of the Codes
 * table.
 */
using System;

namespace au.com.pelreza.mobile.codetablemanagement
{
	/// <summary>
	/// Represents an item of in a CodeTable
	/// </summary>
	public class Code
	{
		
		//PERSISTENCE PROPERTIES =======================================================
		private int codeId;
		private string value;
		private string tag;
		private string GUID;
		
		public Code(){}

		public int CodeId
		{
			get { return codeId; }
			set { this.codeId = value; }
		}
		
		public string Value
		{
			// Needs this.value because the setter's implicit value parameter hides the field.
			get { return this.value; }
			set { this.value = value; }
		}
		
		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}
		
		public string Guid
		{
			get { return GUID; }
			set { GUID = value; }
		}
	}
}
