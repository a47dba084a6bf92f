// Stand-in for Intel's CommandLineUtility: settings classes whose properties name their switches. A switch is "-name"
// or "/name"; it takes the value its attribute gives, else true for a bool, else the next argument. A method marked
// [ValidateArgument("name")] checks that switch's value. Unknown arguments are ignored or refused, as the ParserInfo says.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace CommandLineUtility
{
    public enum UnconsumedArgumentMode
    {
        Error,
        Ignore,
    }

    public class SettingsBase<T>
        where T : SettingsBase<T>
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SwitchAttribute : Attribute
    {
        public SwitchAttribute(string name)
        {
            Name = name;
        }

        public SwitchAttribute(string name, object value)
            : this(name)
        {
            Value = value;
            HasValue = true;
        }

        internal string Name { get; }

        internal object Value { get; }

        internal bool HasValue { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ValidateArgumentAttribute : Attribute
    {
        public ValidateArgumentAttribute(string switchName)
        {
            SwitchName = switchName;
        }

        internal string SwitchName { get; }
    }

    public class ParserInfo
    {
        public static ParserInfo Default => new ParserInfo();

        public bool AllowSwitchCharsInArguments { get; set; }

        public UnconsumedArgumentMode UnconsumedArgumentMode { get; set; } = UnconsumedArgumentMode.Error;
    }

    public static class CommandLineParser
    {
        public static void GetSettings(object settings, ParserInfo parserInfo, string[] args)
        {
            var type = settings.GetType();
            var switches = type.GetProperties()
                .SelectMany(property => property.GetCustomAttributes<SwitchAttribute>().Select(attribute => (property, attribute)))
                .ToList();
            var validators = type.GetMethods()
                .SelectMany(method => method.GetCustomAttributes<ValidateArgumentAttribute>().Select(attribute => (method, attribute)))
                .ToList();

            for (var index = 0; index < args.Length; index++)
            {
                var arg = args[index];
                var name = arg.Length > 1 && (arg[0] == '-' || arg[0] == '/') ? arg.Substring(1) : null;
                var match = switches.FirstOrDefault(entry => string.Equals(entry.attribute.Name, name, StringComparison.OrdinalIgnoreCase));
                if (match.property == null)
                {
                    if (parserInfo.UnconsumedArgumentMode == UnconsumedArgumentMode.Error)
                    {
                        throw new ArgumentException($"Unknown argument '{arg}'.");
                    }

                    continue;
                }

                object value;
                string text = null;
                if (match.attribute.HasValue)
                {
                    value = match.attribute.Value;
                }
                else if (match.property.PropertyType == typeof(bool))
                {
                    value = true;
                }
                else
                {
                    if (index + 1 >= args.Length || (!parserInfo.AllowSwitchCharsInArguments && args[index + 1].Length > 0 && (args[index + 1][0] == '-' || args[index + 1][0] == '/')))
                    {
                        throw new ArgumentException($"The switch '{arg}' needs a value.");
                    }

                    text = args[++index];
                    value = TypeDescriptor.GetConverter(match.property.PropertyType).ConvertFromString(null, CultureInfo.InvariantCulture, text);
                }

                match.property.SetValue(settings, value);
                foreach (var (method, _) in validators.Where(entry => string.Equals(entry.attribute.SwitchName, match.attribute.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    if (!(bool)method.Invoke(settings, new object[] { text ?? Convert.ToString(value, CultureInfo.InvariantCulture) }))
                    {
                        throw new ArgumentException($"The value of '{arg}' is not valid.");
                    }
                }
            }
        }
    }
}
