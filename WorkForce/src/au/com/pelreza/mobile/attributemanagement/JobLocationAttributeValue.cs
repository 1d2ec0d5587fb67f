/*
 * Holds one job-location attribute value: local and MivoZa ids, a linked AttributeDefinition, and
 * the value with its content type, all behind pass-through properties.
 * JobLocationAttributeRepository saves and deletes it together with its definition.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
    [Serializable]
    public class JobLocationAttributeValue
    {
        /// <summary>
        /// JobLocationAttributeRepository.Delete uses this local id to remove the row; it is zero
        /// on a new instance.
        /// </summary>
        protected int jobLocationAttributeValueId;
        protected int mivoZaAttributeValueId;
        protected AttributeDefinition attributeDefinition;
        protected string value;
        protected string contentType;
        
        public JobLocationAttributeValue() 
        {
        }

        public int JobLocationAttributeValueId
        {
            get { return this.jobLocationAttributeValueId; }
            set { this.jobLocationAttributeValueId = value; }
        }

        public int MivoZaAttributeValueId
        {
            get { return this.mivoZaAttributeValueId; }
            set { this.mivoZaAttributeValueId = value; }
        }
        
        /// <summary>
        /// Must be set before JobLocationAttributeRepository.Save or Delete, which read it to
        /// handle the definition first.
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
