/*
 * Hosts the installer as a bootstrapper application for the WiX Burn engine and turns engine
 * callbacks into Prism events. Run sends library logging to the engine log, runs a PrismApp, and
 * converts any failure into an exit code. RegisterUnityTypes places the engine, command and mutex
 * manager in the Unity container. It then resolves the setup application and, in that order,
 * registers types, registers events and initializes the application and then its Engine, Bundle
 * and Wizard parts. The eventAggregator captured during registration is the channel for every
 * detect, plan, execute and exit notification, so it must be set before the engine raises
 * callbacks.
 */
namespace Bootstrapper.Core
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using Intel.Deployment.Framework;
    using Intel.Deployment.Package;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Prism.Events;
    using Unity;
    using Unity.Lifetime;

    /// <summary>
    /// The bootstrapper for the installation.
    /// </summary>
    public sealed class Bootstrapper : BootstrapperApplication
    {
        /// <summary>
        /// Static, so one lock serializes engine log writes from every thread and every instance.
        /// </summary>
        private static readonly object LogMutex = new object();
        /// <summary>
        /// Registered into the container as a shared instance and disposed in Run's finally block,
        /// just before the engine quits.
        /// </summary>
        private readonly IMutexManager mutexManager = new MutexManager();
        /// <summary>
        /// Null until RegisterUnityEvents assigns it; every callback override dereferences it.
        /// </summary>
        private IEventAggregator eventAggregator;

        internal ISetupApplication SetupApplication;
        internal ICommandSettings commandSettings;
        internal IUnityContainer unityContainer;

        /// <summary>
        /// Set only by Run&lt;T&gt;; when null, the type is looked up from the DLL named by the
        /// engine's SetupApplication variable.
        /// </summary>
        private Type SetupApplicationType;

        /// <summary>
        /// A type given here wins over the DLL lookup, but not over an ISetupApplication already
        /// registered in the container.
        /// </summary>
        internal void Run<TSetupApplication>()
            where TSetupApplication : ISetupApplication
        {
            SetupApplicationType = typeof(TSetupApplication);

            Run();
        }

        protected override void Run()
        {
            var resultCode = 0;

            try
            {
                // Avoids reinitializing logging when it was already set up before this run.
                if (!Log.IsInitialized)
                {
                    Log.Initialize(LogCallback, "-->", false);
                }

                // The value PrismApp returns becomes the result code unless an exception escapes.
                resultCode = new PrismApp(this).Run();
            }
            catch (Win32Exception e)
            {
                // If a native error code is present, use it as the result code.
                resultCode = e.NativeErrorCode;

                Log.WriteException(e);
            }
            catch (Exception e)
            {
                // The result code is 1603 when any errors occur that aren't explicitly handled elsewhere in the codebase.
                resultCode = 1603;

                Log.WriteException(e);
            }

            // Exit reporting is in its own try so that a failure while publishing still reaches
            // the finally block and the engine is always told to quit.
            try
            {
                // Filtering comes before the log line, so the log shows the code actually passed
                // to Quit, for example a code translated by Mup when MupBehavior is on.
                resultCode = FilterExitCode(resultCode);
                Log.WriteLine("ResultCode={0}", resultCode);

                // If registration never ran, eventAggregator is null; the exception is logged and
                // the quit still happens.
                eventAggregator.GetEvent<ExitEvent>().Publish(resultCode);
            }
            catch (Exception e)
            {
                Log.WriteException(e);
            }
            finally
            {
                mutexManager?.Dispose();
                Engine?.Quit(resultCode);
            }
        }

        /// <summary>
        /// Maps Error to the engine's Error level and every other level to Verbose.
        /// </summary>
        private void LogCallback(string message, System.LogLevel logLevel)
        {
            lock (LogMutex)
            {
                var level = (logLevel == System.LogLevel.Error)
                    ? Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error
                    : Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose;

                try
                {
                    Engine?.Log(level, message);
                }
                catch (Exception e)
                {
                    // A failure to log is otherwise swallowed; with a debugger attached it is
                    // shown in a message box instead.
                    if (Debugger.IsAttached)
                    {
                        MessageBox.Show($"{message}\n{e.Message}\n{e.StackTrace}");
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: instances and the application type are registered first, then each
        /// part registers its own types, then events, then initialization.
        /// </summary>
        internal void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            if (null == unityContainer)
            {
                throw new ArgumentNullException(nameof(unityContainer));
            }

            this.unityContainer = unityContainer;

            // Registering these as instances means every resolved component gets the same engine
            // and command objects.
            unityContainer.RegisterInstance(Engine);
            unityContainer.RegisterInstance(Command);
            unityContainer.RegisterInstance<IMutexManager>(mutexManager);

            // An ISetupApplication registered before this call takes precedence, and no type
            // lookup happens.
            if (!unityContainer.IsRegistered<ISetupApplication>())
            {
                var type = GetSetupApplicationType();
                if (null == type)
                {
                    throw new Exception("No type specified for SetupApplication.");
                }

                // The container-controlled lifetime makes the application a singleton, so the
                // Resolve below and any later resolve share one instance.
                unityContainer.RegisterType(
                    typeof(ISetupApplication),
                    type,
                    new ContainerControlledLifetimeManager());
            }

            SetupApplication = unityContainer.Resolve<ISetupApplication>();

            (SetupApplication as IUnityImplementation)?.RegisterUnityTypes(unityContainer);
            // The application, Engine, Bundle and Wizard are visited in the same order in all
            // three phases; any of the parts may be null and is then skipped.
            SetupApplication?.Engine?.RegisterUnityTypes(unityContainer);
            SetupApplication?.Bundle?.RegisterUnityTypes(unityContainer);
            SetupApplication?.Wizard?.RegisterUnityTypes(unityContainer);

            /* initialize the default event aggregator */
            RegisterUnityEvents(unityContainer.Resolve<IEventAggregator>());

            // Initialization runs only after every part has registered its types and events.
            Initialize();
        }

        private void RegisterUnityEvents(IEventAggregator eventAggregator)
        {
            if (null == eventAggregator)
            {
                throw new ArgumentNullException(nameof(eventAggregator));
            }

            this.eventAggregator = eventAggregator;

            (SetupApplication as IUnityImplementation)?.RegisterUnityEvents(eventAggregator);
            SetupApplication?.Engine?.RegisterUnityEvents(eventAggregator);
            SetupApplication?.Bundle?.RegisterUnityEvents(eventAggregator);
            SetupApplication?.Wizard?.RegisterUnityEvents(eventAggregator);
        }

        private void Initialize()
        {
            (SetupApplication as IUnityImplementation)?.Initialize();
            SetupApplication?.Engine?.Initialize();
            SetupApplication?.Bundle?.Initialize();
            SetupApplication?.Wizard?.Initialize();

            // Resolved after initialization so that a part can register ICommandSettings during
            // the earlier steps; resolving an unregistered interface fails in Unity.
            commandSettings = unityContainer.Resolve<ICommandSettings>();
        }

        /// <summary>
        /// Returns null when no type is given, the DLL path is rejected, loading fails or no
        /// attribute names a valid type; the caller then throws.
        /// </summary>
        private Type GetSetupApplicationType()
        {
            /* if the developer specified the type, then return it */
            if (null != SetupApplicationType)
            {
                return SetupApplicationType;
            }

            /* otherwise, look it up from the setup application */
            var setupApplicationDllPath = GetSetupApplicationDllPath();
            if (null == setupApplicationDllPath)
            {
                return null;
            }

            var self = Assembly.GetExecutingAssembly();
            var selfPath = self.Location;

            Assembly assembly;

            try
            {
                /* don't load ourselves... we're already loaded */
                if (PathComparer.IsEquivalent(setupApplicationDllPath, selfPath))
                {
                    assembly = self;
                }
                /* load the library */
                else if (null == (assembly = Assembly.LoadFrom(setupApplicationDllPath)))
                {
                    return null;
                }

                /* if we have a valid one, use it to get our instance */
                foreach (var attribute in assembly.GetCustomAttributes<SetupApplicationAttribute>())
                {
                    var type = attribute?.SetupApplicationType;
                    if ((null != type) && TypeValidation.IsValid<ISetupApplication>(type))
                    {
                        return type;
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteException(e);
            }

            return null;
        }

        /// <summary>
        /// The DLL must sit directly in the bootstrapper's own directory. For example, with
        /// directory C:\B, the value "Setup.dll" gives C:\B\Setup.dll and is accepted if the file
        /// exists, while "sub\Setup.dll" and "..\X\Setup.dll" resolve elsewhere and give null.
        /// </summary>
        private string GetSetupApplicationDllPath()
        {
            if (!Engine.StringVariables.Contains("SetupApplication"))
            {
                return null;
            }

            var relative = Engine.StringVariables["SetupApplication"];
            if (string.IsNullOrWhiteSpace(relative))
            {
                return null;
            }

            /* anything specified as a setup application DLL has to exist in the same location as our bootstrapper. */
            var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // GetFullPath collapses ".." segments before the directory check, so relative escapes
            // are caught.
            var path = Path.GetFullPath(Path.Combine(directory, relative));

            // The directory comparison ignores case, and a missing file is rejected the same way
            // as a wrong directory.
            return !string.Equals(Path.GetDirectoryName(path), directory, StringComparison.OrdinalIgnoreCase) || !File.Exists(path)
                ? null
                : path;
        }

        /// <summary>
        /// Each override publishes to subscribers first and then calls the base implementation, so
        /// subscribers run before the base handling.
        /// </summary>
        protected override void OnDetectBegin(DetectBeginEventArgs args)
        {
            eventAggregator.GetEvent<DetectBeginEvent>().Publish(args);

            base.OnDetectBegin(args);
        }

        protected override void OnDetectRelatedBundle(DetectRelatedBundleEventArgs args)
        {
            eventAggregator.GetEvent<DetectRelatedBundleEvent>().Publish(args);

            base.OnDetectRelatedBundle(args);
        }

        protected override void OnDetectPackageBegin(DetectPackageBeginEventArgs args)
        {
            // Only the package id is published here, not the whole argument object.
            eventAggregator.GetEvent<DetectPackageBeginEvent>().Publish(args.PackageId);

            base.OnDetectPackageBegin(args);
        }

        protected override void OnDetectRelatedMsiPackage(DetectRelatedMsiPackageEventArgs args)
        {
            eventAggregator.GetEvent<DetectRelatedMsiPackageEvent>().Publish(args);

            base.OnDetectRelatedMsiPackage(args);
        }

        protected override void OnDetectMsiFeature(DetectMsiFeatureEventArgs args)
        {
            eventAggregator.GetEvent<DetectMsiFeatureEvent>().Publish(args);

            base.OnDetectMsiFeature(args);
        }

        protected override void OnDetectComplete(DetectCompleteEventArgs args)
        {
            eventAggregator.GetEvent<DetectCompleteEvent>().Publish(args);

            base.OnDetectComplete(args);
        }

        protected override void OnPlanRelatedBundle(PlanRelatedBundleEventArgs args)
        {
            eventAggregator.GetEvent<PlanRelatedBundleEvent>().Publish(args);

            base.OnPlanRelatedBundle(args);
        }

        protected override void OnPlanPackageComplete(PlanPackageCompleteEventArgs args)
        {
            eventAggregator.GetEvent<PlanPackageCompleteEvent>().Publish(args);

            base.OnPlanPackageComplete(args);
        }

        protected override void OnPlanComplete(PlanCompleteEventArgs args)
        {
            eventAggregator.GetEvent<PlanCompleteEvent>().Publish(args);

            base.OnPlanComplete(args);
        }

        protected override void OnExecutePackageBegin(ExecutePackageBeginEventArgs args)
        {
            eventAggregator.GetEvent<ExecutePackageBeginEvent>().Publish(args);

            base.OnExecutePackageBegin(args);
        }

        protected override void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs args)
        {
            eventAggregator.GetEvent<ExecuteMsiMessageEvent>().Publish(args);

            base.OnExecuteMsiMessage(args);
        }

        protected override void OnExecuteProgress(ExecuteProgressEventArgs args)
        {
            eventAggregator.GetEvent<ExecuteProgressEvent>().Publish(args);

            base.OnExecuteProgress(args);
        }

        protected override void OnProgress(ProgressEventArgs args)
        {
            eventAggregator.GetEvent<ProgressEvent>().Publish(args);

            base.OnProgress(args);
        }

        protected override void OnApplyComplete(ApplyCompleteEventArgs args)
        {
            eventAggregator.GetEvent<ApplyCompleteEvent>().Publish(args);

            base.OnApplyComplete(args);
        }

        protected override void OnCacheAcquireComplete(CacheAcquireCompleteEventArgs args)
        {
            eventAggregator.GetEvent<CacheAcquireCompleteEvent>().Publish(args);

            base.OnCacheAcquireComplete(args);
        }

        protected override void OnResolveSource(ResolveSourceEventArgs args)
        {
            eventAggregator.GetEvent<ResolveSourceEvent>().Publish(args);

            base.OnResolveSource(args);
        }

        /// <summary>
        /// Published as the generic ErrorEvent, closed over the engine's ErrorEventArgs.
        /// </summary>
        protected override void OnError(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs args)
        {
            eventAggregator.GetEvent<ErrorEvent<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs>>().Publish(args);

            base.OnError(args);
        }

        protected override void OnShutdown(ShutdownEventArgs args)
        {
            eventAggregator.GetEvent<ShutdownEvent>().Publish(args);

            base.OnShutdown(args);
        }

        /// <summary>
        /// A null commandSettings counts as MupBehavior false, so the code passes through
        /// unchanged; when it is true, Mup.TranslateError supplies the exit code.
        /// </summary>
        private int FilterExitCode(int exitCode) => commandSettings?.MupBehavior ?? false ? Mup.TranslateError(exitCode) : exitCode;
    }
}
