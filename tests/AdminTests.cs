/*
 * Drives the admin pages of the running site over HTTP and checks both the returned HTML and the
 * rows read back from SQLite. Each test gets its own tag, a dealer built on it and a fresh admin
 * login, since xUnit builds a new instance per test. Rows seeded through Site carry the tag, so
 * lookups by name hit only this test's data in the shared database. The last test shows that once
 * the admin signs out, the admin pages and forms it tries redirect home and leave the data as it
 * was.
 */
using Xunit;

namespace The_Merchant.Tests
{
    /// <summary>
    /// Shares one Site, and so one server and database, with the other classes in this collection;
    /// xUnit runs them one at a time.
    /// </summary>
    [Collection("site")]
    public class AdminTests
    {
        private readonly Site site;
        private readonly string tag = Site.Tag();
        private readonly int dealer;
        private readonly Browser admin;

        public AdminTests(Site site)
        {
            this.site = site;
            dealer = site.AddUser("d" + tag, "Dealer");
            // No admin row is added here, so these tests rely on the site's database already
            // holding an account with Site's admin credentials.
            admin = site.LogIn(Site.AdminEmail, Site.AdminPassword);
        }

        [Fact]
        public void Index_LinksToEachPart()
        {
            string page = admin.Get("/Admin").Body;

            foreach (string part in new[] { "ViewAllItems", "ViewAllUsers", "ViewAllContacts", "ViewAllOrders", "SignOut" })
            {
                Assert.Contains("href=\"/Admin/" + part + "\"", page);
            }
        }

        [Fact]
        public void Items_AreListedAndFoundByName()
        {
            int item = site.AddItem(dealer, "Lamp" + tag);
            site.AddItem(dealer, "Desk" + tag);

            string all = admin.Get("/Admin/ViewAllItems").Body;
            Assert.Contains("Desk" + tag, all);
            Assert.Contains("href=\"/Admin/UpdateItem/" + item + "\"", all);
            Assert.Contains("href=\"/Admin/DeleteItem/" + item + "\"", all);
            // Searching for lower-case lamp with the tag finds Lamp with the tag, so the search
            // ignores case; the empty search below must list everything.
            string found = admin.Post("/Admin/SearchItem", ("ItemName", "lamp" + tag)).Body;
            Assert.Contains("Lamp" + tag, found);
            Assert.DoesNotContain("Desk" + tag, found);
            Assert.Contains("Desk" + tag, admin.Post("/Admin/SearchItem", ("ItemName", "")).Body);
        }

        [Fact]
        public void UpdateItem_ChangesTheItem()
        {
            int item = site.AddItem(dealer, "Old" + tag);
            Assert.Contains("value=\"Old" + tag + "\"", admin.Get("/Admin/UpdateItem/" + item).Body);

            admin.Post("/Admin/UpdatedItem", ("ItemId", item.ToString()), ("ItemName", "New" + tag), ("Quantity", "7"), ("Price", "42"), ("Description", "Shirt"));

            // sqlite3 joins the selected columns with a bar, so this reads name, quantity, price
            // and description in that order.
            Assert.Equal("New" + tag + "|7|42|Shirt", site.Sql("SELECT ItemName, Quantity, Price, Description FROM Items WHERE ItemId=" + item));
        }

        [Fact]
        public void DeleteItem_RemovesTheItemWithItsImagesAndLines()
        {
            int item = site.AddOrderedItemWithImage(dealer, "Gone" + tag);

            Assert.DoesNotContain("Gone" + tag, admin.Get("/Admin/DeleteItem/" + item).Body);
            // RowsOf counts the item, its image and its order lines; all three must be gone.
            Assert.Equal("0|0|0", site.RowsOf(item));
        }

        [Fact]
        public void Users_AreListedAndFoundByFirstOrLastName()
        {
            int user = site.AddUser("c" + tag, "Customer");

            string all = admin.Get("/Admin/ViewAllUsers").Body;
            Assert.Contains("c" + tag + "@example.com", all);
            Assert.Contains("href=\"/Admin/UpdateUser/" + user + "\"", all);
            Assert.Contains("href=\"/Admin/DeleteUser/" + user + "\"", all);
            // AddUser gives the user first name c plus tag and last name Lc plus tag, so the
            // upper-case C search matches the first name ignoring case, the lc search matches the
            // last name through the same FName field, and the dealer, Ld plus tag, is left out.
            Assert.Contains("c" + tag + "@example.com", admin.Post("/Admin/SearchUser", ("FName", "C" + tag)).Body);
            string byLastName = admin.Post("/Admin/SearchUser", ("FName", "lc" + tag)).Body;
            Assert.Contains("c" + tag + "@example.com", byLastName);
            Assert.DoesNotContain("d" + tag + "@example.com", byLastName);
            Assert.Contains("d" + tag + "@example.com", admin.Post("/Admin/SearchUser", ("FName", "")).Body);
        }

        [Fact]
        public void UpdateUser_ChangesTheUser()
        {
            int user = site.AddUser("c" + tag, "Customer");
            Assert.Contains("value=\"c" + tag + "\"", admin.Get("/Admin/UpdateUser/" + user).Body);

            // The form has no password field, yet the expected row still ends in pw, so an update
            // keeps the stored password.
            admin.Post("/Admin/UpdatedUser", ("UId", user.ToString()), ("FName", "Ann"), ("LName", "Other"), ("Address", "road"), ("Email", "n" + tag + "@example.com"), ("Type", "Dealer"));

            Assert.Equal("Ann|Other|road|n" + tag + "@example.com|Dealer|pw", site.Sql("SELECT FName, LName, Address, Email, Type, Password FROM Users WHERE UId=" + user));
        }

        [Fact]
        public void DeleteUser_RemovesTheUserAndTheirCarts()
        {
            int user = site.AddUser("c" + tag, "Customer");
            site.AddCart(user, "Progress", site.AddItem(dealer, "Item" + tag));

            admin.Get("/Admin/DeleteUser/" + user);

            Assert.Equal("0|0", site.Sql("SELECT (SELECT COUNT(*) FROM Users WHERE UId=" + user + "), (SELECT COUNT(*) FROM Carts WHERE UserId=" + user + ")"));
        }

        [Fact]
        public void Contacts_AreListedAndDeleted()
        {
            int contact = site.Insert("INSERT INTO Contacts(Name,Message,ContactEmail) VALUES('n','Note " + tag + "','e@example.com')");

            string page = admin.Get("/Admin/ViewAllContacts").Body;
            Assert.Contains("Note " + tag, page);
            Assert.Contains("href=\"/Admin/DeleteContact/" + contact + "\"", page);
            Assert.DoesNotContain("Note " + tag, admin.Get("/Admin/DeleteContact/" + contact).Body);
            Assert.Equal("0", site.Sql("SELECT COUNT(*) FROM Contacts WHERE Id=" + contact));
        }

        [Fact]
        public void ChangeStatus_DeliversTheOrder_ForTheCustomersPreviousOrders()
        {
            int customer = site.AddUser("c" + tag, "Customer");
            int cart = site.AddCart(customer, "Progress", site.AddItem(dealer, "Item" + tag));
            Assert.Contains("Item" + tag, admin.Get("/Admin/ViewAllOrders").Body);

            // StartsWith lets the redirect carry a query string after the path.
            Assert.StartsWith("/Admin/ViewAllOrders", admin.Get("/Admin/ChangeStatus/" + cart).Location);

            Assert.Equal("Delivered", site.Sql("SELECT Status FROM Carts WHERE CartId=" + cart));
            Assert.Contains("Item" + tag, site.LogIn("c" + tag + "@example.com", "pw").Get("/Home/ViewPreviousOrders").Body);
        }

        [Fact]
        public void SignOut_EndsTheAdminsSession_AndNoPageOrChangeIsLeftToOthers()
        {
            int user = site.AddUser("c" + tag, "Customer");
            int item = site.AddItem(dealer, "Item" + tag);
            int cart = site.AddCart(user, "Progress", item);
            int contact = site.Insert("INSERT INTO Contacts(Name,Message,ContactEmail) VALUES('n','Note " + tag + "','e@example.com')");

            admin.Get("/Admin/SignOut");

            foreach (string page in new[] { "", "/ViewAllItems", "/ViewAllUsers", "/ViewAllOrders", "/ViewAllContacts", "/UpdateUser/" + user, "/DeleteItem/" + item, "/DeleteUser/" + user, "/DeleteContact/" + contact, "/ChangeStatus/" + cart })
            {
                // The empty part tests the admin landing page itself.
                Assert.Equal("/", admin.Get("/Admin" + page).Location);
            }
            // These partial posts would rename the item and user to New if accepted; the row read
            // back shows name, first name, status Progress and one contact, all as seeded.
            Assert.Equal("/", admin.Post("/Admin/UpdatedItem", ("ItemId", item.ToString()), ("ItemName", "New"), ("Price", "1")).Location);
            Assert.Equal("/", admin.Post("/Admin/UpdatedUser", ("UId", user.ToString()), ("FName", "New")).Location);
            Assert.Equal("Item" + tag + "|c" + tag + "|Progress|1", site.Sql("SELECT (SELECT ItemName FROM Items WHERE ItemId=" + item + "), (SELECT FName FROM Users WHERE UId=" + user + "), (SELECT Status FROM Carts WHERE CartId=" + cart + "), (SELECT COUNT(*) FROM Contacts WHERE Id=" + contact + ")"));
        }
    }
}
