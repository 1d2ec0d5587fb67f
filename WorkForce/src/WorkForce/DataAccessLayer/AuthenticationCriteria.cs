/*
 * Builds queries over stored Authentication records. Each method adds one equality test on a
 * stored field named by string and returns the same object, so calls chain, as in new
 * AuthenticationCriteria().ByUsername(name).
 */
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using au.com.pelreza.mobile.securitymanagement;

namespace WorkForce.DataAccessLayer
{
    public class AuthenticationCriteria : Criteria<Authentication>
    {
        public AuthenticationCriteria()
        {

        }

        public AuthenticationCriteria Active()
        {
            Equal("isActive", true);
            return this;
        }

        public AuthenticationCriteria ByUsername(string username)
        {
            Equal("username", username);
            return this;
        }

        public AuthenticationCriteria Authenticated()
        {
            Equal("isAuthenticated", true);
            return this;
        }
    }
}
