using System;
using System.Collections.Generic;

namespace JALRATRA
{
    /// <summary>
    /// Holds one service per interface type, in the order they were added. InitServices runs each
    /// service's Init once; Update then runs each service's Update every frame.
    /// </summary>
    public class ServiceLocatorBase
    {
        private readonly Dictionary<Type, IService> _services = new Dictionary<Type, IService>();
        private bool _isInitialized;

        protected void AddService<T>(IService service)
        {
            _services[typeof(T)] = service;
        }

        public T GetService<T>()
        {
            return (T)_services[typeof(T)];
        }

        public void InitServices()
        {
            if (_isInitialized)
                return;
            _isInitialized = true;
            foreach (IService service in _services.Values)
            {
                service.Init();
            }
        }

        public void Update()
        {
            if (!_isInitialized)
                return;
            foreach (IService service in _services.Values)
            {
                service.Update();
            }
        }
    }
}
