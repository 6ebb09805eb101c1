/*
 * Holds a news entry: an integer Id, its text and a type string.
 */
using System;
using System.Web;

namespace The_Merchant.Models
{
    public class News
    {
        public int Id { get; set; }
        public string News1 { get; set; }
        public string Type { get; set; }
    }
}
