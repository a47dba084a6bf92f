/*
 * Implements IEngine with two dictionaries: numbers hold numeric and Boolean variables, strings
 * hold string and version variables. Every engine action is an empty method. The constructor
 * writes display, restart and action into a Command's private fields, sets two bundle variables
 * and registers the command, a MutexManager, this engine and an event aggregator in a Unity
 * container. StartBundle then joins a new VROCBundle to that container and those events and
 * initializes it, which is where a bad command line throws.
 */
using System;
using System.Collections.Generic;
using Bootstrapper.Core;
using Bootstrapper.UI.VROC;
using Intel.Deployment.Package;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Events;
using Unity;

namespace Setup.Tests
{
    /// <summary>
    /// Burn's engine as the bundle sees it (its variables), and the VROC bundle joined to a container the way the
    /// bootstrapper joins it, for a command line given by its display, restart and action.
    /// </summary>
    public sealed class BurnStandIn : IEngine
    {
        private readonly Dictionary<string, long> numbers = new Dictionary<string, long>();
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public BurnStandIn(Display display, Restart restart = Restart.Unknown, LaunchAction action = LaunchAction.Install, bool installed = false)
        {
            // Command is held as object so the reflection writes below land on the same value that
            // is cast and registered. If Command is a value type, SetValue on a plain local would
            // change only a boxed copy.
            object command = new Command();
            foreach (var (field, value) in new (string, object)[] { ("display", display), ("restart", restart), ("action", action) })
            {
                typeof(Command).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(command, value);
            }

            // installed sets WixBundleInstalled, which the command line check reads. A passive
            // setup with installed set to true is refused in the tests.
            SetBooleanVariable("WixBundleInstalled", installed);
            SetBooleanVariable("SupportedAction_Uninstall", true);
            Container.RegisterInstance((Command)command);
            Container.RegisterInstance<IMutexManager>(new MutexManager());
            Container.RegisterInstance<IEngine>(this);
            Container.RegisterInstance<IEventAggregator>(Events);
        }

        public IUnityContainer Container { get; } = new UnityContainer();

        public EventAggregator Events { get; } = new EventAggregator();

        /// <summary>
        /// Types and events are registered before Initialize, because Initialize is where the tests
        /// expect the command line to be checked.
        /// </summary>
        public VROCBundle StartBundle()
        {
            var bundle = new VROCBundle();
            bundle.RegisterUnityTypes(Container);
            bundle.RegisterUnityEvents(Events);
            bundle.Initialize();
            return bundle;
        }

        public void RegisterUnityTypes(IUnityContainer unityContainer)
        {
        }

        public void RegisterUnityEvents(IEventAggregator eventAggregator)
        {
        }

        public void Initialize()
        {
        }

        public void Apply(IntPtr hwnd)
        {
        }

        public void Detect()
        {
        }

        public void Plan(LaunchAction action)
        {
        }

        public void Exit(int exitCode)
        {
        }

        /// <summary>
        /// Every condition evaluates to the given default, and strings come back unformatted.
        /// </summary>
        public bool Evaluate(string condition, bool defaultValue = false) => defaultValue;

        public string FormatString(string value) => value;

        /// <summary>
        /// A Boolean is read as a non-zero number. A name that has never been set gives null rather
        /// than false.
        /// </summary>
        public bool? GetBooleanVariable(string name) => HasNumericVariable(name) ? numbers[name] != 0 : (bool?)null;

        public long? GetNumericVariable(string name) => HasNumericVariable(name) ? numbers[name] : (long?)null;

        public List<string> GetStringIndexedList(string name) => new List<string>();

        public string GetStringVariable(string name) => HasStringVariable(name) ? strings[name] : null;

        /// <summary>
        /// Versions are stored as strings and parsed back with Version's constructor.
        /// </summary>
        public Version GetVersionVariable(string name) => HasStringVariable(name) ? new Version(strings[name]) : null;

        public bool HasNumericVariable(string name) => numbers.ContainsKey(name);

        public bool HasStringVariable(string name) => strings.ContainsKey(name);

        public void SetBooleanVariable(string name, bool value) => numbers[name] = value ? 1 : 0;

        public void SetLocalSource(string packageOrContainerId, string payloadId, string path)
        {
        }

        public void SetNumericVariable(string name, long value) => numbers[name] = value;

        public void SetStringVariable(string name, string value) => strings[name] = value;

        public void SetVersionVariable(string name, Version value) => strings[name] = value?.ToString();
    }
}
