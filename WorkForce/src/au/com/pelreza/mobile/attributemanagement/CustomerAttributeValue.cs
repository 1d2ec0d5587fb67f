/*
 * Holds one customer attribute value: its own id, a separate MivoZa id, the linked
 * AttributeDefinition, and the value text with its content type. Every property reads or writes
 * its field directly, with no checks.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
    /// <summary>
    /// Formatters that honor Serializable copy the protected fields, including the referenced
    /// AttributeDefinition, which must itself be serializable for that to work.
    /// </summary>
    [Serializable]
    public class CustomerAttributeValue
    {
        /// <summary>
        /// Local id for this row, separate from MivoZaAttributeValueId.
        /// </summary>
        protected int customerAttributeValueId;
        protected int mivoZaAttributeValueId;
        protected AttributeDefinition attributeDefinition;
        protected string value;
        protected string contentType;
        
        public CustomerAttributeValue() 
        {
        }
        
        public int CustomerAttributeValueId
        {
            get { return this.customerAttributeValueId; }
            set { this.customerAttributeValueId = value; }
        }

        public int MivoZaAttributeValueId
        {
            get { return this.mivoZaAttributeValueId; }
            set { this.mivoZaAttributeValueId = value; }
        }
        
        /// <summary>
        /// CustomerAttributeRepository and CustomerRepository read this reference to save or delete
        /// the definition, so it must be set before those calls.
        /// </summary>
        public AttributeDefinition MyAttributeDefinition
        {
            get 
            {
                return this.attributeDefinition;
            }
            set 
            {
                this.attributeDefinition = value;
            }
                
        }
        public string Value
        {
            get { return this.value; }
            set { this.value = value;}
        }
        public string ContentType
       {
           get { return contentType; }
           set { this.contentType = value; }
       }                
    }
}
