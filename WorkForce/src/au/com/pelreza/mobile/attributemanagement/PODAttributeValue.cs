/*
 * Carries one POD attribute value: a local id, a separate MivoZa id, the linked
 * AttributeDefinition, and a string value and content type. Each sits behind a property that reads
 * or writes its field directly.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
    /// <summary>
    /// It is Serializable, so serializing it also walks into the AttributeDefinition it references.
    /// </summary>
    [Serializable]
    public class PODAttributeValue
    {
        /// <summary>
        /// Local id, kept apart from MivoZaAttributeValueId; zero until set.
        /// </summary>
        protected int podAttributeValueId;
        protected int mivoZaAttributeValueId;
        protected AttributeDefinition attributeDefinition;
        protected string value;
        protected string contentType;
        
        public PODAttributeValue() 
        {
        }
        
        /// <summary>
        /// The property name uses Pod casing, while the class name uses POD.
        /// </summary>
        public int PodAttributeValueId
        {
            get { return this.podAttributeValueId; }
            set { this.podAttributeValueId = value; }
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
        /// Value is kept as a string whatever ContentType says, and no conversion happens here.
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
