/*
 * Checks the setup bootstrapper's rules, using BurnStandIn as its engine: which command lines are
 * refused, the exit code of a quiet setup, how errors are overridden, cancelled or retried, the
 * text of the warning page, how Mup exit codes are translated and mappings parsed, and refusing a
 * mutex that another thread holds. Each scenario builds its own BurnStandIn and bundle, so no
 * state is shared.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Bootstrapper.Core;
using Bootstrapper.Core.Extraction;
using Bootstrapper.UI.VROC;
using CommandLineUtility;
using Intel.Deployment.Package;
using Intel.Tools.DeviceManager;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;
using Xunit;

namespace Setup.Tests
{
    public class SetupEngineTests
    {
        [Fact]
        public void AnInvalidCommandLineEndsTheSetupWith1639()
        {
            // Each case ends with Win32Exception code 1639: an empty Command, Modify with full
            // display, passive display when already installed, and passive display with a restart
            // prompt.
            Assert.Equal(1639, Assert.Throws<Win32Exception>(() => new VROCCommandSettings(default(Command))).NativeErrorCode);
            Assert.Equal(1639, Assert.Throws<Win32Exception>(() => new BurnStandIn(Display.Full, action: LaunchAction.Modify).StartBundle()).NativeErrorCode);
            Assert.Equal(1639, Assert.Throws<Win32Exception>(() => new BurnStandIn(Display.Passive, installed: true).StartBundle()).NativeErrorCode);
            Assert.Equal(1639, Assert.Throws<Win32Exception>(() => new BurnStandIn(Display.Passive, Restart.Prompt).StartBundle()).NativeErrorCode);
        }

        [Fact]
        public void AQuietSetupEndsWithTheRestartCodeOfItsCommandLineOrTheError()
        {
            // Runs a quiet setup and publishes ApplyComplete with the given status and a required
            // restart. An error is stored negated to tell it apart from an exit code, and null
            // means neither event fired. For example, Restart.Never with status 0 exits with 3010,
            // and status 1603 raises error 1603, giving -1603.
            int? Exit(Restart restart, int status)
            {
                var burn = new BurnStandIn(Display.None, restart);
                burn.StartBundle();
                int? code = null;
                burn.Events.GetEvent<ExitEvent>().Subscribe(exitCode => code = exitCode);
                burn.Events.GetEvent<ErrorEvent>().Subscribe(error => code = -error);
                burn.Events.GetEvent<ApplyCompleteEvent>().Publish(new ApplyCompleteEventArgs(status, ApplyRestart.RestartRequired));
                return code;
            }

            Assert.Equal(3010, Exit(Restart.Never, 0));
            Assert.Equal(1641, Exit(Restart.Automatic, 0));
            Assert.Equal(1641, Exit(Restart.Always, 0));
            Assert.Equal(-1603, Exit(Restart.Never, 1603));
        }

        [Fact]
        public void ErrorsAreOverriddenCancelledOrRetried()
        {
            var burn = new BurnStandIn(Display.None);
            // One automatic retry is allowed within a time limit of 60000.
            burn.SetNumericVariable("AutoRetryCountLimit", 1);
            burn.SetNumericVariable("AutoRetryTimeLimit", 60000);
            var handler = new ErrorHandler(burn.StartBundle(), null);
            ErrorEventArgs Error(int code, string message, int uiHint) => new ErrorEventArgs(ErrorType.WindowsInstaller, "package", code, message, uiHint, new string[0], 0);

            // A message of the form ErrorOverride_ followed by a code makes HandleError return
            // that code, here 20002.
            Assert.Equal(20002, handler.HandleError(Error(1603, "ErrorOverride_20002", 0)));
            var cancelled = Error(1602, "cancelled", 5);
            // Error 1602 returns 0 and sets the Cancel result.
            Assert.Equal(0, handler.HandleError(cancelled));
            Assert.Equal(Result.Cancel, cancelled.Result);
            var busy = Error(32, "The file is in use.", 5);
            handler.HandleError(busy);
            Assert.Equal(Result.Retry, busy.Result);
            // The same busy error a second time is not retried, because the single allowed retry
            // was used just above.
            var again = Error(32, "The file is in use.", 5);
            handler.HandleError(again);
            Assert.NotEqual(Result.Retry, again.Result);
        }

        [Fact]
        public void TheWarningPageShowsTheDowngradeOrUpgradeOfAnInstallOnly()
        {
            string Warning(LaunchAction action, RelatedOperation operation)
            {
                var burn = new BurnStandIn(Display.Full, action: action, installed: action != LaunchAction.Install);
                var bundle = burn.StartBundle();
                // Publishing a related bundle after StartBundle lets the warning model read a
                // detection that has already happened.
                burn.Events.GetEvent<DetectRelatedBundleEvent>().Publish(new DetectRelatedBundleEventArgs("{0}", RelationType.Upgrade, "tag", true, 1L << 48, operation));
                return new WarningViewModel(bundle, burn.Events, new VROCResources(bundle), null).Warning;
            }

            Assert.Equal(Resource.Warning_Downgrade, Warning(LaunchAction.Install, RelatedOperation.Downgrade));
            Assert.Equal(Resource.Warning_Upgrade, Warning(LaunchAction.Install, RelatedOperation.MajorUpgrade));
            // For an uninstall, the uninstall warning is shown whatever the related operation is.
            Assert.Equal(Resource.Warning_Uninstall, Warning(LaunchAction.Uninstall, RelatedOperation.None));
        }

        [Fact]
        public void MupExitCodesPassOrBecomeInstallFailure()
        {
            Assert.Equal(3010, Mup.TranslateError(3010));
            // 3010 passes through unchanged, while 1618 is turned into 1603.
            Assert.Equal(1603, Mup.TranslateError(1618));
        }

        [Fact]
        public void MupMappingsParseTheirSixParts()
        {
            // The six parts are split on semicolons and their spaces trimmed. The fourth part, 3,
            // gives Server, and the destination joins the last two parts with a hyphen.
            var mapping = MupMapping.FromMupMappingVariable("NT; amd64; 10.0.17763; 3; Windows2019; x64");
            Assert.True(mapping.OSNT);
            Assert.Equal("amd64", mapping.OSArchitecture);
            Assert.Equal(new Version(10, 0, 17763), mapping.OSVersion);
            Assert.Equal(OSProductType.Server, mapping.OSProductType);
            Assert.Equal("Windows2019-x64", mapping.Destination);
            // The product type is also accepted by its name.
            Assert.Equal(OSProductType.Workstation, MupMapping.FromMupMappingVariable("NT;x86;10.0;Workstation;Win10;x86").OSProductType);
            // Three parts are too few. Assert.Throws needs the plain Exception type exactly, not a
            // subclass.
            Assert.Throws<Exception>(() => MupMapping.FromMupMappingVariable("NT;amd64;10.0"));
        }

        [Fact]
        public void AMutexHeldElsewhereIsRefused()
        {
            // A unique name per run keeps this mutex apart from any other.
            var name = "Setup.Tests." + Guid.NewGuid();
            using var held = new ManualResetEventSlim();
            using var release = new ManualResetEventSlim();
            // The mutex is held on another thread because a mutex lets its owning thread acquire
            // it again. A mutex held on the test thread itself would not be refused.
            var holder = new Thread(() =>
            {
                using var mutex = new Mutex(true, name);
                held.Set();
                release.Wait();
                mutex.ReleaseMutex();
            });
            holder.Start();
            // Waiting for held makes sure the mutex is owned before Lock is tried.
            held.Wait();
            try
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                using var manager = new MutexManager();
                Assert.False(manager.Lock(name));
                Assert.True(manager.Lock("Setup.Tests.free." + Guid.NewGuid()));
            }
            finally
            {
                // A mutex can be released only by the thread that owns it, so the holder thread is
                // signalled and joined even when an assert fails.
                release.Set();
                holder.Join();
            }
        }

    }
}
