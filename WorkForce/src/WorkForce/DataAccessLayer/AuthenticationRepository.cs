/*
 * Static wrappers that query, save or delete Authentication records, each opening and closing its
 * own unit of work. The Find methods return the list built inside that unit of work, and Save
 * inserts or updates through SaveOrUpdate.
 */
using System.Collections.Generic;
using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.securitymanagement;

namespace WorkForce.DataAccessLayer
{
    public class AuthenticationRepository
    {
        public AuthenticationRepository()
            : base()
        {
        }

        /// <summary>
        /// Returns records flagged active; CreateAdminUser and UpdateAuthenticationToken set that
        /// flag.
        /// </summary>
        public static IEnumerable<Authentication> FindActive()
        {
            using (var uow = UnitOfWork.Start())
            {
                AuthenticationCriteria criteria = new AuthenticationCriteria().Active();
                return uow.Session.List<Authentication>(criteria);
            }
        }

        public static IEnumerable<Authentication> FindByUsername(string username)
        {
            using (var uow = UnitOfWork.Start())
            {
                AuthenticationCriteria criteria = new AuthenticationCriteria().ByUsername(username);
                return uow.Session.List<Authentication>(criteria);
            }
        }

        /// <summary>
        /// Returns records whose isAuthenticated flag is true. The logon paths set the flag, and
        /// logoffs that are saved clear it.
        /// </summary>
        public static IEnumerable<Authentication> FindAuthenticated()
        {
            using (var uow = UnitOfWork.Start())
            {
                AuthenticationCriteria criteria = new AuthenticationCriteria().Authenticated();
                return uow.Session.List<Authentication>(criteria);
            }
        }

        public static void Save(Authentication authentication)
        {
            using (var uow = UnitOfWork.Start())
            {
                uow.Session.SaveOrUpdate(authentication);
            }
        }

        public static void Delete(Authentication authentication)
        {
            using (var uow = UnitOfWork.Start())
            {
                uow.Session.Delete(authentication);
            }
        }
    }
}
