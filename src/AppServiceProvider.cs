/*
 * Keeps one service object per type in a dictionary, checking on add that the object fits the
 * type, and returns it by type on lookup.
 */
using System;
using System.Collections.Generic;

namespace Rythmn_Trainer
{
    public class AppServiceProvider : IServiceProvider
    {

        private readonly Dictionary<Type, Object> services = new Dictionary<Type, Object>();

        public void AddService(Type serviceType, Object service)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            // A List<int> registered under IEnumerable<int> passes this check; the same object
            // under string throws.
            if (!serviceType.IsAssignableFrom(service.GetType()))
            {
                throw new ArgumentException("service does not match the specified serviceType");
            }

            // Dictionary.Add throws ArgumentException if the type is already registered, so
            // replacing a service needs RemoveService first.
            services.Add(serviceType, service); 
        }

        public Object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            // The indexer throws KeyNotFoundException for an unregistered type rather than
            // returning null.
            return services[serviceType];
        }

        public void RemoveService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            // Removing a type that was never registered does nothing.
            services.Remove(serviceType);
        }

    }
}
