/*
 * Screens exit codes against a fixed table of named MUP return codes. Each MupReturnCode pairs a
 * name with one or more integer codes, and Mup.ReturnCodes holds the table. TranslateError scans
 * every code of every entry. It returns a listed code unchanged and logs any other code before
 * replacing it with 1603. The list is static and readonly only as a reference, so entries added at
 * runtime are also accepted.
 */
namespace Bootstrapper.Core
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines a collection of MUP-specific error codes that serve as acceptable return values when bootstrappers
    /// install MUPs.
    /// </summary>
    public class MupReturnCode
    {
        /// <summary>
        /// Because codes is a params array, an entry built with a name alone gets an empty Codes
        /// list, which TranslateError can never match.
        /// </summary>
        public MupReturnCode(string name, params int[] codes)
        {
            this.Name = name;
            this.Codes.AddRange(codes);
        }

        /// <summary>
        /// Gets the name of the return code.
        /// </summary>
        public string Name { get; }


        /// <summary>
        /// The initializer runs before the constructor body, so the AddRange there appends to this
        /// list. The property has no setter, but the list contents can still be changed by callers.
        /// </summary>
        public List<int> Codes { get; } = new List<int>();
    }

    public static class Mup
    {
        /// <summary>
        /// Gets the list of MUP supported return codes.
        /// </summary>
        public static readonly List<MupReturnCode> ReturnCodes = new List<MupReturnCode>
                                                                     {
                                                                         new MupReturnCode(
                                                                             "SUCCESS",
                                                                             0),
                                                                         new MupReturnCode(
                                                                             "REBOOTING_SYSTEM",
                                                                             1641),
                                                                         new MupReturnCode(
                                                                             "REBOOT_REQUIRED",
                                                                             3010),
                                                                         new MupReturnCode(
                                                                             "ERROR",
                                                                             1223,
                                                                             1602,
                                                                             1603),
                                                                         new MupReturnCode(
                                                                             "UNKNOWN_OPTION",
                                                                             1639),
                                                                         new MupReturnCode(
                                                                             "NO_DOWNGRADE",
                                                                             20005),
                                                                         new MupReturnCode(
                                                                             "PASSWORD_REQUIRED",
                                                                             5),
                                                                         new MupReturnCode(
                                                                             "ERROR_INSTALL_PLATFORM_UNSUPPORTED",
                                                                             1633,
                                                                             20002,
                                                                             20004)
                                                                     };

        /// <summary>
        /// Only code values are compared; names play no part. For example, 3010 matches
        /// REBOOT_REQUIRED and 3010 is returned. 1234 matches no entry, so it is logged and becomes
        /// 1603.
        /// </summary>
        public static int TranslateError(int errorCode)
        {
            foreach (var returnCode in ReturnCodes)
            {
                foreach (var code in returnCode.Codes)
                {
                    if (code == errorCode)
                    {
                        // A match returns the input itself, not a different code, so listed values
                        // pass through unchanged.
                        return errorCode;
                    }
                }
            }

            Log.WriteLine($"Unsupported exit code for MUP behavior '{errorCode}'.");
            // With the table as built, 1603 is also in the ERROR entry, so every result is a
            // listed code.
            return 1603; // ERROR_INSTALL_FAILURE
        }
    }
}
