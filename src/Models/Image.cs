/*
 * Image path row linked to an item through a nullable ItemId.
 */
namespace The_Merchant.Models
{
    using System;
    
    
    public partial class Image
    {

    public int Id { get; set; }

    public Nullable<int> ItemId { get; set; }

    public string img { get; set; }

    public virtual Item Item { get; set; }
        }
    }
