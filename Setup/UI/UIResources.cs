using Intel.Deployment.Package;

namespace Bootstrapper.UI
{
    /// <summary>
    /// The setup's texts by key.
    /// </summary>
    public interface IResources
    {
        string this[string key] { get; }
    }

    /// <summary>
    /// The setup's texts: a derived class gives its resource manager; a key without a text stands for itself.
    /// </summary>
    public class UIResources : IResources
    {
        public UIResources(IBundle bundle)
        {
            Bundle = bundle;
            // Each construction replaces Instance; the container's single registration keeps it to
            // one.
            Instance = this;
        }

        public static UIResources Instance { get; protected set; }

        protected IBundle Bundle { get; }

        /// <summary>
        /// A key without text returns itself, such as "Action_Install".
        /// </summary>
        public string this[string key] => GetStringFromResourceManager(key) ?? key;

        protected virtual string GetStringFromResourceManager(string key) => null;
    }
}
