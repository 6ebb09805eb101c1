/*
 * Data access for items and users, with each method opening its own merchantDbEntities1 context,
 * so returned entities are not tracked by the caller's context. Lookups by id or email use First
 * and so throw when nothing matches, which the controller relies on for login and sign-up checks.
 * Most list methods filter in memory by enumerating the whole Items set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace The_Merchant.Models
{
    public class ItemRepository:IItemRepository
    {

        public List<Item> GetAllItems()
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<Item> list = db.Items.ToList();
            return list;
        }
        public List<Item> CatalougeCheck(string type)
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<Item> items = new List<Item>(1);
            // Maps each menu type to the exact Description text stored for it, for example "Shoe"
            // to "Shoes" and "Bag" to "Hand Bag"; an unknown type returns the empty list.
            if(type.Equals("Boxing"))
            { 
                foreach(Item i in db.Items)
                { 
                    if(i.Description.Equals("Boxing Gloves"))
                    { 
                        items.Add(i);
                    }
                }
                return items;
            }
          else if(type.Equals("Shirt"))
          {
                foreach (Item i in db.Items)
                {
                    if (i.Description.Equals("Shirt"))
                    {
                        items.Add(i);
                    }
                }
                return items;
            }
          else if (type.Equals("Watch"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Watch"))
              {
                items.Add(i);
              }
            }
            return items;
          }
          else if (type.Equals("Shoe"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Shoes"))
              {
                items.Add(i);
              }
            }
            return items;
          }
          else if (type.Equals("Bag"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Hand Bag"))
              {
                items.Add(i);
              }
            }
            return items;
          }
          else if (type.Equals("Jewelery"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Jewelary"))
              {
                items.Add(i);
              }
            }
            return items;
          }

          return items;
        }
        public Item GetItemById(int id)
        {
            merchantDbEntities1 db = new merchantDbEntities1();

            return db.Items.First(m => m.ItemId == id);
        }

        public List<Item> GetDealerItems(int id)
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<Item> items = new List<Item>(1);
            foreach (Item x in db.Items)
            {
                // Dealer items are those whose owner UId equals the given id.
                if (x.UId == id)
                {
                    items.Add(x);
                }
            }
            return items;
        }
        public List<Item> SearchItemInAdmin(Item item)
        {
            // A null name becomes empty text, which every name contains, so the search then
            // returns all items.
            string n = (item.ItemName ?? string.Empty).ToLower();
            List<Item> list = new List<Item>(1);
            merchantDbEntities1 db = new merchantDbEntities1();
            foreach (Item x in db.Items)
            {
                string m = x.ItemName.ToLower();
                if (m.Contains(n))
                {
                    list.Add(x);
                }
            }
            return list;
        }
      public User GetUserByEmail(User user)
      {
      merchantDbEntities1 db = new merchantDbEntities1();
      
      // Throws when no user has this email; CheckSignUp treats that as meaning the email is free.
      return db.Users.First(m => m.Email == user.Email);
      }
      public void AddUser(User user)
      {
          // The collection initializer adds the user, so SaveChanges inserts it.
          merchantDbEntities1 db = new merchantDbEntities1() { Users = {user}};
          db.SaveChanges();
      }
        public void UpdateAdminItem(Item i)
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            // Only the name, quantity, price and description are copied; other fields keep their
            // stored values.
            Item item = db.Items.First(m => m.ItemId == i.ItemId);
            item.ItemName = i.ItemName;
            item.Quantity = i.Quantity;
            item.Price = i.Price;
            item.Description = i.Description;
            // Marking the entry Modified makes the save write all of its columns.
            db.Entry(item).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
        }
        public void DeleteItemInAdmin(int id)
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            Item item = db.Items.First(m => m.ItemId == id);
            // Images and line items that reference the item are removed before the item itself,
            // and one SaveChanges applies all the deletions together.
            foreach (Image image in db.Images)
            {
                if (image.ItemId == item.ItemId && image.ItemId != null)
                {
                    db.Images.Remove(image);
                }
            }
            foreach (LineItem x in db.LineItems)
            {
                if (x.ItemId == item.ItemId)
                {
                    db.LineItems.Remove(x);
                }
            }
            db.Items.Remove(item);
            db.SaveChanges();
        }
    }
    
}
