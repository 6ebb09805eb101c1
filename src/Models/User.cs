/*
 * A site account with name, address, login email, password and a Type, owning its carts, contact
 * messages and items.
 */
namespace The_Merchant.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class User
    {
        /// <summary>
        /// Each collection starts empty, so carts, contacts or items can be added to a new user
        /// without a null check.
        /// </summary>
        public User()
        {
            this.Carts = new HashSet<Cart>();
            this.Contacts = new HashSet<Contact>();
            this.Items = new HashSet<Item>();
        }
    
    public int UId { get; set; }

    public string FName { get; set; }

    public string LName { get; set; }

    public string Address { get; set; }

    public string Email { get; set; }

    public string Password { get; set; }

    public string Type { get; set; }

    public virtual ICollection<Cart> Carts { get; set; }
    public virtual ICollection<Contact> Contacts { get; set; }
    public virtual ICollection<Item> Items { get; set; }
    }
}
