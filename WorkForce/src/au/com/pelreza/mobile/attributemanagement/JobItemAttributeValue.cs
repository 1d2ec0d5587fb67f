/*
 * Carries one job item attribute value: local and MivoZa ids, the linked AttributeDefinition, and
 * the value with its content type. All of these are exposed through pass-through properties
 * without validation.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
    /// <summary>
    /// It is Serializable, so the linked AttributeDefinition is serialized with it and must support
    /// that as well.
    /// </summary>
    [Serializable]
    public class JobItemAttributeValue
    {
        /// <summary>
        /// Local id, distinct from MivoZaAttributeValueId; zero by default.
        /// </summary>
        protected int jobItemAttributeValueId;
        /// <summary>
        /// Zero by default and never derived from the local id; the two ids are set independently.
        /// </summary>
        protected int mivoZaAttributeValueId;
        protected AttributeDefinition attributeDefinition;
        protected string value;
        protected string contentType;
        
        public JobItemAttributeValue() 
        {
        }
        
        public int JobItemAttributeValueId
        {
            get { return this.jobItemAttributeValueId; }
            set { this.jobItemAttributeValueId = value; }
        }

        public int MivoZaAttributeValueId
        {
            get { return this.mivoZaAttributeValueId; }
            set { this.mivoZaAttributeValueId = value; }
        }
        
        /// <summary>
        /// This is null on a new instance and stays null until assigned; nothing here checks for
        /// it.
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
