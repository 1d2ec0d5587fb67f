/*
 * A plain data holder for a job attribute value. It pairs a local id and a MivoZa id with an
 * AttributeDefinition reference and a string value and content type, and every property passes
 * straight through to its field.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
    /// <summary>
    /// Because it is Serializable, its fields, including the AttributeDefinition reference, form
    /// part of the serialized graph for formatters that use the attribute.
    /// </summary>
    [Serializable]
    public class JobAttributeValue
    {
        /// <summary>
        /// Local id; zero until assigned, kept apart from MivoZaAttributeValueId.
        /// </summary>
        protected int jobAttributeValueId;
        protected int mivoZaAttributeValueId;
        protected AttributeDefinition attributeDefinition;
        protected string value;
        protected string contentType;
        
        public JobAttributeValue() 
        {
        }

        public int JobAttributeValueId
        {
            get { return this.jobAttributeValueId; }
            set { this.jobAttributeValueId = value; }
        }

        public int MivoZaAttributeValueId
        {
            get { return this.mivoZaAttributeValueId; }
            set { this.mivoZaAttributeValueId = value; }
        }
        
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
        /// <summary>
        /// Value and ContentType are null on a new instance, and nothing here checks that they
        /// agree with each other.
        /// </summary>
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
