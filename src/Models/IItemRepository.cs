/*
 * Declares the item operations a repository must offer: listing, lookup by id or type, admin
 * search, update and delete, dealer listings, and user lookup and registration.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace The_Merchant.Models
{
    public interface IItemRepository
    {
        List<Item> GetAllItems();
        List<Item> CatalougeCheck(String type);
        Item GetItemById(int id);
        List<Item> SearchItemInAdmin(Item item);
        User GetUserByEmail(User user);
        void AddUser(User user);
        List<Item> GetDealerItems(int id);
        void UpdateAdminItem(Item item);
        void DeleteItemInAdmin(int id);
    }
}
