/*
 * Plain data holder for a named code table and its Code entries, keeping the entries internally as
 * an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace au.com.pelreza.mobile.codetablemanagement
{
	public class CodeTables
	{
		private int codeTablesId;
		private string GUID;
		private string name;
		private Code[] codes;
		
		public CodeTables()
		{
		}

		public int CodeTablesId
		{
			get { return codeTablesId; }
			set { this.codeTablesId = value; }
		}
		
		public string Guid
		{
			get { return GUID; }
			set { this.GUID = value; }
		}
		
		public List<Code> Codes
		{
			get
			{
				// Returns a fresh list on each call, so edits to it do not change the table;
				// throws if Codes was never set.
				return this.codes.ToList<Code>();
			}
			set
			{
				this.codes = value.ToArray();
			}
		}
		
		public string Name
		{
			get { return name; }
			set { this.name = value; }
		}
}
}
