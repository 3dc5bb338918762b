/*
 * Marks a class as a simulation of a given kind; its presence is what makes a type discoverable as
 * a simulation.
 */
namespace PyTutor.Simulator.Attributes
{
    using System.Reflection;

    public class SimulationAttribute : System.Attribute
    {
        public SimulationAttribute(SimulationType simulationType)
        {
            this.Type = simulationType;
        }

        public SimulationType Type { get; set; }

        /// <summary>
        /// Returns null rather than throwing when the type is not marked, so callers test HasValue.
        /// </summary>
        public static SimulationType? TryGetSimulationType(TypeInfo typeInfo)
        {
            var attribute = typeInfo.GetCustomAttribute<SimulationAttribute>();
            if (attribute != null)
            {
                return attribute.Type;
            }
            else
            {
                return null;
            }
        }
    }
}
