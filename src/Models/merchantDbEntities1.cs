namespace The_Merchant.Models
{
    using System.Data.Entity;
    
    /// <summary>
    /// The store's database, on the connection string of the same name in Web.config.
    /// The tables are made by App_Data/schema.sql, never by EF.
    /// </summary>
    public partial class merchantDbEntities1 : DbContext
    {
        static merchantDbEntities1()
        {
            Database.SetInitializer<merchantDbEntities1>(null);
        }

        public merchantDbEntities1()
            : base("name=merchantDbEntities1")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<User>().HasKey(u => u.UId);
            modelBuilder.Entity<LineItem>().HasKey(l => l.LineId);
            modelBuilder.Entity<Cart>().HasRequired(c => c.User).WithMany(u => u.Carts).HasForeignKey(c => c.UserId);
        }
    
        public virtual DbSet<Item> Items { get; set; }
        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<Cart> Carts { get; set; }
        public virtual DbSet<LineItem> LineItems { get; set; }
        public virtual DbSet<Image> Images { get; set; }
        public virtual DbSet<Contact> Contacts { get; set; }
        public virtual DbSet<News> News { get; set; }
    }
}
