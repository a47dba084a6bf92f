/*
 * Contract for types that register their Unity container types and Prism events and have an
 * initialization step.
 */
using Prism.Events;
using Unity;

namespace Intel.Deployment.Framework
{
    public interface IUnityImplementation
    {
        void RegisterUnityTypes(IUnityContainer unityContainer);

        void RegisterUnityEvents(IEventAggregator eventAggregator);

        void Initialize();
    }
}
