namespace Bootstrapper.Core
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Intel.Deployment.Framework;
    using Intel.Deployment.Package;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using Prism.Events;

    using Unity;

    /// <summary>
    /// Defines the CoreEngine object.
    /// </summary>
    public class CoreEngine : IEngine, IUnityImplementation
    {
        #region Fields

        /// <summary>
        /// The Burn Engine object. Do not expose externally due to thread-safety issue.
        /// </summary>
        private readonly Engine burnEngine;

        /// <summary>
        /// The Unity container.
        /// </summary>
        private IUnityContainer unityContainer;

        /// <summary>
        /// Stays null until Initialize runs.
        /// </summary>
        private IMutexManager mutexManager;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreEngine"/> class.
        /// </summary>
        /// <param name="burnEngine">
        /// The Burn engine object.
        /// </param>
        public CoreEngine(Engine burnEngine)
        {
            this.burnEngine = burnEngine;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Registers Unity dependencies.
        /// </summary>
        /// <param name="unityContainer">
        /// The dependency injection container.
        /// </param>
        public void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            if (unityContainer == null)
            {
                throw new ArgumentNullException(nameof(unityContainer));
            }

            // This must run before Initialize, which resolves the mutex manager from this
            // container.
            this.unityContainer = unityContainer;
        }

        /// <summary>
        /// Registers Unity events to subscribe to.
        /// </summary>
        /// <param name="eventAggregator">
        /// The event aggregator for publishing/subscribing to events.
        /// </param>
        public void RegisterUnityEvents(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException(nameof(eventAggregator));
            }

            // Lets any publisher of ExitEvent end the run with its exit code, through the same
            // path as a direct Exit call.
            eventAggregator.GetEvent<ExitEvent>().Subscribe(this.Exit);
        }

        /// <summary>
        /// Initializes the engine.
        /// </summary>
        public virtual void Initialize()
        {
            // Throws a NullReferenceException if RegisterUnityTypes has not supplied the container
            // yet.
            mutexManager = unityContainer.Resolve<IMutexManager>();
        }

        /// <summary>
        /// Provides the engine with the window handle used for modal popup windows.
        /// </summary>
        /// <param name="hwnd">
        /// The window handle.
        /// </param>
        public void Apply(IntPtr hwnd)
        {
            this.burnEngine.Apply(hwnd);
        }

        /// <summary>
        /// Evaluates the RegistrationInfo and populates registration metadata.
        /// </summary>
        public void Detect()
        {
            this.burnEngine.Detect();
        }

        /// <summary>
        /// Evaluates the condition; returning the boolean representation.
        /// </summary>
        /// <param name="condition">
        /// The condition as an expression.
        /// </param>
        /// <param name="defaultValue">
        /// The value to return if <paramref name="condition"/> is empty or white space.
        /// </param>
        /// <returns>
        /// The value of the evaluated condition.
        /// </returns>
        public bool Evaluate(string condition, bool defaultValue = false)
        {
            // Some bool values are inconsistent, so let's fallback to the defaultvalue.
            if (string.IsNullOrWhiteSpace(condition))
            {
                // Empty or whitespace conditions never reach Burn; for example, Evaluate("", true)
                // returns true.
                return defaultValue;
            }

            return this.burnEngine.EvaluateCondition(condition);
        }

        /// <summary>
        /// Stops the execution of the engine.
        /// </summary>
        /// <param name="exitCode">
        /// A numeric value indicating the success or failure of the method.
        /// </param>
        public void Exit(int exitCode)
        {
            // The null check covers an Exit that comes before Initialize. The mutex is released
            // before Burn is told to quit.
            this.mutexManager?.Dispose();
            // Quit receives the exit code unchanged.
            this.burnEngine.Quit(exitCode);
        }

        /// <summary>
        /// Determines what changes to the machine are required to achieve the requested state of Action.
        /// </summary>
        /// <param name="action">
        /// The requested state that the RegistrationInfo is to achieve.
        /// </param>
        public void Plan(LaunchAction action)
        {
            this.burnEngine.Plan(action);
        }

        /// <summary>
        /// Formats the specified format to calculate the string that it represents.
        /// </summary>
        /// <param name="format">
        /// The format string to calculate.
        /// </param>
        /// <returns>
        /// The calculated string.
        /// </returns>
        public string FormatString(string format)
        {
            return this.burnEngine.FormatString(format);
        }

        /// <summary>
        /// Determines whether the specified numeric variable exists.
        /// </summary>
        /// <param name="name">
        /// The name of the numeric variable.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the numeric variable exists; Otherwise, <see langword="false"/>.
        /// </returns>
        public bool HasNumericVariable(string name)
        {
            // Null or whitespace names are rejected before Burn's variable lookup is reached.
            return string.IsNullOrWhiteSpace(name) == false && this.burnEngine.NumericVariables.Contains(name);
        }

        /// <summary>
        /// Determines whether the specified string variable exists.
        /// </summary>
        /// <param name="name">
        /// The name of the string variable.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the string variable exists; Otherwise, <see langword="false"/>.
        /// </returns>
        public bool HasStringVariable(string name)
        {
            return string.IsNullOrWhiteSpace(name) == false && this.burnEngine.StringVariables.Contains(name);
        }

        /// <summary>
        /// Gets value of the specified Boolean variable.
        /// </summary>
        /// <param name="name">
        /// The name of the Boolean (numeric) variable.
        /// </param>
        /// <returns>
        /// The value, if the Boolean variable exists; Otherwise, <see langword="null"/>.
        /// </returns>
        public bool? GetBooleanVariable(string name)
        {
            // Numeric values take precedence, and any nonzero value counts as true: 2 and -1 both
            // give true, and 0 gives false.
            if (this.GetNumericVariable(name) is long value)
            {
                return value != 0;
            }

            var stringValue = this.GetStringVariable(name);
            if (stringValue != null)
            {
                // A string value is evaluated as a Burn condition, not parsed as "true" or
                // "false". An empty or whitespace string gives false, not null.
                return Evaluate(stringValue);
            }

            // Null only when neither a numeric nor a string variable of this name exists.
            return null;
        }

        /// <summary>
        /// Gets value of the specified numeric variable.
        /// </summary>
        /// <param name="name">
        /// The name of the variable.
        /// </param>
        /// <returns>
        /// The value, if the variable exists; Otherwise, <see langword="null"/>.
        /// </returns>
        public long? GetNumericVariable(string name)
        {
            // The cast gives both branches of the conditional the type long?.
            return this.HasNumericVariable(name) ? this.burnEngine.NumericVariables[name] : (long?)null;
        }

        /// <summary>
        /// Gets value of the specified string variable.
        /// </summary>
        /// <param name="name">
        /// The name of the variable.
        /// </param>
        /// <returns>
        /// The value, if the variable exists; Otherwise, <see langword="null"/>.
        /// </returns>
        public string GetStringVariable(string name)
        {
            return this.HasStringVariable(name) ? this.burnEngine.StringVariables[name] : null;
        }

        /// <summary>
        /// Gets the string indexed list for variables that use _# notation. E.g. Variable>Variable_0, Variable_1, etc.
        /// </summary>
        /// <param name="name">
        /// The variable name.
        /// </param>
        /// <returns>
        /// A list of variable values.
        /// </returns>
        public List<string> GetStringIndexedList(string name)
        {
            List<string> results = new List<string>();
            if (HasStringVariable(name))
            {
                // The unsuffixed variable, if present, comes first; the list can still hold
                // indexed values when it is absent.
                results.Add(GetStringVariable(name));
            }

            int index = 0;
            string indexName;
            // The post-increment tries name_0, name_1, and so on, and stops at the first missing
            // index. With Foo, Foo_0, Foo_1 and Foo_3 defined, the result is [Foo, Foo_0, Foo_1],
            // because the gap at Foo_2 hides Foo_3. When nothing matches, the result is an empty
            // list.
            while (HasStringVariable(indexName = $"{name}_{index++}"))
            {
                results.Add(GetStringVariable(indexName));
            }

            // Never null.
            return results;
        }
        
        /// <summary>
        /// Gets value of the specified version variable.
        /// </summary>
        /// <param name="name">
        /// The name of the variable.
        /// </param>
        /// <returns>
        /// The value, if the variable exists; Otherwise, <see langword="null"/>.
        /// </returns>
        public Version GetVersionVariable(string name)
        {
            try
            {
                // A string that System.Version cannot parse throws, for example "1" with only one
                // component. The exception is logged, and the numeric lookup below is tried next.
                if (this.HasStringVariable(name))
                {
                    // Prefer string parsing first since we have explicit control there.
                    return new Version(this.burnEngine.StringVariables[name]);
                }
            }
            catch (Exception exception)
            {
                System.Log.WriteException(exception);
            }

            try
            {
                // The fallback is taken only when a numeric variable of this name exists. The
                // value is then read through Burn's version variables.
                if (this.HasNumericVariable(name))
                {
                    return this.burnEngine.VersionVariables[name];
                }
            }
            catch (Exception exception)
            {
                // Read failures are logged, not thrown, so the caller gets null.
                System.Log.WriteException(exception);
            }

            // Null when neither lookup produced a version.
            return null;
        }

        /// <summary>
        /// Sets value to the specified Boolean variable.
        /// </summary>
        /// <param name="name">
        /// The name of the Boolean (numeric) variable.
        /// </param>
        /// <param name="value">
        /// The new value.
        /// </param>
        public void SetBooleanVariable(string name, bool value)
        {
            // Booleans are stored as numeric 1 or 0, which GetBooleanVariable reads back through
            // its nonzero test.
            this.SetNumericVariable(name, value ? 1 : 0);
        }

        /// <summary>
        /// Overrides the path to a payload or container at runtime.
        /// </summary>
        /// <param name="packageOrContainerId">
        /// The identifier of the package with the payload to set or the container with payloads to set from an
        /// attached container; or <see langword="null"/> to indicate the Bundle itself.
        /// </param>
        /// <param name="payloadId">
        /// The identifier of the payload to set; or <see langword="null"/> to set all payloads in a container
        /// or all payloads from all containers.
        /// </param>
        /// <param name="path">
        /// The fully qualified path to the payload or container.
        /// </param>
        public void SetLocalSource(string packageOrContainerId, string payloadId, string path)
        {
            this.burnEngine.SetLocalSource(packageOrContainerId, payloadId, path);
        }

        /// <summary>
        /// Sets the value of the specified numeric variable.
        /// </summary>
        /// <param name="name">
        /// The name of the variable.
        /// </param>
        /// <param name="value">
        /// The new value.
        /// </param>
        public void SetNumericVariable(string name, long value)
        {
            // Unlike the getters, the name is not checked here and is passed to Burn as given.
            this.burnEngine.NumericVariables[name] = value;
        }

        /// <summary>
        /// Sets the value to the specified string variable.
        /// </summary>
        /// <param name="name">
        /// The name of the variable.
        /// </param>
        /// <param name="value">
        /// The new value.
        /// </param>
        public void SetStringVariable(string name, string value)
        {
            this.burnEngine.StringVariables[name] = value;
        }

        /// <summary>
        /// Sets the value to the specified version variable.
        /// </summary>
        /// <param name="name">
        /// The name of the variable.
        /// </param>
        /// <param name="value">
        /// The new value.
        /// </param>
        public void SetVersionVariable(string name, Version value)
        {
            this.burnEngine.VersionVariables[name] = value;
        }

        /// <summary>
        /// Logs an application message.
        /// </summary>
        /// <param name="message">
        /// The message to log.
        /// </param>
        public void Log(string message)
        {
            System.Log.WriteLine(message);
        }

        /// <summary>
        /// Logs an application message.
        /// </summary>
        /// <param name="format">
        /// A <see cref="string"/> containing zero or more format specifications.
        /// </param>
        /// <param name="args">
        /// An <see cref="object"/> array containing zero or more objects to format.
        /// </param>
        public void Log(string format, params object[] args)
        {
            System.Log.WriteLine(format, args);
        }

        /// <summary>
        /// Logs an application message with the specified log level.
        /// </summary>
        /// <param name="logLevel">
        /// The importance of <paramref name="message"/>.
        /// </param>
        /// <param name="message">
        /// The message to log.
        /// </param>
        public void Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel logLevel, string message)
        {
            System.Log.WriteLine(logLevel, message);
        }

        /// <summary>
        /// Logs an application message with the specified log level.
        /// </summary>
        /// <param name="logLevel">
        /// The importance of <paramref name="format"/>.
        /// </param>
        /// <param name="format">
        /// A <see cref="string"/> containing zero or more format specifications.
        /// </param>
        /// <param name="args">
        /// An <see cref="object"/> array containing zero or more objects to format.
        /// </param>
        public void Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel logLevel, string format, params object[] args)
        {
            System.Log.WriteLine(logLevel, format, args);
        }

        #endregion
    }
}
