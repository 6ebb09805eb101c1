/*
 * Exercises a customer's ordering pages against the running site. Each test seeds a dealer with a
 * watch priced 300 and a shirt priced 50, plus a customer whose logged-in browser makes the
 * requests; Order adds a watch line and a shirt line and opens the order page. Tests check the
 * totals shown, the cart rows AddToCart stores, how delivered and in-progress carts split between
 * the cart and previous-orders pages, line deletion, and that a visitor is sent home.
 */
using Xunit;

namespace The_Merchant.Tests
{
    [Collection("site")]
    public class CustomerOrderTests
    {
        private readonly Site site;
        private readonly string tag = Site.Tag();
        private readonly int customer;
        private readonly int watch;
        private readonly int shirt;
        private readonly Browser browser;

        public CustomerOrderTests(Site site)
        {
            this.site = site;
            int dealer = site.AddUser("d" + tag, "Dealer");
            watch = site.AddItem(dealer, "Watch" + tag, "Watch", 300);
            shirt = site.AddItem(dealer, "Shirt" + tag, "Shirt", 50);
            customer = site.AddUser("c" + tag, "Customer");
            browser = site.LogIn("c" + tag + "@example.com", "pw");
        }

        private Page Order()
        {
            browser.Post("/Home/AddLineItem", ("id", watch.ToString()), ("quantity", "2"));
            // Only the second add's redirect is checked; both adds must land in the same order for
            // the totals below.
            Assert.Equal("/Home/ViewOrderItems", browser.Post("/Home/AddLineItem", ("id", shirt.ToString()), ("quantity", "3")).Location);
            return browser.Get("/Home/ViewOrderItems");
        }

        [Fact]
        public void AddLineItem_ShowsTheLinesWithSubtotalsAndTotal()
        {
            string page = Order().Body;

            // Two watches at 300 give 600, three shirts at 50 give 150, and the total is 750.
            Assert.Contains("<td>600</td>", page);
            Assert.Contains("<td>150</td>", page);
            Assert.Contains("Total: 750", page);
            Assert.Contains("href=\"/Home/AddToCart\"", page);
        }

        [Fact]
        public void AddToCart_StoresAProgressCartWithItsTotalAndLines()
        {
            Order();

            Assert.Equal("/Home/ViewCartItems", browser.Get("/Home/AddToCart").Location);
            // Expects one Progress cart for the customer with total 750 stored as a real, hence
            // 750.0, and one row per line, two.
            Assert.Equal("Progress|750.0|2", site.Sql("SELECT Status, Total, (SELECT COUNT(*) FROM LineItems l WHERE l.CartId = c.CartId) FROM Carts c WHERE UserId=" + customer));
        }

        [Fact]
        public void ViewCartItems_ShowsTheLinesInProgressWithDeleteLinks()
        {
            int cart = site.AddCart(customer, "Progress", watch);
            // AddCart writes one line per item, so this yields the single line id.
            string line = site.Sql("SELECT LineId FROM LineItems WHERE CartId=" + cart);

            string page = browser.Get("/Home/ViewCartItems").Body;

            Assert.Contains("Watch" + tag, page);
            Assert.Contains("href=\"/Home/deleteItem/" + line + "\"", page);
        }

        [Fact]
        public void DeliveredOrders_LeaveTheCart_ForPreviousOrders()
        {
            site.AddCart(customer, "Delivered", shirt);

            string cart = browser.Get("/Home/ViewCartItems").Body;
            Assert.Contains("Your Items Are In Delivery Process", cart);
            Assert.DoesNotContain("Shirt" + tag, cart);
            Assert.Contains("Shirt" + tag, browser.Get("/Home/ViewPreviousOrders").Body);
            // Once a Progress cart exists the delivery message goes, and its items stay out of
            // previous orders.
            site.AddCart(customer, "Progress", watch);
            cart = browser.Get("/Home/ViewCartItems").Body;
            Assert.DoesNotContain("Your Items Are In Delivery Process", cart);
            Assert.DoesNotContain("Watch" + tag, browser.Get("/Home/ViewPreviousOrders").Body);
        }

        [Fact]
        public void deleteItem_RemovesALineOfTheCustomersOwnCartOnly()
        {
            string own = site.Sql("SELECT LineId FROM LineItems WHERE CartId=" + site.AddCart(customer, "Progress", watch));
            int other = site.AddUser("o" + tag, "Customer");
            string others = site.Sql("SELECT LineId FROM LineItems WHERE CartId=" + site.AddCart(other, "Progress", watch));

            browser.Get("/Home/deleteItem/" + own);
            // This id belongs to another customer's cart; the counts below show only the own line
            // removed.
            browser.Get("/Home/deleteItem/" + others);

            Assert.Equal("0", site.Sql("SELECT COUNT(*) FROM LineItems WHERE LineId=" + own));
            Assert.Equal("1", site.Sql("SELECT COUNT(*) FROM LineItems WHERE LineId=" + others));
        }

        [Fact]
        public void OrderPages_WithoutACustomer_LeadHome()
        {
            // A browser with no login cookie.
            var visitor = site.NewBrowser();

            Assert.Equal("/", visitor.Get("/Home/ViewCartItems").Location);
            Assert.Equal("/", visitor.Get("/Home/ViewPreviousOrders").Location);
            Assert.Equal("/", visitor.Post("/Home/AddLineItem", ("id", watch.ToString()), ("quantity", "1")).Location);
        }
    }
}
