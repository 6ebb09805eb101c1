// Stand-in for Ninject and Ninject.Web.Common, which no package registry serves here.
// Only what App_Start/NinjectWebCommon.cs calls: a kernel that binds types and builds
// objects by constructor injection, the bootstrapper that hands it to MVC, and the modules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IContext
    {
    }

    public interface IKernel : IDisposable
    {
        BindingTo<T> Bind<T>();
        object TryGet(Type type);
    }

    public class BindingTo<T>
    {
        private readonly StandardKernel kernel;

        internal BindingTo(StandardKernel kernel)
        {
            this.kernel = kernel;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            kernel.bindings[typeof(T)] = () => kernel.Build(typeof(TImplementation));
        }

        public void ToMethod(Func<IContext, T> method)
        {
            kernel.bindings[typeof(T)] = () => method(kernel);
        }
    }

    public class StandardKernel : IKernel, IContext
    {
        internal readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public BindingTo<T> Bind<T>()
        {
            return new BindingTo<T>(this);
        }

        // A bound type is made by its binding; an unbound class through the constructor with
        // the most parameters that can all be made. Anything else gives null.
        public object TryGet(Type type)
        {
            Func<object> make;
            if (bindings.TryGetValue(type, out make))
            {
                return make();
            }
            return Build(type);
        }

        internal object Build(Type type)
        {
            if (type.IsAbstract || type.IsInterface || type.IsValueType || type.ContainsGenericParameters || type == typeof(string))
            {
                return null;
            }
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                object[] arguments = constructor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray();
                if (arguments.All(a => a != null))
                {
                    return constructor.Invoke(arguments);
                }
            }
            return null;
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernel)
        {
            kernel = createKernel();
            DependencyResolver.SetResolver(new KernelResolver(kernel));
        }

        public void ShutDown()
        {
            if (kernel != null)
            {
                kernel.Dispose();
                kernel = null;
            }
        }

        private class KernelResolver : IDependencyResolver
        {
            private readonly IKernel kernel;

            public KernelResolver(IKernel kernel)
            {
                this.kernel = kernel;
            }

            public object GetService(Type serviceType)
            {
                return kernel.TryGet(serviceType);
            }

            public IEnumerable<object> GetServices(Type serviceType)
            {
                object service = kernel.TryGet(serviceType);
                return service == null ? new object[0] : new[] { service };
            }
        }
    }

    // Starts the HTTP modules bound in the kernel for each HttpApplication.
    public class NinjectHttpModule : IHttpModule
    {
        private IHttpModule module;

        public void Init(HttpApplication context)
        {
            IKernel kernel = new Bootstrapper().Kernel;
            module = kernel == null ? null : kernel.TryGet(typeof(IHttpModule)) as IHttpModule;
            if (module != null)
            {
                module.Init(context);
            }
        }

        public void Dispose()
        {
            if (module != null)
            {
                module.Dispose();
            }
        }
    }

    // Nothing is kept per request by this kernel, so there is nothing to release.
    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }

    // The application class has nothing to inject.
    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }
}
