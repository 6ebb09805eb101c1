using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace The_Merchant.Models
{
    public class UserRepository : IUserRepository
    {
        public List<User> GetAllUsers()
        {
            // Every user row is loaded; the context is created per call and never disposed.
            merchantDbEntities1 db = new merchantDbEntities1();
            List<User> users = new List<User>(1);

            foreach (User item in db.Users)
            {
                users.Add(item);
            }

            return users;
        }


       public List<User> SearchUserInAdmin(User user)
        {
            // Matching is case-insensitive on a substring of either first or last name, so "an"
            // finds both "Anna" and "Brandon", and an empty query finds everyone; a null FName
            // or LName on any stored user throws.
            string name = (user.FName ?? string.Empty).ToLower();
            List<User> users = new List<User>(1);
            merchantDbEntities1 db = new merchantDbEntities1();
            foreach (User item in db.Users)
            {
                string fname = item.FName.ToLower();
                string lname = item.LName.ToLower();
                if (fname.Contains(name) || lname.Contains(name) )
                {
                    users.Add(item);
                }
            }
            return users;
        }

        public List<Item> GetAllItems()
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<Item> items = db.Items.ToList();
            return items;
        }

        public void UpdateUserInAdmin(User u)
        {
            merchantDbEntities1 db = new merchantDbEntities1();

            // First throws if no user has this UId; the edited fields overwrite the stored ones,
            // and other columns keep their values.
            User cRecord = db.Users.Where(x => x.UId == u.UId).First();
            cRecord.FName = u.FName;
            cRecord.LName = u.LName;
            cRecord.Address = u.Address;
            cRecord.Email = u.Email;
            cRecord.Type = u.Type;
            db.Entry(cRecord).State = EntityState.Modified;
            db.SaveChanges();
        }
        public void DeleteUserInAdmin(int id)
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            // Cart rows for the user are marked for removal before the user, and both go in one
            // SaveChanges call.
            foreach (Cart cart in db.Carts)
            {
                if (cart.UserId == id)
                {
                    //Remove the records from Cart, which are associated with the user first.
                    db.Carts.Remove(cart);
                }
            }

            //Once no associations left to remove, you can delete the user.
            User user = db.Users.Where(u => u.UId == id).First();
            db.Users.Remove(user);
            db.SaveChanges();
        }
    }
}
