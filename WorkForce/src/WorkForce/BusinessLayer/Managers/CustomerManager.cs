/*
 * Checks one customer attribute value against its definition's input pattern, stores it locally,
 * then queues it for the server.
 */
using WorkForce.DataAccessLayer;

using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.attributemanagement;

namespace WorkForce.BusinessLayer.Managers
{
    public class CustomerManager
    {
        public static bool Update(CustomerAttributeValue attributeValue)
        {
            // A null value is matched as an empty string, ignoring case; a definition with no
            // pattern skips this check.
            if (attributeValue.MyAttributeDefinition.InputRegex != null && attributeValue.MyAttributeDefinition.InputRegex.Length > 0)
            {
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(attributeValue.Value ?? string.Empty, attributeValue.MyAttributeDefinition.InputRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (!m.Success)
                    return false;
            }
            // A value that passes the pattern but is empty still returns false and is neither
            // saved nor queued.
            if (!string.IsNullOrEmpty(attributeValue.Value))
            {
                CustomerAttributeRepository.Save(attributeValue);
                // Save runs first; then the owning customer is looked up by
                // CustomerAttributeValueId to supply the GUID for the queued task.
                Customer customer = DataAccessLayer.CustomerRepository.GetCustomerForCustomerValueAttributeId(attributeValue.CustomerAttributeValueId);
                AttributeManager.UpdateCustomerAttributeValue(customer, attributeValue);
                return true;
            }
            return false;           
        }

    }
}
