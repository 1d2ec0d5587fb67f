/*
 * Service contract for updating attribute values on customers, jobs, job locations and job items.
 * Customers are identified by a GUID string and the other targets by integer ids. Each target has
 * both a single-value method and an array method, and every method returns a bool.
 */
namespace au.com.pelreza.mobile.attributemanagement.svc
{
	public interface MobileAttributeManagementService
	{
		bool UpdateCustomerAttributeValues(
		string entityGUID
		,CustomerAttributeValue[] attributeValues
		);

		bool UpdateCustomerAttributeValue(
		string entityGUID
		,CustomerAttributeValue attributeValue
		);

		bool UpdateJobAttributeValues(
											int mivoZaJobId
											,JobAttributeValue[] attributeValues
											);

		bool UpdateJobAttributeValue(
										int mivoZaJobId,
										JobAttributeValue attributeValue
										);


		bool UpdateJobLocationAttributeValues(
			int mivoZaJobLocationId
			,JobLocationAttributeValue[] attributeValues
		);

		bool UpdateJobLocationAttributeValue(
			int mivoZaJobLocationId, 
			JobLocationAttributeValue attributeValue
											);

		bool UpdateJobItemAttributeValues(
											int mivoZaJobItemId
											,JobItemAttributeValue[] attributeValue
											);

		bool UpdateJobItemAttributeValue(
										int mivoZaJobitemId, 
										JobItemAttributeValue jobItemAttributeValue
										);
	}
}
