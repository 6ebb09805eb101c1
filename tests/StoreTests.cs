/*
 * Integration tests that drive the store site over HTTP through a shared Site fixture. Each test
 * seeds users, items, news or images with Site helpers and raw SQL, then requests pages with a
 * browser and checks the returned body, status or redirect Location. Most seeded names end in
 * Site.Tag(), so the assertions look for strings only that test created. Some tests also read the
 * database back through Site.Sql to confirm what a request stored.
 */
using Xunit;

namespace The_Merchant.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another and share the same Site instance, which
    /// matters because they all write to one database.
    /// </summary>
    [Collection("site")]
    public class StoreTests
    {
        private readonly Site site;

        /// <summary>
        /// xUnit supplies the collection's shared Site here. Each test uses it rather than building
        /// its own site.
        /// </summary>
        public StoreTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void HomePage_ShowsTheItemsAndNewsInTheDatabase()
        {
            string tag = Site.Tag();
            site.AddItem(site.AddUser("d" + tag, "Dealer"), "Lamp" + tag, "Watch", 120, "Brand" + tag);
            site.Sql("INSERT INTO News(News1,Type) VALUES('Sale " + tag + "','Offer');");

            string home = site.NewBrowser().Get("/").Body;

            Assert.Contains("Lamp" + tag, home);
            Assert.Contains("Brand" + tag, home);
            // The home page is expected to link the item's picture by its name, as
            // /Content/images/ plus the name plus .png.
            Assert.Contains("/Content/images/Lamp" + tag + ".png", home);
            Assert.Contains("Sale " + tag, home);
        }

        [Fact]
        public void Search_FindsItemsByName()
        {
            string tag = Site.Tag();
            site.AddItem(site.AddUser("d" + tag, "Dealer"), "Kettle" + tag);

            // The query is upper case while the item is "Kettle", so this passes only if name
            // matching ignores case.
            string found = site.NewBrowser().Post("/Home/SearchedItems", ("ItemName", "KETTLE" + tag), ("Description", "All Catagories"), ("myPrice", "Price Range")).Body;

            Assert.Contains("Kettle" + tag, found);
        }

        [Fact]
        public void Search_MatchesBrand_FiltersCategory_AndKeepsPriceBounds()
        {
            string tag = Site.Tag();
            int dealer = site.AddUser("d" + tag, "Dealer");
            site.AddItem(dealer, "Shirt" + tag, "Shirt", 500, "B" + tag);
            site.AddItem(dealer, "Watch" + tag, "Watch", 700, "B" + tag);
            var browser = site.NewBrowser();
            Func<string, string, string, string> search = (name, category, price) =>
                browser.Post("/Home/SearchedItems", ("ItemName", name), ("Description", category), ("myPrice", price)).Body;

            // Searching "b"+tag matches the brand "B"+tag on both items, so brands are searched
            // too and case is ignored.
            string byBrand = search("b" + tag, "All Catagories", "Price Range");
            Assert.Contains("Shirt" + tag, byBrand);
            Assert.Contains("Watch" + tag, byBrand);
            string shirts = search(tag, "Shirt", "Price Range");
            Assert.Contains("Shirt" + tag, shirts);
            Assert.DoesNotContain("Watch" + tag, shirts);
            // A "500-700" range must include both the 500 and the 700 item, so both ends count.
            // "501-699" then shuts both out.
            string bounds = search(tag, "All Catagories", "500-700");
            Assert.Contains("Shirt" + tag, bounds);
            Assert.Contains("Watch" + tag, bounds);
            string inside = search(tag, "All Catagories", "501-699");
            Assert.DoesNotContain("Shirt" + tag, inside);
            Assert.DoesNotContain("Watch" + tag, inside);
        }

        /// <summary>
        /// Each row pairs the catalogue's type query value with the stored category it must show.
        /// For example, Shoe lists items stored as "Shoes".
        /// </summary>
        [Theory]
        [InlineData("Boxing", "Boxing Gloves")]
        [InlineData("Shirt", "Shirt")]
        [InlineData("Watch", "Watch")]
        [InlineData("Shoe", "Shoes")]
        [InlineData("Bag", "Hand Bag")]
        [InlineData("Jewelery", "Jewelary")]
        public void Catalogue_ListsTheItemsOfItsCategoryOnly(string type, string description)
        {
            string tag = Site.Tag();
            int dealer = site.AddUser("d" + tag, "Dealer");
            site.AddItem(dealer, "In" + tag, description);
            // The decoy item always gets a category other than the one under test. It is Watch
            // when the test is Shirt, and Shirt otherwise.
            site.AddItem(dealer, "Out" + tag, description == "Shirt" ? "Watch" : "Shirt");

            string page = site.NewBrowser().Get("/Home/Catalouge?type=" + type).Body;

            Assert.Contains("In" + tag, page);
            Assert.DoesNotContain("Out" + tag, page);
        }

        [Fact]
        public void ItemPage_ShowsDetailsPicturesAndOrderForm()
        {
            string tag = Site.Tag();
            int item = site.AddItem(site.AddUser("d" + tag, "Dealer"), "Bag" + tag, "Hand Bag", 321, "Maker" + tag);
            site.Sql("INSERT INTO Images(ItemId,img) VALUES(" + item + ",'side" + tag + ".png');");

            // The item page lives at /Home/Cart/{id}. The checks need the item's own fields, the
            // extra Images row and an order form that posts a quantity to AddLineItem.
            string page = site.NewBrowser().Get("/Home/Cart/" + item).Body;

            Assert.Contains("Maker" + tag, page);
            Assert.Contains("321", page);
            Assert.Contains("/Content/images/side" + tag + ".png", page);
            Assert.Contains("action=\"/Home/AddLineItem\"", page);
            Assert.Contains("name=\"quantity\"", page);
        }

        [Fact]
        public void Result_AnswersTheItemNamesAsJson()
        {
            string tag = Site.Tag();
            site.AddItem(site.AddUser("d" + tag, "Dealer"), "Mug" + tag);

            // Result must return each item name as a JSON object with a single "value" property.
            Assert.Contains("{\"value\":\"Mug" + tag + "\"}", site.NewBrowser().Get("/Home/Result").Body);
        }

        [Fact]
        public void SignUp_StoresANewEmail_AndSendsATakenOneToSignUpError()
        {
            string email = Site.Tag() + "@example.com";
            var browser = site.NewBrowser();
            Assert.Contains("action=\"/Home/CheckSignUp\"", browser.Get("/Home/SignUp").Body);
            // CheckUsername answers "true" or "false" for whether the email is already taken. It
            // must be "false" before sign-up and "true" after.
            Assert.Equal("false", browser.Get("/Home/CheckUsername?Email=" + email).Body);
            (string, string)[] fields = { ("FName", "Nina"), ("LName", "New"), ("Address", "x"), ("Email", email), ("Password", "pw"), ("Type", "Customer") };

            Assert.Equal("/", browser.Post("/Home/CheckSignUp", fields).Location);
            Assert.Equal("Customer", site.Sql("SELECT Type FROM Users WHERE Email='" + email + "'"));
            Assert.Equal("true", browser.Get("/Home/CheckUsername?Email=" + email).Body);
            // Sending the same fields again must redirect to SignUpError rather than store a
            // second user.
            Assert.Equal("/Home/SignUpError", browser.Post("/Home/CheckSignUp", fields).Location);
            Assert.Equal(200, browser.Get("/Home/SignUpError").Status);
        }

        [Fact]
        public void LogIn_SendsEachKindOfUserToItsPlace()
        {
            string tag = Site.Tag();
            site.AddUser("c" + tag, "Customer");
            site.AddUser("d" + tag, "Dealer");
            Func<string, string, string> logIn = (email, password) =>
                site.NewBrowser().Post("/Home/CheckLogin", ("Email", email), ("Password", password)).Location;

            Assert.Equal("/Admin", logIn(Site.AdminEmail, Site.AdminPassword));
            Assert.Equal("/Dealer", logIn("d" + tag + "@example.com", "pw"));
            Assert.Equal("/", logIn("c" + tag + "@example.com", "pw"));
            Assert.Contains("Hello, c" + tag, site.LogIn("c" + tag + "@example.com", "pw").Get("/").Body);
            // A wrong password must not produce the "Hello," greeting on the home page.
            Assert.DoesNotContain("Hello,", site.LogIn("c" + tag + "@example.com", "wrong").Get("/").Body);
            Assert.Equal("/Home/SignUpError", logIn("nobody" + tag + "@example.com", "pw"));
        }

        [Fact]
        public void SignOut_EndsTheCustomersSession()
        {
            string tag = Site.Tag();
            int customer = site.AddUser("c" + tag, "Customer");
            var browser = site.LogIn("c" + tag + "@example.com", "pw");
            browser.Post("/Home/AddLineItem", ("id", site.AddItem(site.AddUser("d" + tag, "Dealer"), "Item" + tag).ToString()), ("quantity", "1"));

            browser.Get("/Home/SignOut");

            Assert.DoesNotContain("Hello,", browser.Get("/").Body);
            // After sign-out, visiting AddToCart must leave no Carts row for the customer, so the
            // line added earlier is not saved for them.
            browser.Get("/Home/AddToCart");
            Assert.Equal("0", site.Sql("SELECT COUNT(*) FROM Carts WHERE UserId=" + customer));
        }

        [Fact]
        public void Contact_IsFilledForACustomer_AndTheMessageIsStored()
        {
            string tag = Site.Tag();
            int customer = site.AddUser("c" + tag, "Customer");
            var browser = site.LogIn("c" + tag + "@example.com", "pw");

            string form = browser.Get("/Home/Contact").Body;
            // For a logged-in customer, the contact form comes back with the name and email
            // already filled in.
            Assert.Contains("value=\"c" + tag + "\"", form);
            Assert.Contains("value=\"c" + tag + "@example.com\"", form);
            browser.Post("/Home/SaveMessage", ("UId", customer.ToString()), ("Name", "c" + tag), ("ContactEmail", "c" + tag + "@example.com"), ("Message", "Hello " + tag));

            Assert.Equal("Hello " + tag, site.Sql("SELECT Message FROM Contacts WHERE UId=" + customer));
        }

        [Fact]
        public void CartIndex_ShowsItsView()
        {
            // This only checks that the cart index answers with status 200.
            Assert.Equal(200, site.NewBrowser().Get("/Cart").Status);
        }
    }
}
