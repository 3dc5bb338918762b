/*
 * Assigns a type to a named group, read back through reflection.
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
    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string groupName)
        {
            this.GroupName = groupName;
        }

        public string GroupName { get; private set; }

        public static string GetGroupName(TypeInfo typeInfo)
        {
            var type = typeInfo.GetCustomAttribute<GroupAttribute>(false);
            // Untagged types get "Ungroupped", so all of them share one group when groups are
            // matched by name.
            return type != null ? type.GroupName : "Ungroupped";
        }
    }
}
