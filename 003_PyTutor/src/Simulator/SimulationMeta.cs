/*
 * Captures, from a simulation type's attributes, its kind, class, display name, thumbnail path and
 * description for listing and later instantiation.
 */
namespace PyTutor.Simulator
{
    using Attributes;
    using System;
    using System.Reflection;

    public class SimulationMeta
    {
        public SimulationMeta(SimulationType type, TypeInfo typeInfo)
        {
            this.Type = type;
            this.ClassType = typeInfo.AsType();
            this.Name = NameAttribute.GetName(typeInfo);
            this.Thumbnail = ThumbnailAttribute.GetPath(typeInfo);
            this.Description = DescriptionAttribute.GetDescription(typeInfo);
        }

        public string Name { get; set; }

        public string Thumbnail { get; set; }

        public string Description { get; set; }

        public SimulationType Type { get; set; }

        /// <summary>
        /// Internal, so only this assembly, such as Simulation.Load, uses the class to create
        /// instances.
        /// </summary>
        internal Type ClassType { get; set; }
    }
}
