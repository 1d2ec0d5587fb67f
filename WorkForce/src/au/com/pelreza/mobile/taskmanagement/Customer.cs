/*
 * Holds a customer's id, guid, name, description and a list of attribute values, and is attached
 * to a Job through its MyCustomer property.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.attributemanagement;

namespace au.com.pelreza.mobile.taskmanagement
{
    [Serializable]
    public class Customer
    {
        private int customerId;
        private string guid;
        private string name;
        private string description;

        /// <summary>
        /// Starts as an empty list, so a new Customer can be added to without a null check. The
        /// setter replaces the list reference and can put null back.
        /// </summary>
        private List<CustomerAttributeValue> attributeValues = new List<CustomerAttributeValue>();

        public Customer()
        {
        }

        #region Properties
        /// <summary>
        /// Defaults to 0 until assigned.
        /// </summary>
        public int CustomerId
        {
            get
            {
                return this.customerId;
            }
            set
            {
                this.customerId = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public List<CustomerAttributeValue> AttributeValues
        {
            get
            {
                return this.attributeValues;
            }
            set
            {
                this.attributeValues = value;
            }
        }

        /// <summary>
        /// Stored as a string, so its format is not validated.
        /// </summary>
        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        #endregion
    }
}
