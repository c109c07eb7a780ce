// Stand-in for DNN's DotNetNuke.Framework.ServiceLocator: one shared instance of a service, made by the service's own factory.
using System;

namespace DotNetNuke.Framework
{
    public abstract class ServiceLocator<TContract, TSelf> where TSelf : ServiceLocator<TContract, TSelf>, new()
    {
        private static readonly Lazy<TContract> instance = new Lazy<TContract>(() => new TSelf().GetFactory()());

        public static TContract Instance
        {
            get { return instance.Value; }
        }

        protected abstract Func<TContract> GetFactory();
    }
}
