/*
 * Registers no bundles; RegisterBundles leaves the collection unchanged.
 */
using System.Web;
using System.Web.Optimization;

namespace The_Merchant
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
        }
    }
}
