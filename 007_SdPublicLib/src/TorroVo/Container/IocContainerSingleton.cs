using Castle.Windsor;
using System;

namespace ElviDex.Public.Container
{
    public class IocContainerSingleton : IIocContainer
    {
        private IWindsorContainer Container { get; set; }

        public object GetContainer()
        {
            return Container;
        }

        public void Release(object obj)
        {
            Container.Release(obj);
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public T Resolve<T>(object o)
        {
            return Container.Resolve<T>(o);
        }

        public object Resolve(Type type)
        {
            return Container.Resolve(type);
        }

        public object Resolve(Type type, object o)
        {
            return Container.Resolve(type, o);
        }

        public void ReleaseAll(Array objs)
        {            
            foreach (var o in objs)
            {
                Release(o);
            }            
        }

        public Array ResolveAll(Type type)
        {
            return Container.ResolveAll(type);
        }

        public Array ResolveAll(Type type, object arguments)
        {
            return Container.ResolveAll(type, arguments);
        }

    }
}
