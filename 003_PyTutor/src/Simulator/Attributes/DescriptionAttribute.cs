/*
 * Marks a member with a description text and reads it back through reflection, giving an empty
 * string when the member carries no such attribute.
 */
namespace PyTutor.Simulator.Attributes
{
    using System;
    using System.Reflection;
    using System.Linq;

    /// <summary>
    /// One description per target, not passed on to derived types.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.All,
        AllowMultiple = false,
        Inherited = false)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description)
        {
            this.Description = description;
        }

        public string Description { get; set; }

        public static string GetDescription(MemberInfo info)
        {
            var description = info.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? description.Description : string.Empty;
        }
    }
}
