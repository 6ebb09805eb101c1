// Stand-in for System.Web.Optimization (ASP.NET bundling), which no package registry serves here.
// It keeps the bundles that BundleConfig registers; it does not serve or minify them.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public Bundle(string virtualPath)
        {
            Path = virtualPath;
            Files = new List<string>();
        }

        public string Path { get; private set; }
        public List<string> Files { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class BundleCollection
    {
        /// <summary>
        /// Bundles are only stored; unlike the real BundleCollection, which is enumerable and finds
        /// a bundle by path with GetBundleFor, nothing here reads them back.
        /// </summary>
        private readonly List<Bundle> bundles = new List<Bundle>();

        public void Add(Bundle bundle)
        {
            bundles.Add(bundle);
        }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }
    }
}
