/*
 * Loads, saves and deletes Customer records through Catnap, opening one unit of work per static
 * call and returning results after it closes. Customers can be listed in full, fetched by id, or
 * fetched by Name through the nested CustomerCriteria. They can also be found by the id of one of
 * their CustomerAttributeValues, using a scalar SQL query. Save and Delete walk the customer's
 * AttributeValues list to handle the linked attribute definitions before touching the customer
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.taskmanagement;

namespace WorkForce.DataAccessLayer
{
    public class CustomerRepository
    {
        #region Construction

        public CustomerRepository() { }

        #endregion
        
        #region Methods

        /// <summary>
        /// Query for general and specific purpose Cusomer parameters.
        /// </summary>
        /// <returns>Customer.</returns>
        public static IList<Customer> Find()
        {
            IList<Customer> customerList = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
               customerList = uow.Session.List<Customer>();  
            }
            return customerList;
        }

        public static Customer GetCustomer(int CustomerId)
        {
            Customer customerFound = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                customerFound = uow.Session.Get<Customer>(CustomerId);
            }

            return customerFound;
        }

        /// <summary>
        /// Matches the Name property exactly through CustomerCriteria.ByName and returns the first
        /// match, or null when the list is empty.
        /// </summary>
        public static Customer GetCustomerByUserName(string name)
        {

            List<Customer> customersFound = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                CustomerCriteria criteria = new CustomerCriteria()
                   .ByName(name);
                customersFound = uow.Session.List<Customer>(criteria);
            }


            if (customersFound.Count > 0)
            {
                return customersFound[0];
            }

            return null;
        }

        public static void Save(Customer customer)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                List<au.com.pelreza.mobile.attributemanagement.CustomerAttributeValue> attributeValueList = customer.AttributeValues;
                // AttributeValues must not be null, because foreach over a null list throws. Each
                // value's definition is saved before the customer; with an empty list only the
                // customer is saved.
                foreach (CustomerAttributeValue attributeValue in attributeValueList)
                {
                    uow.Session.SaveOrUpdate(attributeValue.MyAttributeDefinition);
                }
                uow.Session.SaveOrUpdate(customer);
            }
        }

        public static void Delete(Customer customer)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                List<au.com.pelreza.mobile.attributemanagement.CustomerAttributeValue> attributeValueList = customer.AttributeValues;
                foreach (CustomerAttributeValue attributeValue in attributeValueList)
                {
                    // Each attribute value's definition is deleted by its id before the customer
                    // is deleted by CustomerId. MyAttributeDefinition must be set on every value,
                    // or reading its id throws.
                    uow.Session.Delete<AttributeDefinition>(attributeValue.MyAttributeDefinition.AttributeDefinitionId);
                }
                uow.Session.Delete<Customer>(customer.CustomerId);
            }
        }

        public static Customer GetCustomerForCustomerValueAttributeId(int customerValueAttributeId)
        {
            Customer customer = null;


            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                DbCommandSpec cspec = new DbCommandSpec()
                .SetCommandText("select cav.Customer_Id from CustomerAttributeValues cav " +
                    " where cav.CustomerAttributeValueId = @customerValueAttributeIdParam")
                .AddParameter(customerValueAttributeIdParam => customerValueAttributeId);
                // The scalar holds the Customer_Id column of the matching row. Convert.ToInt32
                // turns a null result into 0, which leads to Get<Customer>(0), while a DBNull
                // result throws InvalidCastException.
                object result = uow.Session.ExecuteScalar(cspec);
                int Id = System.Convert.ToInt32(result);

                customer = uow.Session.Get<Customer>(Id);
            }

            return customer;
        }

        #endregion

        private class CustomerCriteria : Criteria<Customer>
        {
            public CustomerCriteria()
            {
            }

            /// <summary>
            /// Adds an equality condition on the Name property and returns this, so the call can be
            /// chained straight after the constructor.
            /// </summary>
            public CustomerCriteria ByName(string name)
            {
                Equal("Name", name);
                return this;
            }
        }
    }

   
}
