using Xunit;

namespace The_Merchant.Tests
{
    [Collection("site")]
    public class DealerTests
    {
        private readonly Site site;
        private readonly string tag = Site.Tag();
        private readonly int dealer;
        private readonly Browser browser;

        public DealerTests(Site site)
        {
            this.site = site;
            dealer = site.AddUser("d" + tag, "Dealer");
            browser = site.LogIn("d" + tag + "@example.com", "pw");
        }

        [Fact]
        public void Portal_HasItsLandingAndProfilePages()
        {
            string landing = browser.Get("/Dealer").Body;
            Assert.Contains("href=\"/Dealer/AddItem\"", landing);
            Assert.Contains("href=\"/Dealer/SignOut\"", landing);
            Assert.Contains("d" + tag, browser.Get("/Dealer/CustomerView").Body);
        }

        [Fact]
        public void AddItem_SavesTheItemWithItsPictures_ForTheStore()
        {
            Assert.Contains("multipart/form-data", browser.Get("/Dealer/AddItem").Body);
            var form = new MultipartFormDataContent();
            foreach (var field in new[] { ("ItemName", "Watch" + tag), ("Brand", "Acme"), ("Price", "99"), ("Quantity", "2"), ("Description", "Watch") })
            {
                form.Add(new StringContent(field.Item2), field.Item1);
            }
            form.Add(new ByteArrayContent(new byte[] { 1 }), "pictures", "front" + tag + ".png");
            form.Add(new ByteArrayContent(new byte[] { 2 }), "pictures", "back" + tag + ".png");

            Assert.Equal("/Dealer/AddItem", browser.Post("/Dealer/Save", form).Location);
            string item = site.Sql("SELECT ItemId FROM Items WHERE ItemName='Watch" + tag + "' AND UId=" + dealer + " AND Path='front" + tag + ".png'");
            Assert.Equal("back" + tag + ".png", site.Sql("SELECT img FROM Images WHERE ItemId=" + item));
            Assert.True(File.Exists(Path.Combine(site.Folder, "Content", "images", "back" + tag + ".png")));
            Assert.Contains("/Content/images/front" + tag + ".png", site.NewBrowser().Get("/").Body);
            Assert.Contains("Watch" + tag, site.NewBrowser().Get("/Home/Catalouge?type=Watch").Body);
            Assert.Contains("/Content/images/back" + tag + ".png", site.NewBrowser().Get("/Home/Cart/" + item).Body);
        }

        [Fact]
        public void ViewItems_ListsTheDealersOwnItems()
        {
            site.AddItem(dealer, "Own" + tag);
            site.AddItem(site.AddUser("o" + tag, "Dealer"), "Other" + tag);

            string page = browser.Get("/Dealer/ViewItems").Body;

            Assert.Contains("Own" + tag, page);
            Assert.DoesNotContain("Other" + tag, page);
        }

        [Fact]
        public void SearchItem_IgnoresCase_AndEmptyTextGivesAll()
        {
            site.AddItem(dealer, "Lamp" + tag);
            site.AddItem(dealer, "Desk" + tag);

            string found = browser.Post("/Dealer/SearchItem", ("ItemName", "LAMP" + tag.ToUpper())).Body;
            Assert.Contains("Lamp" + tag, found);
            Assert.DoesNotContain("Desk" + tag, found);
            string all = browser.Post("/Dealer/SearchItem", ("ItemName", "")).Body;
            Assert.Contains("Lamp" + tag, all);
            Assert.Contains("Desk" + tag, all);
        }

        [Fact]
        public void Delete_RemovesTheItemWithItsImagesAndLines()
        {
            int item = site.AddOrderedItemWithImage(dealer, "Gone" + tag);

            Assert.DoesNotContain("Gone" + tag, browser.Get("/Dealer/Delete/" + item).Body);
            Assert.Equal("0|0|0", site.RowsOf(item));
        }

        [Fact]
        public void SignOut_EndsTheDealersSession()
        {
            Assert.Equal(200, browser.Get("/Dealer/ViewItems").Status);

            browser.Get("/Dealer/SignOut");

            Assert.Equal("/", browser.Get("/Dealer/ViewItems").Location);
            Assert.Equal("/", browser.Get("/Dealer/AddItem").Location);
        }
    }
}
