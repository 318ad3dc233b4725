/*
 * Wraps the ASP.NET Membership API so a data-bound page can count, list, page, create, update and
 * delete users. The count and the full user list are each fetched once per instance and kept in
 * two fields that read each other's state, while the paged list is fetched anew on every call.
 */
using System.Collections.ObjectModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Coding4Fun.Web
{
    public class MemberCollection
    {
        private int m_NumberOfItems = 0;
        private MembershipUserCollection m_Members = null;

        public int GetNumberOfItems()
        {
            // The store is queried only while the count is still zero and no full list has been
            // kept.
            if (m_NumberOfItems == 0 && m_Members == null)
            {
                MembershipUserCollection coll = Membership.GetAllUsers();

                m_NumberOfItems = coll.Count;
            }

            return m_NumberOfItems;
        }

        public Collection<MembershipUser> GetUsers(int startIndex, int maxRows)
        {
            int totalRecords;
            // The row offset becomes a page index, so startIndex 20 with maxRows 10 asks for page
            // 2; maxRows of zero throws DivideByZeroException.
            MembershipUserCollection usrs = Membership.GetAllUsers(startIndex / maxRows, maxRows, out totalRecords);

            Collection<MembershipUser> coll = new Collection<MembershipUser>();

            foreach (MembershipUser user in usrs)
            {
                coll.Add(user);
            }

            return coll;
        }

        public Collection<MembershipUser> GetUsers()
        {
            if (m_Members == null)
            {
                m_Members = Membership.GetAllUsers();
            }

            Collection<MembershipUser> coll = new Collection<MembershipUser>();

            foreach (MembershipUser user in m_Members)
            {
                coll.Add(user);
            }

            return coll;
        }

        public void SaveUser(MembershipUser user)
        {
            Membership.UpdateUser(user);
        }

        public void CreateUser(string username, string password, string email)
        {
            MembershipUser user = Membership.CreateUser(username, password, email);
            user.IsApproved = true;
        }

        public void UpdateUser(MembershipUser user)
        {
            Membership.UpdateUser(user);
        }

        public void DeleteUser(MembershipUser user)
        {
            // Passing true also removes the user's related membership data.
            Membership.DeleteUser(user.UserName, true);
        }
    }
}
