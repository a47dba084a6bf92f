/*
 * Gives each test its own copy of sample-state.xml in a new temporary folder and points the state
 * variable and XDG_CONFIG_HOME at that folder. Both are process-wide, so the assembly turns off
 * parallel tests, and each new instance replaces the paths of the one before. Management builds a
 * StorageManagementBase and loads controllers, arrays, volumes and drives, in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SSI_Managed;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxraDor.Tests
{
    /// <summary>A copy of the sample state file for one test, named by SSI_STANDIN_STATE, with its own user folder.</summary>
    public sealed class StandInState
    {
        public StandInState()
        {
            var folder = Directory.CreateTempSubdirectory("ixrador-").FullName;
            Path = System.IO.Path.Combine(folder, "state.xml");
            File.Copy(System.IO.Path.Combine(AppContext.BaseDirectory, "sample-state.xml"), Path);
            Environment.SetEnvironmentVariable(StorageManagementBase.StateVariable, Path);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        }

        public string Path { get; }

        /// <summary>
        /// Loads the file, applies the edit and saves it. Only management objects built or polls
        /// run after this see the change.
        /// </summary>
        public void Change(Action<XElement> change)
        {
            var state = XElement.Load(Path);
            change(state);
            state.Save(Path);
        }

        public static StorageManagementBase Management()
        {
            var management = new StorageManagementBase();
            management.SetAllControllersInfo();
            management.SetAllArraysInfo();
            management.SetAllVolumesInfo();
            management.SetAllDrivesInfo();
            return management;
        }

        /// <summary>
        /// Matches only direct children of the root by their Id attribute. Single() throws if none
        /// or several match.
        /// </summary>
        public static XElement Element(XElement state, string id) =>
            state.Elements().Single(element => (string)element.Attribute("Id") == id);
    }
}
