/*
 * Looks strings up in the VROC resources first, falling back to the base lookup; construction also
 * sets Instance to this object.
 */
using Intel.Deployment.Package;

namespace Bootstrapper.UI.VROC
{
    public class VROCResources : UIResources
    {
        public VROCResources(IBundle bundle) : base(bundle) => Instance = this;

        protected override string GetStringFromResourceManager(string key)
        {
            return Resource.ResourceManager.GetString(key) ?? base.GetStringFromResourceManager(key);
        }
    }
}
