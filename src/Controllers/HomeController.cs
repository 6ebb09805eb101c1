/*
 * Serves the storefront: the home page lists items, best sellers and news, and search filters
 * items by name or brand, category and a price band. Login, sign-up, contact and cart actions
 * complete it. Session state carries who is signed in (CustomerName, CustomerId, CustomerEmail,
 * DealerName, DealerId, AdminName) and the pending order in listLineItem. A customer builds the
 * pending list with AddLineItem, ViewOrderItems totals it into TempData, and AddToCart then saves
 * it as a cart with Status "Progress"; ViewCartItems and ViewPreviousOrders read carts back by
 * status. Most actions open their own merchantDbEntities1 context, while some go through the
 * injected repository.
 */
using The_Merchant.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace The_Merchant.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// The injected item and user store, used for item lists, single items, catalogue
        /// filtering, and user lookup and creation.
        /// </summary>
        IItemRepository repo;
        
        public HomeController(IItemRepository itemRepository)
        {
            repo = itemRepository;
        }
        /// <summary>
        /// Builds best sellers by summing every line item's Quantity per ItemId; for example, line
        /// items for item 5 with quantities 3 and 2 give that Item a Quantity of 5.
        /// </summary>
        public ActionResult Index()
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<Item> list = new List<Item>();
            // Loads every line item ordered by quantity; the list is scanned once per entry, so
            // the work grows with the square of its length.
            List<LineItem> ListItems = db.LineItems.OrderByDescending(x=>x.Quantity).ToList();
            int n = ListItems.Count;
            Item temp;
            foreach (var y in ListItems)
            {
                // All lookups use one context, so a repeated ItemId yields the same tracked Item
                // object; First throws if a line item points to no item.
                temp = db.Items.First(x => x.ItemId == y.ItemId);
                // Reset before summing so the stored stock Quantity is replaced by the sold total;
                // this action never saves the change.
                temp.Quantity = 0;
                for (int j=0; j<n; j++)
                {
                    if(y.ItemId == ListItems[j].ItemId)
                    {
                        temp.Quantity += ListItems[j].Quantity;
                    }
                }
                list.Add(temp);
            }
            if(list != null)
            {
                // Each item appears in list once per line item it has; Distinct removes those
                // repeats because they are the same object, leaving best sellers ordered by summed
                // quantity.
                ViewBag.MostBuyedCat = list.OrderByDescending(s => s.Quantity).Distinct().ToList();
            }
            ViewBag.NewsList = db.News.ToList();
            List<Item> items = repo.GetAllItems();
            // The distinct Description values serve as the category list for the view.
            List<string> categories = new List<string>(1);
            foreach (var item in items)
            {
                categories.Add(item.Description);
            }
            categories = categories.Distinct().ToList();
            ViewBag.list = categories;
            // Reverses the order in which GetAllItems returned the items before they become the
            // page model.
            items.Reverse(0,items.Count());
            return View(items);
        }
        /// <summary>
        /// Matches items whose name or brand contains the lower-cased ItemName, limits them to the
        /// chosen category unless it is "all catagories", and then optionally to a price band.
        /// </summary>
        public ActionResult SearchedItems(Item item,string myPrice)
        {
            string n = "abc";
            string d = "xyz";
            string pr = myPrice.ToLower();
            
            if (item.ItemName != null)
            {
                n = item.ItemName.ToLower();
            }
             if (item.Description != null)
             {
                 d = item.Description.ToLower();
             }
             List<Item> List = new List<Item>();
             merchantDbEntities1 db = new merchantDbEntities1();
             foreach (Item x in db.Items)
             {
                string m = x.ItemName.ToLower(); 
                string desc =  x.Description.ToLower();
                 // Items without a brand get filler text so that the brand test still runs on a
                 // string.
                 string b = "xx";
                 if (x.Brand != null)
                 {
                     b = x.Brand.ToLower();
                 }
                // The "all catagories" choice skips the description check; any other value must
                // appear within the item's Description.
                if (d.Equals("all catagories"))
                {
                    if(m.Contains(n) || b.Contains(n))
                    {
                        List.Add(x);
                    }
                }
                else
                {
                    if (desc.Contains(d)) 
                    {
                        if(m.Contains(n) || b.Contains(n))
                        {
                            List.Add(x);
                        }
                    }
                }
                 
             }
            List = List.Distinct().ToList();
            // Unless the default "price range" text is sent, the value is read as "low-high"; for
            // example, "100-500" keeps items priced from 100 to 500 inclusive.
            if (!pr.Equals("price range"))
            {
                List<Item> TempList = new List<Item>();
                
                string[] temp = pr.Split('-');
                foreach(Item y in List)
                {
                    if (y.Price >= int.Parse(temp[0]) && y.Price <= int.Parse(temp[1]))
                    {
                        TempList.Add(y);
                    }
                }
                return View(TempList);
            }
            return View(List);
        }
        public ActionResult CheckLogin(The_Merchant.Models.User u)
        {
            try
            {
                // Fixed admin credentials are checked first, without any database lookup; a match
                // marks the admin in session and redirects to the Admin controller.
                if (u.Email.Equals("admin@merchant.example") && u.Password.Equals("ADMIN_PASSWORD_PLACEHOLDER"))
                {
                    Session["AdminName"] = "Admin";
                    return RedirectToAction("Index","Admin");
                }
                else
                {
                    // GetUserByEmail throws when no user has this email, which lands in the catch
                    // block and redirects to SignUpError.
                    User userObj = repo.GetUserByEmail(u);
                    // Dealers and customers get different session keys and landing pages; a wrong
                    // password or any other Type falls through to the home page without signing
                    // in.
                    if (userObj.Type.Equals("Dealer"))
                    {
                        if (userObj.Password.Equals(u.Password))
                        {
                            Session["DealerName"] = userObj.FName;
                            Session["DealerId"] = userObj.UId;
                            return RedirectToAction("Index", "Dealer");
                        }
                    }
                    else if (userObj.Type.Equals("Customer"))
                    {
                        if (userObj.Password.Equals(u.Password))
                        {
                            Session["CustomerName"] = userObj.FName;
                            Session["CustomerId"] = userObj.UId;
                            Session["CustomerEmail"] = userObj.Email;
                            return RedirectToAction("Index", "Home");
                        }
                    }
                    return RedirectToAction("Index", "Home");
                }
            }
            catch (Exception)
            {
                return RedirectToAction("SignUpError");
            }
        }
        public ActionResult CheckSignUp(The_Merchant.Models.User user)
        {
            try
            {
                // GetUserByEmail throws when no user has the email, so reaching the next line
                // means the email is taken; the catch block is the path that registers the new
                // user.
                repo.GetUserByEmail(user);
                return RedirectToAction("SignUpError");
            }
            catch(Exception)
            {
                repo.AddUser(user);
                // Type "Dealer" goes to the Dealer index; sign-up sets no session values here.
                if (user.Type.Equals("Dealer"))
                {
                    return RedirectToAction("Index","Dealer");
                }
                return RedirectToAction("Index");
            }    
        }
        public JsonResult CheckUsername()
        {
            var db = new merchantDbEntities1();
            string username = Request["Email"];
            // Returns true when the email is already in use; SingleOrDefault throws if more than
            // one user shares it.
            User user = db.Users.SingleOrDefault(x => x.Email == username);
            if (user == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            else
                return Json(true, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Contact()
        {
            Contact c = new Contact();
            // Signed-in customers get their name, email and id prefilled; Session["CustomerId"]
            // holds an int, so the cast is direct.
            if (Session["CustomerName"]!=null)
            {
                c.Name = (string)Session["CustomerName"];
                c.ContactEmail = (string)Session["CustomerEmail"];
                c.UId = (int)Session["CustomerId"];
            }
         return View(c);
        }
        public ActionResult SaveMessage(Contact c)
        {
            
                // The collection initializer calls Add on Contacts, so SaveChanges inserts the
                // message.
                merchantDbEntities1 db = new merchantDbEntities1() { Contacts = {c}};
                db.SaveChanges();              
                return RedirectToAction("Contact");
        }
        public ActionResult SignUpError()
        {
        return View();
        }
        public ActionResult SignUp()
        {
            return View();
        }
        public ActionResult Catalouge(string type)
        {
            return View(repo.CatalougeCheck(type));
        }
        public ActionResult Cart(int id)
        {
            return View(repo.GetItemById(id));
        }
        public ActionResult ViewCartItems()
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<LineItem> list = new List<LineItem>(1);
            int u = 0;
            if (Session["CustomerName"]!=null)
            {
                u = (int)Session["CustomerId"];
                int empty = 0;
                int over = 0;
                // Every cart is loaded and checked in memory, and a cart is counted once per line
                // item it holds.
                foreach (Cart x in db.Carts.ToList())
                {
                    foreach (LineItem y in x.LineItems)
                    {
                        if (x.UserId == u && x.Status.Equals("Progress"))
                        {
                            list.Add(y);
                            over++;
                        }
                        else if (x.UserId == u && x.Status.Equals("Delivered"))
                        {
                            empty++;
                        }
                    }
                }
                // For example, a customer with two delivered lines and no in-progress lines gets
                // the delivery notice; any in-progress line clears it.
                if (empty > 0 && over == 0)
                {
                    Session["PreviousOrderStatus"] = "Your Items Are In Delivery Process";
                }
                else
                {
                    Session["PreviousOrderStatus"] = null;
                }
                return View("ViewCartItems", list);
            }
            return RedirectToAction("Index");
        }
        public ActionResult AddLineItem(int id,int quantity)
        {
            // The pending order lives only in session until AddToCart saves it; adding the same
            // item twice makes two separate lines.
            List<LineItem> list = (List<LineItem>)Session["listLineItem"];
            if (Session["CustomerName"] != null)
            {
                // GetItemById throws if no item has this id.
                Item item = repo.GetItemById(id);
                if (list == null)
                {
                    list = new List<LineItem>(1);
                }
                var lineitem = new LineItem();
                lineitem.ItemId = item.ItemId;
                lineitem.Quantity = quantity;
                // For example, a quantity of 3 for an item priced 200 gives a SubTotal of 600; the
                // price comes from the stored item, not the request.
                lineitem.SubTotal = quantity * item.Price;
                list.Add(lineitem);
                Session["listLineItem"] = list;
                return RedirectToAction("ViewOrderItems");
            }
            return RedirectToAction("Index");
        }
        public ActionResult ViewOrderItems()
        {
            
            double sum = 0;
            List<LineItem> list = (List<LineItem>)Session["listLineItem"];
            if (list == null)
            {
                list = new List<LineItem>();
            }
            if (Session["CustomerName"] != null)
            {
                foreach (var x in list)
                {
                    sum += x.SubTotal;
                }
                // TempData carries the total to the next request, where AddToCart reads it as the
                // cart Total; guests see 0.
                TempData["TotalOfCart"] = sum;
            }
            else
            {
                TempData["TotalOfCart"] = 0.0;
            }
            return View("OrderItems", list);
        }
        public ActionResult ViewPreviousOrders()
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<LineItem> list = new List<LineItem>(1);
            int u = 0;
            if (Session["CustomerName"] != null)
            {
                u = (int)Session["CustomerId"];
                // Only lines from this customer's carts with Status "Delivered" are listed.
                foreach (Cart x in db.Carts.ToList())
                {
                    foreach (LineItem y in x.LineItems)
                    {
                        if (x.UserId == u && x.Status.Equals("Delivered"))
                        {
                            list.Add(y);
                        }
                    }
                }
                return View("ViewPreviousOrders", list);
            }
            return RedirectToAction("Index");
        }
        public ActionResult AddToCart()
        {
            merchantDbEntities1 db = new merchantDbEntities1();
            List<LineItem> List = (List<LineItem>)Session["listLineItem"];
            // Without a pending list the action only redirects.
            if (List != null)
            {
                var c = new Cart();

                if (Session["CustomerId"] != null)
                {
                    // Without a CustomerId in session, UserId stays 0.
                    c.UserId = (int)Session["CustomerId"];
                }

                c.Status = "Progress";
                // The total exists only if ViewOrderItems ran on the previous request; otherwise
                // Total keeps its default of 0.
                if (TempData["TotalOfCart"] != null)
                {
                    c.Total = (double)TempData["TotalOfCart"];
                }
                db.Carts.Add(c);
                // The cart is saved first so that its CartId is set before the line items are
                // linked to it.
                db.SaveChanges();
                foreach (var h in List)
                {
                    h.CartId = c.CartId;
                    db.LineItems.Add(h);
                }
                db.SaveChanges();
                // Clearing the list stops the same lines from being saved again.
                Session["listLineItem"] = null;
            }
            return RedirectToAction("ViewCartItems");
        }
        public ActionResult deleteItem(int id)
        {
            try
            {
                if (Session["CustomerName"] != null)
                {
                    merchantDbEntities1 db = new merchantDbEntities1();
                    int customerId = (int)Session["CustomerId"];
                    // The line must belong to one of this customer's carts; otherwise First throws
                    // and the catch block sends the user home, so only the signed-in customer's
                    // own lines are removed.
                    LineItem temp = db.LineItems.First(m => m.LineId == id && db.Carts.Any(c => c.CartId == m.CartId && c.UserId == customerId));
                    db.LineItems.Remove(temp);
                    db.SaveChanges();
                    List<LineItem> list = new List<LineItem>();
                    // Rebuilds the in-progress list the same way ViewCartItems does, but does not
                    // update PreviousOrderStatus.
                    foreach (Cart x in db.Carts)
                    {
                        foreach (LineItem y in x.LineItems)
                        {
                            if (x.UserId == (int)Session["CustomerId"] && x.Status.Equals("Progress"))
                            {
                                list.Add(y);
                            }
                        }
                    }
                    return View("ViewCartItems", list);
                }
                return RedirectToAction("Index", "Home");
            }
            catch(Exception)
            {
                return RedirectToAction("Index", "Home");
            }
        }
        public ActionResult SignOut()
        {
            // Clears the customer keys and the pending order; dealer and admin keys are left as
            // they are.
            Session["CustomerName"] = null;
            Session["CustomerId"] = null;
            Session["CustomerEmail"] = null;
            Session["listLineItem"] = null;
            return RedirectToAction("Index");
        }
        public PartialViewResult ShowImages(int id)
      {
        merchantDbEntities1 db = new merchantDbEntities1();
        // First throws when no item has this id.
        Item i = db.Items.First(x => x.ItemId == id);
        // Images are matched on ItemId and passed to the partial view.
        List<Image> list = db.Images.Where(x => x.ItemId == id).ToList();
        return PartialView(list);
      }
        public JsonResult Result(string searchTag)
        {
            List<object> data = new List<object>();            
            List<Item> it = repo.GetAllItems();      
            foreach (Item i in it)
            {    
                // Every item name is sent as an object with a value property.
                data.Add(new { value = i.ItemName });  
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }      
    }
}
