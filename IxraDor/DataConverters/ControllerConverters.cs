using System.Globalization;
using Components;
using SSI_Managed;
using static L10N.CultureSupport;

namespace IxraDor.DataConverters
{
    /// <summary>
    /// Extension and static helpers that turn controller data into display strings. UT_1_0_58 is
    /// the shared fallback whenever a value has no specific text.
    /// </summary>
    public static class ControllerConverters
    {
        /// <summary>
        /// Provides the friendly name for the device id of the given <see cref="Controller"/>.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to translate.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The friendly name of the device id for the given <see cref="Controller"/>.</returns>
        public static string ControllerDeviceIdToFriendlyName(
            this Controller controller,
            CultureInfo culture = null)
        {
            return ControllerDeviceIdToFriendlyName(controller.DeviceId, culture);
        }

        /// <summary>
        /// Provides the friendly name for the device id that the management instance has for the given <see cref="Drive"/>.
        /// </summary>
        /// <param name="management">The management instance that has the instance of the given <see cref="Drive"/>.</param>
        /// <param name="drive">The <see cref="Drive"/> to get the friendly name of the device id for.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The friendly name of the device id of the <see cref="Controller"/> that contains the given <see cref="Drive"/>.</returns>
        public static string ControllerDeviceIdToFriendlyName(
            this StorageManagementBase management,
            Drive drive,
            CultureInfo culture = null)
        {
            // The drive's ControllerId must be a key of ControllerGuidToDeviceId. This lookup has
            // no guard before indexing.
            return ControllerDeviceIdToFriendlyName(management.ControllerGuidToDeviceId[drive.ControllerId], culture);
        }

        /// <summary>
        /// Provides the friendly name for the given device id.
        /// </summary>
        /// <param name="deviceId">The id of the controller.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The friendly name of the device id.</returns>
        public static string ControllerDeviceIdToFriendlyName(ushort deviceId, CultureInfo culture = null)
        {
            // Device ids missing from SupportedControllers get the UT_1_0_58 fallback instead of a
            // name. The culture is passed through as given, even when null.
            return SupportedHardware.SupportedControllers.ContainsKey(deviceId)
                ? SupportedHardware.SupportedControllers[deviceId]
                : ResourceManagerUI.GetString("UT_1_0_58", culture);
        }

        /// <summary>
        /// Gets the Hardware ID display string.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The Hardware ID display string.</returns>
        public static string GetControllerDeviceIdDisplay(this Controller controller, CultureInfo culture = null)
        {
            // Formats as uppercase hex with no prefix or padding. For example, a device id of 10
            // shows as "A".
            return string.Format(culture ?? CultureInfo.CurrentCulture, "{0:X}", controller.DeviceId);
        }

        /// <summary>
        /// Gets the Hardware Revision display string.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The Hardware Revision display string.</returns>
        public static string GetControllerHardwareRevisionDisplay(this Controller controller, CultureInfo culture = null)
        {
            return controller.HardwareRevision.ToString(culture ?? CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the Hardware SKU mode display string.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The Hardware SKU mode display string.</returns>
        public static string GetControllerHardwareSkuModeDisplay(this Controller controller, CultureInfo culture = null)
        {
            culture ??= CultureInfo.CurrentCulture;
            // Only VMD controllers carry a SKU mode. This type check guards the cast to
            // VmdController below.
            if (controller.Type != ssi_controller_type.SSI_CONTROLLER_TYPE_VMD)
            {
                return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }

            switch (((VmdController)controller).SkuMode)
            {
                case ssi_sku_mode.SSI_SKU_MODE_CPP:
                    return ResourceManagerUI.GetString("UT_5_0_4", culture);
                case ssi_sku_mode.SSI_SKU_MODE_HVMD:
                    return ResourceManagerUI.GetString("UT_5_0_5", culture);
                case ssi_sku_mode.SSI_SKU_MODE_SVMD:
                    return ResourceManagerUI.GetString("UT_5_0_6", culture);
                case ssi_sku_mode.SSI_SKU_MODE_SVMD_HPT:
                    return ResourceManagerUI.GetString("UT_5_1_0", culture);
                case ssi_sku_mode.SSI_SKU_MODE_CPP_BYPASS:
                    return ResourceManagerUI.GetString("UT_8_2_0", culture);
                // Any SKU mode not listed above shows the fallback text.
                default:
                    return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }
        }

        /// <summary>
        /// Gets the Rapid Storage Technology Option ROM Installed display string.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The Rapid Storage Technology Option ROM Installed display string.</returns>
        public static string GetControllerRohiDisplay(this Controller controller, CultureInfo culture = null)
        {
            // The culture is passed as given with no current-culture fallback here. A disabled
            // option ROM maps to UT_3_0_38.
            return !controller.RohiEnabled
                       ? ResourceManagerUI.GetString("UT_3_0_38", culture)
                       : ResourceManagerUI.GetString("UT_1_0_99", culture);
        }

        /// <summary>
        /// Gets the controller type display string.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The controller type display string.</returns>
        public static string GetControllerTypeDisplay(this Controller controller, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // Only AHCI and VMD have their own text. Every other controller type shows the
            // fallback.
            switch (controller.Type)
            {
                case ssi_controller_type.SSI_CONTROLLER_TYPE_AHCI:
                    return ResourceManagerUI.GetString("UT_3_0_2", culture);
                case ssi_controller_type.SSI_CONTROLLER_TYPE_VMD:
                    return ResourceManagerUI.GetString("UT_5_0_0", culture);
                default:
                    return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }
        }

        /// <summary>
        /// Gets the Vendor ID display string.
        /// </summary>
        /// <param name="controller">The <see cref="Controller"/> to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The Vendor ID display string.</returns>
        public static string GetControllerVendorIdDisplay(this Controller controller, CultureInfo culture = null)
        {
            return string.Format(culture ?? CultureInfo.CurrentCulture, "{0:X}", controller.VendorId);
        }
    }
}
