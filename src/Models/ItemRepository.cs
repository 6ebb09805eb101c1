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
            List<Item> item = new List<Item>(1);
            if(type.Equals("Boxing"))
            { 
                foreach(Item i in db.Items)
                { 
                    if(i.Description.Equals("Boxing Gloves"))
                    { 
                        item.Add(i);
                    }
                }
                return item;
            }
          else if(type.Equals("Shirt"))
          {
                foreach (Item i in db.Items)
                {
                    if (i.Description.Equals("Shirt"))
                    {
                        item.Add(i);
                    }
                }
                return item;
            }
          else if (type.Equals("Watch"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Watch"))
              {
                item.Add(i);
              }
            }
            return item;
          }
          else if (type.Equals("Shoe"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Shoes"))
              {
                item.Add(i);
              }
            }
            return item;
          }
          else if (type.Equals("Bag"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Hand Bag"))
              {
                item.Add(i);
              }
            }
            return item;
          }
          else if (type.Equals("Jewelery"))
          {
            foreach (Item i in db.Items)
            {
              if (i.Description.Equals("Jewelary"))
              {
                item.Add(i);
              }
            }
            return item;
          }

          return item;
        }
        public Item GetItemById(int id)
        {
            merchantDbEntities1 db = new merchantDbEntities1();

            return db.Items.First(m => m.ItemId == id);
        }

        public List<Item> GetDealerItems(int id)
        {
            merchantDbEntities1 DB = new merchantDbEntities1();
            List<Item> item = new List<Item>(1);
            foreach (Item x in DB.Items)
            {
                if (x.UId == id)
                {
                    item.Add(x);
                }
            }
            return item;
        }
        public List<Item> SearchItemInAdmin(Item item)
        {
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
      
      return db.Users.First(m => m.Email == user.Email);
      }
      public void AddUser(User user)
      {
          merchantDbEntities1 db = new merchantDbEntities1() { Users = {user}};
          db.SaveChanges();
      }
        public void UpdateAdminItem(Item i)
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            Item item = db.Items.First(m => m.ItemId == i.ItemId);
            item.ItemName = i.ItemName;
            item.Quantity = i.Quantity;
            item.Price = i.Price;
            item.Description = i.Description;
            db.Entry(item).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
        }
        public void DeleteItemInAdmin(int id)
        {
            merchantDbEntities1 DB = new merchantDbEntities1();
            Item index = DB.Items.First(m => m.ItemId == id);
            foreach (Image I in DB.Images)
            {
                if (I.ItemId == index.ItemId && I.ItemId != null)
                {
                    DB.Images.Remove(I);
                }
            }
            foreach (LineItem x in DB.LineItems)
            {
                if (x.ItemId == index.ItemId)
                {
                    DB.LineItems.Remove(x);
                }
            }
            DB.Items.Remove(index);
            DB.SaveChanges();
        }
    }
    
}
