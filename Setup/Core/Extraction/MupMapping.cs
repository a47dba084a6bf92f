using Intel.Tools.DeviceManager;
using System;
using System.Linq;

namespace Bootstrapper.Core.Extraction
{
    /// <summary> Class to map a package Id and destination to extracted files. </summary>
    public class MupMapping
    {
        /// <summary> The OS isNT flag. </summary>
        public bool OSNT { get; set; }

        /// <summary> The OS architecture. </summary>
        public string OSArchitecture { get; set; }

        /// <summary> The OS version. </summary>
        public Version OSVersion { get; set; }

        /// <summary> The OS product type. </summary>
        public OSProductType OSProductType { get; set; }

        /// <summary> The name of the destination folder. </summary>
        public string OSFolder { get; set; }

        /// <summary> The destination path. </summary>
        public string Destination { get; set; }

        /// <summary> Parse the MUP value to a MupMapping. </summary>
        /// <param name="variableValue"> The value of the MUP mappings variable. </param>
        /// <returns> The mapping. </returns>
        public static MupMapping FromMupMappingVariable(string variableValue)
        {
            // Every failure, including a null value or bad Version text, is rethrown wrapped with
            // the raw variable value.
            try
            {
                MupMapping mupMapping = new MupMapping();

                // split the value to its parts (representing a set of arguments)
                string[] argumentString = variableValue
                    .Split(';')
                    .Select(str => str.Trim())
                    .ToArray();

                // Exactly six semicolon-separated fields are needed; more also fails. Example:
                // "NT;x64;6.1;1;Win7;x64".
                if (argumentString.Length != 6)
                {
                    throw new Exception("Too few arguments.");
                }

                // define argument variables
                string argumentOSType = argumentString[0];
                string argumentOSArchitecture = argumentString[1];
                string argumentOSVersion = argumentString[2];
                string argumentOSProductType = argumentString[3];

                // validate argument values
                if (string.IsNullOrEmpty(argumentOSArchitecture) || string.IsNullOrEmpty(argumentOSVersion))
                {
                    throw new Exception("The OS information is missing.");
                }

                // map OS properties
                mupMapping.OSNT = string.Equals(argumentOSType, "NT", StringComparison.InvariantCultureIgnoreCase);
                mupMapping.OSArchitecture = argumentOSArchitecture;
                // Version needs at least major.minor, so "6" throws here, while "6.1" is accepted.
                mupMapping.OSVersion = new Version(argumentOSVersion);
                mupMapping.OSProductType = GetProductType(argumentOSProductType);
                // Fields 4 and 5 are joined with a hyphen, so "Win7" and "x64" give "Win7-x64".
                mupMapping.OSFolder = string.Format("{0}-{1}", argumentString[4] ?? string.Empty, argumentString[5] ?? string.Empty);

                // map destination properties
                mupMapping.Destination = mupMapping.OSFolder;
                // The hyphen always adds one character, so a length under 3 means field 4 or 5 is
                // empty: "-" or "a-" fails, "a-b" passes.
                if (mupMapping.Destination.Length < 3)
                {
                    throw new Exception("The destination folder arguments are missing.");
                }

                return mupMapping;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Incorrectly formed MUP mapping: '{0}'", variableValue), e);
            }
        }

        /// <summary> Translates the value to a proper enumeration item. </summary>
        /// <returns> The product type value. </returns>
        private static OSProductType GetProductType(string value)
        {
            // This is the zero value of OSProductType, returned for blank or unparsable input.
            OSProductType toReturn = default(OSProductType);

            // if the value isn't specified just use the default value
            if (string.IsNullOrWhiteSpace(value))
            {
                return toReturn;
            }

            // first test if the value is an integer
            int valueInt;
            // Numeric text is cast directly, so a number with no matching member is kept rather
            // than rejected.
            if (Int32.TryParse(value, out valueInt))
            {
                toReturn = (OSProductType) valueInt;
            }
            else
            {
                // otherwise attempt to parse the value as a string 
                try
                {
                    // do a parse generally if it doesn't work just use the default value 
                    toReturn = (OSProductType) Enum.Parse(typeof (OSProductType), value, true);
                }
                catch (Exception e)
                {
                    Log.WriteException(e);
                }
            }

            return toReturn;
        }
    }
}
