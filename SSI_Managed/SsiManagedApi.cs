/*
 * Declares named codes with fixed underlying types for drive encryption state, firmware update
 * actions, PCIe link rate, physical location, port type and sanitize actions; no behaviour is
 * attached, only the numeric values.
 */
namespace SSI_Managed {
  public enum ssi_encryption_ability : byte {
    SSI_ENCRYPTION_ABILITY_NONE = 0,
    SSI_ENCRYPTION_ABILITY_OTHER = 1,
    SSI_ENCRYPTION_ABILITY_SED = 2,
  }
  public enum ssi_encryption_status : byte {
    SSI_ENCRYPTION_STATUS_UNENCRYPTED = 0,
    SSI_ENCRYPTION_STATUS_LOCKED = 1,
    SSI_ENCRYPTION_STATUS_UNLOCKED = 2,
  }
  public enum ssi_firmware_update_action : byte {
    SSI_FIRMWARE_UPDATE_REPLACE_NOT_ACTIVATE = 0,
    SSI_FIRMWARE_UPDATE_REPLACE_ACTIVATE_AT_NEXT_RESET = 1,
    SSI_FIRMWARE_UPDATE_EXISTING_AT_NEXT_RESET = 2,
    SSI_FIRMWARE_UPDATE_REPLACE_IMMIDIATELY = 3,
  }
  /// <summary>
  /// Each value is the generation number minus one, so GEN1 is 0 and GEN3 is 2.
  /// </summary>
  public enum ssi_pci_link_rate : byte {
    SSI_PCI_LINK_RATE_GEN1 = 0,
    SSI_PCI_LINK_RATE_GEN2 = 1,
    SSI_PCI_LINK_RATE_GEN3 = 2,
    SSI_PCI_LINK_RATE_GEN4 = 3,
    SSI_PCI_LINK_RATE_GEN5 = 4,
    SSI_PCI_LINK_RATE_GEN6 = 5,
  }
  public enum ssi_physical_location_type : byte {
    SSI_LOCATION_TYPE_SLOT = 0,
    SSI_LOCATION_TYPE_BAY = 1,
    SSI_LOCATION_TYPE_CONNECTOR = 2,
    SSI_LOCATION_TYPE_SOCKET = 3,
    SSI_LOCATION_TYPE_BACKPLANE = 4,
    SSI_LOCATION_TYPE_EMBEDDED = 5,
  }
  public enum ssi_port_type : byte {
    SSI_PORT_TYPE_NONE = 0,
    SSI_PORT_TYPE_NVME = 1,
    SSI_PORT_TYPE_SATA = 2,
  }
  /// <summary>
  /// Zero here means any sanitize action.
  /// </summary>
  public enum ssi_sanitize_action_2_0 : byte {
    SSI_SANITIZE_ACTION_ANY = 0,
    SSI_SANITIZE_ACTION_BLOCK = 1,
    SSI_SANITIZE_ACTION_CRYPTO = 2,
    SSI_SANITIZE_ACTION_OVERWRITE = 3,
  }
  /// <summary>
  /// The values differ from the byte enum above: CRYPTO is 4 here but 2 there, so casting one enum
  /// directly to the other changes the action.
  /// </summary>
  public enum ssi_sanitize_action_4_0 : uint {
    SSI_SANITIZE_ACTION_EXIT_FAILURE_MODE = 1,
    SSI_SANITIZE_ACTION_BLOCK = 2,
    SSI_SANITIZE_ACTION_OVERWRITE = 3,
    SSI_SANITIZE_ACTION_CRYPTO = 4,
  }
}
