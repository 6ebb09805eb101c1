// Stand-in for WebActivatorEx, which no package registry serves here.
// ASP.NET calls ActivationManager.Run before Application_Start; it calls the start methods
// that the bin assemblies name, and their shutdown methods when the application ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;

[assembly: PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    public abstract class MethodAttribute : Attribute
    {
        protected MethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }
        public string MethodName { get; private set; }

        public void Invoke()
        {
            Type.GetMethod(MethodName).Invoke(null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class PreApplicationStartMethodAttribute : MethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ApplicationShutdownMethodAttribute : MethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    public static class ActivationManager
    {
        /// <summary>
        /// Unlike WebActivatorEx, nothing here stops a second call from running every start method
        /// again.
        /// </summary>
        public static void Run()
        {
            foreach (Assembly assembly in BinAssemblies())
            {
                foreach (PreApplicationStartMethodAttribute start in assembly.GetCustomAttributes(typeof(PreApplicationStartMethodAttribute), false))
                {
                    start.Invoke();
                }
                foreach (ApplicationShutdownMethodAttribute stop in assembly.GetCustomAttributes(typeof(ApplicationShutdownMethodAttribute), false))
                {
                    // Shutdown methods run on AppDomain unload here; WebActivatorEx instead runs
                    // them when its own HTTP module is disposed at shutdown.
                    AppDomain.CurrentDomain.DomainUnload += (sender, e) => stop.Invoke();
                }
            }
        }

        private static IEnumerable<Assembly> BinAssemblies()
        {
            var assemblies = new List<Assembly>();
            foreach (string file in Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll"))
            {
                try
                {
                    assemblies.Add(Assembly.Load(AssemblyName.GetAssemblyName(file)));
                }
                catch (BadImageFormatException)
                {
                    // a native library such as SQLite.Interop.dll
                }
            }
            return assemblies;
        }
    }
}
