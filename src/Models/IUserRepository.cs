/*
 * Declares admin user listing, search, update and delete plus item listing, implemented by
 * UserRepository.
 */
using System.Collections.Generic;
using System.Web;

namespace The_Merchant.Models
{
    public interface IUserRepository
    {
        List<User> GetAllUsers();
        List<Item> GetAllItems();
        List<User> SearchUserInAdmin(User user);
        void UpdateUserInAdmin(User u);
        void DeleteUserInAdmin(int id);
    }
}
