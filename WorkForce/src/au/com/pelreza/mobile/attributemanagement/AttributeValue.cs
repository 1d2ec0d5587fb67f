using System;

namespace au.com.pelreza.mobile.attributemanagement
{
	/// <summary>
	/// One value of a custom attribute. Every value is kept as a string whatever its type, and the
	/// linked definition says how to read it.
	/// </summary>
	[Serializable]
    public class AttributeValue
    {
        //Local ID
        protected int attributeValueId;
		
		/// <summary>
		/// This id is separate from the local AttributeValueId. Zero is the int default, so it is
		/// zero until something assigns it.
		/// </summary>
		protected int mivoZaAttributeValueId;

        // Attribute Definition ID - uses this to find out the details of this attribute (display name, dtype, etc.)
        protected AttributeDefinition attributeDefinition;
		
		//the attribute value (e.g string, int, decimal, etc.)
		protected string value;
		
		/// <summary>
		/// The content type goes with Value when the value is not plain text. It may be null.
		/// </summary>
		protected string contentType;
	
        public AttributeValue()
        {
        }
        #region Properties
        public int AttributeValueId
        {
            get { return this.attributeValueId; }
            set { this.attributeValueId = value; }
        }

        public int MivoZaAttributeValueId
        {
            get { return this.mivoZaAttributeValueId; }
            set { this.mivoZaAttributeValueId = value; }
        }
		
        public AttributeDefinition MyAttributeDefinition
        {
            get { return this.attributeDefinition; }
            set { this.attributeDefinition = value; }
        }
		
		public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

		public string ContentType
        {
            get { return this.contentType; }
            set { this.contentType = value; }
        }
		#endregion


    }
}
