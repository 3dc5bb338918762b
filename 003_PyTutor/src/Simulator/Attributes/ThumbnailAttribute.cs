/*
 * Attaches a thumbnail image path to a member and reads it back through reflection.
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
    public class ThumbnailAttribute : Attribute
    {
        public ThumbnailAttribute(string path)
        {
            this.Path = path;
        }

        public string Path { get; set; }

        public static string GetPath(MemberInfo info)
        {
            var imageAttribute = info.GetCustomAttribute<ThumbnailAttribute>();
            // Untagged members yield an empty string rather than null.
            return imageAttribute != null ? imageAttribute.Path : string.Empty;
        }
    }
}
