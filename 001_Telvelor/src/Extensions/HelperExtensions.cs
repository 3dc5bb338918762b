using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Popups;

namespace Telvelor.Extensions
{
 
    /// <summary>
    /// Class containing a bunch of extensions that didn't fit elsewhere.
    /// </summary>
    public static class HelperExtensions
    {
        /// <summary>
        /// Gets a collection of base <see cref="Type"/>s from any <see cref="object"/>.
        /// </summary>
        public static ICollection<Type> GetBaseTypes(this object obj)
        {
            var baseTypes = new List<Type>();
            // Starts at the immediate base, so the object's own type is excluded; a plain object
            // yields an empty list.
            var baseType = (obj.GetType()).GetTypeInfo().BaseType;
            // Ends after System.Object, whose BaseType is null; order runs nearest base first.
            while (baseType != null)
            {
                baseTypes.Add(baseType);
                baseType = baseType.GetTypeInfo().BaseType;
            }
            return baseTypes;
        }

        /// <summary>
        /// Invokes a type-specific handler if present in the supplied dictionary. The handler must match the signature <see cref="Action{object}"/>.
        /// </summary>
        public static void InvokeTypeHandler(this object obj, Dictionary<Type, Action<object>> typeHandlers)
        {
            Action<object> specializedHandler;
            // Lookup uses the exact runtime type, so a handler registered for a base type or
            // interface is never chosen; no match does nothing.
            if (typeHandlers.TryGetValue(obj.GetType(), out specializedHandler))
            {
                specializedHandler(obj);
            }
        }

        /// <summary>
        /// Invokes a type-specific handler if present in the supplied dictionary. The handler must match the signature <see cref="Func{object, Task}"/>.
        /// </summary>
        public static async Task InvokeTypeHandlerAsync(this object obj, Dictionary<Type, Func<object, Task>> typeHandlers)
        {
            Func<object, Task> specializedHandler;
            if (typeHandlers.TryGetValue(obj.GetType(), out specializedHandler))
            {
                await specializedHandler(obj);
            }
        }

        /// <summary>
        /// Allows attempting to show a <see cref="MessageDialog"/> without worry of computer bleeping at you.
        /// </summary>
        public static async Task<bool> TryShowAsync(this MessageDialog messageDialog)
        {
            // Any exception from showing is swallowed and reported only as false.
            try
            {
                await messageDialog.ShowAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the passed in <paramref name="p"/> is the origin.
        /// </summary>
        public static bool IsOrigin(this Point p)
        {
            // Exact comparison: -0 counts as origin, 1e-9 does not.
            return p.X == 0 && p.Y == 0;
        }
    }

}
