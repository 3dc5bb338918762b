/*
 * Supplies a display name for a member, read back through reflection.
 */
namespace PyTutor.Simulator.Attributes
{
    using System;
    using System.Reflection;
    using System.Linq;

    [AttributeUsage(
        AttributeTargets.All,
        AllowMultiple = false,
        Inherited = false)]
    public class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public static string GetName(MemberInfo typeInfo)
        {
            var nameAttribute = typeInfo.GetCustomAttribute<NameAttribute>(false);
            // Without the attribute the member's own reflected name is used, e.g. an untagged
            // class Foo is shown as "Foo".
            return nameAttribute == null ? typeInfo.Name : nameAttribute.Name;
        }
    }
}
