/*
 * Exercises the dealer portal against the running site with a logged-in dealer made per test. Save
 * posts the add-item form as multipart data with one-byte picture files, so a file's content tells
 * which upload it came from. Tests then read the item row, the Images row and the files under the
 * copied site's Content/images, check the public store pages, and confirm a dealer cannot delete
 * another dealer's item or act after signing out.
 */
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

        private Page Save(string name, params (string, byte)[] pictures)
        {
            var form = new MultipartFormDataContent();
            // Fixed fields for every save: brand Acme, price 99, quantity 2, description Watch,
            // which the catalogue check below filters on.
            foreach (var field in new[] { ("ItemName", name), ("Brand", "Acme"), ("Price", "99"), ("Quantity", "2"), ("Description", "Watch") })
            {
                form.Add(new StringContent(field.Item2), field.Item1);
            }
            foreach (var picture in pictures)
            {
                // Each picture goes under the field name pictures with the given file name and a
                // single byte of content.
                form.Add(new ByteArrayContent(new[] { picture.Item2 }), "pictures", picture.Item1);
            }
            return browser.Post("/Dealer/Save", form);
        }

        [Fact]
        public void AddItem_SavesTheItemWithItsPictures_ForTheStore()
        {
            Assert.Contains("multipart/form-data", browser.Get("/Dealer/AddItem").Body);
            string images = Path.Combine(site.Folder, "Content", "images");

            Assert.Equal("/Dealer/AddItem", Save("Watch" + tag, ("front" + tag + ".png", 1), ("back" + tag + ".png", 2)).Location);
            string[] item = site.Sql("SELECT ItemId, Path FROM Items WHERE ItemName='Watch" + tag + "' AND UId=" + dealer).Split('|');
            // With pictures front (byte 1) and back (byte 2), Items.Path names the front file and
            // the one Images row names the back, whose file must hold byte 2.
            string back = site.Sql("SELECT img FROM Images WHERE ItemId=" + item[0]);
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.Combine(images, back)));
            // The home page shows the Path picture, the catalogue lists by description, and the
            // item page shows the Images picture.
            Assert.Contains("/Content/images/" + item[1], site.NewBrowser().Get("/").Body);
            Assert.Contains("Watch" + tag, site.NewBrowser().Get("/Home/Catalouge?type=Watch").Body);
            Assert.Contains("/Content/images/" + back, site.NewBrowser().Get("/Home/Cart/" + item[0]).Body);

            // another item's picture of the same name leaves this one's, and a file that is no picture is not kept
            Save("Clock" + tag, ("front" + tag + ".png", 3));
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(images, item[1])));
            // Counted before the text upload, so the equal count after it proves no file was
            // written.
            int files = Directory.GetFiles(images).Length;
            Assert.Equal("/Dealer/AddItem", Save("Notes" + tag, ("notes" + tag + ".txt", 4)).Location);
            Assert.Equal(files, Directory.GetFiles(images).Length);
            // The item itself is still saved, with no Path.
            Assert.Equal("1", site.Sql("SELECT COUNT(*) FROM Items WHERE ItemName='Notes" + tag + "' AND Path IS NULL"));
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

            // Both search text and tag are upper-cased while the stored name is mixed, so a match
            // shows case is ignored.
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
            int others = site.AddOrderedItemWithImage(site.AddUser("o" + tag, "Dealer"), "Other" + tag);
            browser.Get("/Dealer/Delete/" + others);
            // Another dealer's item, image and line all survive this dealer's delete.
            Assert.Equal("1|1|1", site.RowsOf(others));
        }

        [Fact]
        public void SignOut_EndsTheDealersSession()
        {
            int item = site.AddItem(dealer, "Own" + tag);
            // A 200 here sets up the contrast with the redirects after sign-out.
            Assert.Equal(200, browser.Get("/Dealer/ViewItems").Status);

            browser.Get("/Dealer/SignOut");

            Assert.Equal("/", browser.Get("/Dealer/ViewItems").Location);
            Assert.Equal("/", browser.Get("/Dealer/AddItem").Location);
            Assert.Equal("/", Save("Late" + tag, ("late" + tag + ".png", 1)).Location);
            browser.Get("/Dealer/Delete/" + item);
            // 1|0: the item survived the late delete and the late save created nothing.
            Assert.Equal("1|0", site.Sql("SELECT (SELECT COUNT(*) FROM Items WHERE ItemId=" + item + "), (SELECT COUNT(*) FROM Items WHERE ItemName='Late" + tag + "')"));
        }
    }
}
