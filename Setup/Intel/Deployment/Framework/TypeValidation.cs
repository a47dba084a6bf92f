/*
 * Checks by reflection whether a type can serve as the setup application or as the wizard user
 * interface. The type must implement the requested interface, be concrete and expose a public
 * constructor. For the user interface, it must also derive from WPF Window without being Window
 * itself. Any other validation type, or a null on either side, yields false.
 */
using Intel.Deployment.Package;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Intel.Deployment.Framework
{
    public static class TypeValidation
    {
        public static bool IsValid<TType>(Type type)
        {
            return IsValid(type, typeof(TType));
        }

        public static bool IsValid(Type type, Type validationType)
        {
            if (type == null || validationType == null)
                return false;

            if (validationType == typeof(ISetupApplication))
                return IsValidSetupApplication(type);

            if (validationType == typeof(IWizardUserInterface))
                return IsValidUserInterfaceType(type);

            return false;
        }

        private static bool IsValidSetupApplication(Type type)
        {
            if (!typeof(ISetupApplication).IsAssignableFrom(type))
                return false;

            if (type.IsAbstract)
                return false;

            if (!type.HasPublicConstructor())
                return false;

            return true;
        }

        private static bool IsValidUserInterfaceType(Type type)
        {
            if (!typeof(IWizardUserInterface).IsAssignableFrom(type))
                return false;

            // The base Window class is rejected outright, so only a subclass qualifies.
            if (type == typeof(Window))
                return false;

            if (!typeof(Window).IsAssignableFrom(type))
                return false;

            if (type.IsAbstract)
                return false;

            if (!type.HasPublicConstructor())
                return false;

            return true;
        }

        private static bool HasPublicConstructor(this Type type)
        {
            if (type.GetConstructors(BindingFlags.Public).Any())
                return true;

            // GetConstructors() lists public instance constructors, so this passes when at least
            // one exists. A type with only non-public constructors yields false.
            if (type.GetConstructors().Any(ctor => ctor.Attributes.HasFlag(MethodAttributes.Public)))
                return true;

            return false;
        }
    }
}
