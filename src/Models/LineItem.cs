/*
 * One line of a cart: an item, how many of it, and the subtotal stored for that line.
 */
namespace The_Merchant.Models
{
    using System;
    
    public partial class LineItem
    {

    public int LineId { get; set; }

    public int CartId { get; set; }

    public int ItemId { get; set; }

    public int Quantity { get; set; }

    public double SubTotal { get; set; }

    public virtual Cart Cart { get; set; }
    public virtual Item Item { get; set; }
    }
}
