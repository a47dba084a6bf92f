/*
 * Assembly-level marker naming the setup application type. The setter is private, so the type is
 * set only through the constructor and read back through SetupApplicationType. AllowMultiple =
 * false allows one such attribute per assembly.
 */
using System;

namespace Intel.Deployment.Package
{
    // Summary:
    //     Identifies the ISetupApplication type an assembly provides to run on start.
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class SetupApplicationAttribute : Attribute
    {
        private Type setupApplicationType;

        #region Constructor

        public SetupApplicationAttribute(Type setupApplicationType)
            : base()
        {
            this.SetupApplicationType = setupApplicationType;
        }

        #endregion Constructor

        public Type SetupApplicationType
        {
            get { return this.setupApplicationType; }
            private set { this.setupApplicationType = value; }
        }
    }
}
