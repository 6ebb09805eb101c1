/*
 * Serves the admin portal; most actions first check that Session["AdminName"] is set and otherwise
 * redirect to Home's Index action. Item and user listings, deletes, updates and searches go
 * through the injected repositories. Contacts, single-record lookups and order status changes open
 * their own merchantDbEntities1 context instead. Each delete action catches any exception and
 * renders the Index view in place of the list. SignOut clears the session key, so later admin
 * requests are redirected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using The_Merchant.Models;
using System.Data;
using System.Data.Entity;

using System.Web.Mvc;

namespace The_Merchant.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// Assigned only in the constructor; with the Ninject bindings they hold UserRepository and
        /// ItemRepository instances.
        /// </summary>
        private IUserRepository UserRepo;
        private IItemRepository ItemRepo;

        //constructor injection
        public AdminController(IUserRepository userRepository, IItemRepository itemRepository)
        {
            UserRepo = userRepository;
            ItemRepo = itemRepository;
        }

        #region Landing Page

        //landing page
        public ActionResult Index()
        {
            // Admin sign-in is recognised only by AdminName being non-null in the session; any
            // non-null value passes.
            if (Session["AdminName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        #endregion

        #region For Items

        //action file for viewing all items in the cart in Admin side
        public ActionResult ViewAllItems()
        {
            if (Session["AdminName"] != null)
            {
                // The admin item list is taken from the user repository's GetAllItems, not from
                // the item repository.
                return View(UserRepo.GetAllItems());
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file of delete functionality of items in admin portal
        public ActionResult DeleteItem(int id)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            try
            {
                // After the delete the items are reloaded so the list shows the current state; if
                // either call throws, the landing view is shown without a list.
                ItemRepo.DeleteItemInAdmin(id);
                return View("ViewAllItems", ItemRepo.GetAllItems());
            }
            catch(Exception)
            {
                return View("Index");
            }
        }

        //action file of update partial view functionality of items in admin portal
        public PartialViewResult UpdateItem(int id)
        {
            merchantDbEntities1 ctx = new merchantDbEntities1();
            // First throws when no item has this id; there is no try block, so the exception is
            // left to MVC error handling, including the global HandleErrorAttribute.
            var item = ctx.Items.First(x => x.ItemId == id);
            return PartialView(item);
        }

        //action file of update functionality of items in admin portal
        public ActionResult UpdatedItem(Item i)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            ItemRepo.UpdateAdminItem(i);
            // The browser is redirected to ViewAllItems, which loads the item list again itself.
            return RedirectToAction("ViewAllItems", ItemRepo.GetAllItems());
        }
        #endregion

        #region For Contacts
        //action file for viewing of all comments 
        public ActionResult ViewAllContacts()
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            // Contacts are read directly from a new context rather than through a repository.
            merchantDbEntities1 ctx = new merchantDbEntities1();
            return View(ctx.Contacts.ToList());
        }

        //action file for delete functionality inside the contact
        public ActionResult DeleteContact(int id)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            try {
                merchantDbEntities1 ctx = new merchantDbEntities1();
                // First throws for an unknown id, which the catch turns into the Index view; the
                // reload uses the same context after SaveChanges, so the removed contact is no
                // longer listed.
                var contact = ctx.Contacts.First(m => m.Id == id);
                ctx.Contacts.Remove(contact);
                ctx.SaveChanges();
                return View("ViewAllContacts", ctx.Contacts.ToList());
            }
            catch (Exception)
            {
                return View("Index");
            }
        }
        #endregion

        #region For Users
        //action file to view all the users
        public ActionResult ViewAllUsers()
        {
            if (Session["AdminName"] != null)
            {
                return View(UserRepo.GetAllUsers());
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file of delete functionality of users in admin portal
        public ActionResult DeleteUser(int id)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            try {
                UserRepo.DeleteUserInAdmin(id);
                return View("ViewAllUsers", UserRepo.GetAllUsers());
            }
            catch(Exception)
            {
                return View("Index");
            }
        }

        //action file of update partial view functionality of  users in admin portal
        public ActionResult UpdateUser(int id)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            merchantDbEntities1 ctx = new merchantDbEntities1();
            // As in UpdateItem, an unknown id makes First throw with no catch here.
            var user = ctx.Users.First(x => x.UId == id);
            return PartialView(user);
        }

        //action file of update functionality of users in admin portal
        public ActionResult UpdatedUser(User u)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            UserRepo.UpdateUserInAdmin(u);
            return RedirectToAction("ViewAllUsers", UserRepo.GetAllUsers());
        }
        #endregion

        #region For Orders

        //action file to view all the orders
        public ActionResult ViewAllOrders()
        {
            if (Session["AdminName"] != null)
            {
                // The orders page is given the full user list rather than a list of carts.
                return View(UserRepo.GetAllUsers());
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        //action file of change status functionality of orders in admin portal
        public ActionResult ChangeStatus(int id)
        {
            if (Session["AdminName"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            merchantDbEntities1 ctx = new merchantDbEntities1();
            // Sets the cart to Delivered whatever its current status; marking the entry Modified
            // makes SaveChanges write all of the entity's properties. An unknown id makes First
            // throw uncaught.
            var cart = ctx.Carts.First(x => x.CartId == id);
            cart.Status = "Delivered";
            ctx.Entry(cart).State = EntityState.Modified;
            ctx.SaveChanges();
            return RedirectToAction("ViewAllOrders", ctx.Users.ToList());
        }

        #endregion

        #region For Search
        //Search Section

        public ActionResult SearchItem(Item item)
        {
            if (Session["AdminName"] != null)
            {
                // Search results reuse the ViewAllItems view, so they render like the full list.
                return View("ViewAllItems", ItemRepo.SearchItemInAdmin(item));
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        public ActionResult SearchUser(User user)
        {
            if (Session["AdminName"] != null)
            {
                // Matching users are shown in the ViewAllUsers view, the same one used for the
                // full user list.
                return View("ViewAllUsers", UserRepo.SearchUserInAdmin(user));
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }
        #endregion

        //action file signout functionality to admin page
        public ActionResult SignOut()
        {
            // Only AdminName is cleared; after this every action that checks it redirects to Home
            // until it is set again.
            Session["AdminName"] = null;
            return RedirectToAction("Index", "Home");
        }
    }
}
