/*
 * Message sent from the contact form; UId is nullable, so a guest can send one without a linked
 * user.
 */
namespace The_Merchant.Models
{
    using System;
    
    public partial class Contact
    {

    public int Id { get; set; }

    public Nullable<int> UId { get; set; }

    public string Name { get; set; }

    public string Message { get; set; }

    public string ContactEmail { get; set; }

    public virtual User User { get; set; }
    }
}
