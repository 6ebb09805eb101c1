/*
 * Order record holding the owning user, the total, a status text the controller sets to "Progress"
 * or reads as "Delivered", and its line items.
 */
namespace The_Merchant.Models
{
    using System.Collections.Generic;
    
    public partial class Cart
    {


    public int CartId { get; set; }

    public int UserId { get; set; }

    public double Total { get; set; }
    public string Status { get; set; }

    public virtual User User { get; set; }
    public virtual ICollection<LineItem> LineItems { get; set; }
        public Cart()
        {
            // Starting with an empty set lets a new cart take lines without a null check.
            this.LineItems = new HashSet<LineItem>();
        }
    }
}
