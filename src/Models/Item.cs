/*
 * Catalogue item owned by the user in UId, with a price, its category text in Description, and an
 * optional brand.
 */
namespace The_Merchant.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Item
    {
        public Item()
        {
            this.Images = new HashSet<Image>();
            this.LineItems = new HashSet<LineItem>();
        }
    
    public int ItemId { get; set; }

    public int UId { get; set; }

    public string Path { get; set; }

    public string Description { get; set; }

    public int Price { get; set; }

    public string ItemName { get; set; }

    /// <summary>
    /// Nullable stock count; the home page overwrites it in memory with units sold to rank best
    /// sellers.
    /// </summary>
    public Nullable<int> Quantity { get; set; }

    public string Brand { get; set; }
    public virtual User User { get; set; }

    public virtual ICollection<Image> Images { get; set; }
    public virtual ICollection<LineItem> LineItems { get; set; }
    }
}
