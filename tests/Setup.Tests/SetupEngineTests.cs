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
using Xunit;

namespace Setup.Tests
{
    public class SetupEngineTests
    {
        // The VROC settings as Burn's command would fill them, without Burn: the switches go through the parser.
        private static VROCCommandSettings Parse(params string[] args)
        {
            var settings = (VROCCommandSettings)FormatterServices.GetUninitializedObject(typeof(VROCCommandSettings));
            settings.InstallDrivers = true;
            var parserInfo = ParserInfo.Default;
            parserInfo.AllowSwitchCharsInArguments = true;
            parserInfo.UnconsumedArgumentMode = UnconsumedArgumentMode.Ignore;
            CommandLineParser.GetSettings(settings, parserInfo, args);
            return settings;
        }

        [Fact]
        public void EachSwitchSetsItsSetting()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var settings = Parse("-nodrv", "/nogui", "-b", "-downgrade", "-lang", "1031", "/extractinf", folder, "-unknown");

            Assert.False(settings.InstallDrivers);
            Assert.True(settings.SuppressGUIInstallation);
            Assert.True(settings.AutomaticRestart);
            Assert.True(settings.ForceDowngrade);
            Assert.Equal("1031", settings.LCID);
            Assert.Equal(folder, settings.ExtractPath);
            Assert.Equal(BundleAction.ExtractInf, settings.BundleAction);
            Assert.Equal(BundleAction.Version, Parse("-about").BundleAction);
            Assert.Throws<ArgumentException>(() => Parse("-lang"));
        }

        [Fact]
        public void AnUnsupportedDisplayIsAnInvalidCommandLine()
        {
            var error = Assert.Throws<Win32Exception>(() => new VROCCommandSettings(default(Command)));
            Assert.Equal(1639, error.NativeErrorCode);
        }

        [Fact]
        public void MupExitCodesPassOrBecomeInstallFailure()
        {
            Assert.Equal(3010, Mup.TranslateError(3010));
            Assert.Equal(20005, Mup.TranslateError(20005));
            Assert.Equal(1603, Mup.TranslateError(1618));
        }

        [Fact]
        public void MupMappingsParseTheirSixParts()
        {
            var mapping = MupMapping.FromMupMappingVariable("NT; amd64; 10.0.17763; 3; Windows2019; x64");
            Assert.True(mapping.OSNT);
            Assert.Equal("amd64", mapping.OSArchitecture);
            Assert.Equal(new Version(10, 0, 17763), mapping.OSVersion);
            Assert.Equal(OSProductType.Server, mapping.OSProductType);
            Assert.Equal("Windows2019-x64", mapping.Destination);
            Assert.Equal(OSProductType.Workstation, MupMapping.FromMupMappingVariable("NT;x86;10.0;Workstation;Win10;x86").OSProductType);
            Assert.Throws<Exception>(() => MupMapping.FromMupMappingVariable("NT;amd64;10.0"));
        }

        [Fact]
        public void AMutexHeldElsewhereIsRefused()
        {
            var name = "Setup.Tests." + Guid.NewGuid();
            using var held = new ManualResetEventSlim();
            using var release = new ManualResetEventSlim();
            var holder = new Thread(() =>
            {
                using var mutex = new Mutex(true, name);
                held.Set();
                release.Wait();
                mutex.ReleaseMutex();
            });
            holder.Start();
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
                release.Set();
                holder.Join();
            }
        }

        [Fact]
        public void BundleActionsCarryTheirBehaviours()
        {
            Assert.Equal(BundleAction.Install, LaunchAction.Install.ToBundleAction());
            Assert.True(BundleAction.Default.HasBehavior(BundleActionBehavior.ApplyPhaseRequired));
            Assert.True(BundleAction.Extraction.HasBehavior(BundleActionBehavior.ExtractPhaseRequired));
            Assert.False(BundleAction.Extraction.HasBehavior(BundleActionBehavior.DetectPhaseRequired));
            Assert.True(BundleAction.Version.HasBehavior(BundleActionBehavior.UIOnly));
            Assert.Equal(LaunchAction.Uninstall, BundleAction.Uninstall.ToLaunchAction());
        }
    }
}
