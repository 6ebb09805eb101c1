/*
 * Renders the Cart index view with no model and no session check.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace The_Merchant.Controllers
{
    public class CartController : Controller
    {
        // GET: Cart
        public ActionResult Index()
        {
            return View();
        }
    }
}
