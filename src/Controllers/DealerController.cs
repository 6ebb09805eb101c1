using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using The_Merchant.Models;

namespace The_Merchant.Controllers
{
    /// <summary>
    /// Dealer actions are gated on Session["DealerName"], and Session["DealerId"] identifies the
    /// dealer who owns the items.
    /// </summary>
    public class DealerController : Controller
    {
        private IItemRepository itemRepo;

        //constructor injection
        public DealerController(IItemRepository itemRepository)
        {
            itemRepo = itemRepository;
        }

        //action file for landing dealer page
        public ActionResult Index()
        {
            if (Session["DealerName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file for item search functionality
        public ActionResult SearchItem(Item item)
        {
            // A null name becomes empty. Every string contains the empty string, so an empty
            // search returns all items. Lower-casing both sides makes the match case-insensitive.
            string name = (item.ItemName ?? string.Empty).ToLower();
            //it has to be taken as partial result
            //it has to be not case sensitive
            //or return the complete list in case string is empty
            //or return empty list in case no result
            List<Item> items = new List<Item>(1);
            merchantDbEntities1 ctx = new merchantDbEntities1();
            // Every item is loaded and then filtered in memory.
            foreach (Item it in ctx.Items)
            {
                string temp = it.ItemName.ToLower();
                if (temp.Contains(name) == true)
                {
                    items.Add(it);
                }
            }
            if (Session["DealerName"] != null)
            {
                return View("ViewItems", items);
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file for deleting an item
        public ActionResult Delete(int id)
        {
            if (Session["DealerName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            merchantDbEntities1 ctx = new merchantDbEntities1();
            try
            {
                //a dealer deletes only an item of their own
                int dealerId = (Int32)Session["DealerId"];
                // Because of the UId filter, another dealer's item matches nothing. First then
                // throws and the catch redirects to Index without deleting anything.
                var del = ctx.Items.First(m => m.ItemId == id && m.UId == dealerId);

                //deleting the images associated to the item
                foreach (Image a in ctx.Images)
                {
                    if (a.ItemId == del.ItemId) { ctx.Images.Remove(a); }
                }

                //deleting the line items associated to the item
                foreach (LineItem l in ctx.LineItems)
                {
                    if (l.ItemId == del.ItemId) { ctx.LineItems.Remove(l); }
                }

                ctx.Items.Remove(del);
                ctx.SaveChanges();
                return View("ViewItems", itemRepo.GetDealerItems(dealerId));
            }
            catch (Exception)
            {
                return RedirectToAction("Index");
            }
        }

        //action file for add new item page
        public ActionResult AddItem()
        {
            if (Session["DealerName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file for save item to add new item page
        public ActionResult Save(Item item)
        {
            if (Session["DealerName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            merchantDbEntities1 ctx = new merchantDbEntities1();

            //Logic of image to save in db
            List<string> files = new List<string>();
            //getting file from UI
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                //only pictures are kept, each under a new name so that none overwrites another
                string extension = Path.GetExtension(file.FileName).ToLower();
                // Only these extensions are kept, and other files are skipped silently. ToLower
                // makes the check case-insensitive, so "Shoe.PNG" is accepted as ".png".
                if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(extension))
                {
                    continue;
                }
                // The "N" format gives 32 hex digits with no dashes, followed by the lower-cased
                // extension.
                string fileName = Guid.NewGuid().ToString("N") + extension;
                //specifying the saving path //file name
                file.SaveAs(Server.MapPath("~/Content/images/" + fileName));
                files.Add(fileName);
            }
            //saving 1st image as item image, if any
            item.Path = files.FirstOrDefault();
            item.UId = (int)Session["DealerId"];
            ctx.Items.Add(item);
            // This first save is needed so the database assigns item.ItemId before the extra
            // images reference it.
            ctx.SaveChanges();
            //saving other images
            for (int i = 1; i < files.Count; i++)
            {
                Image image = new Image();
                image.img = files[i];
                image.ItemId = item.ItemId;
                ctx.Images.Add(image);
            }
            ctx.SaveChanges();
            return RedirectToAction("AddItem");
        }

        //action file for viewing customer(to show profile thumb)
        public ActionResult CustomerView()
        {
            if (Session["DealerName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file for viewing added item by the dealer
        public ActionResult ViewItems()
        {
            if (Session["DealerName"] != null)
            {
                int dealerId = (Int32)Session["DealerId"];
                return View(itemRepo.GetDealerItems(dealerId));
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file for signout to dealer page
        public ActionResult SignOut()
        {
            Session["DealerName"] = null;
            return RedirectToAction("Index", "Home");
        }
    }
}
