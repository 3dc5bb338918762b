/*
 * Discovers simulations once by scanning every type defined in this assembly for a simulation
 * attribute, wraps each hit in metadata, and buckets the metadata into groups by group name. The
 * result is cached in a static array that stays null until LoadSimulations runs, so it must be
 * called before SimulationGroups is read; later calls return at once.
 */
namespace PyTutor.Simulator
{
    using Attributes;
    using System.Collections.Generic;
    using System.Reflection;

    public static class SimulationManager
    {
        private static SimulationGroup[] simulationGroups;
        public static SimulationGroup[] SimulationGroups { get { return simulationGroups; } }

        public static void LoadSimulations()
        {
            if (simulationGroups != null)
            {
                return;
            }
            var groups = new List<SimulationGroup>();
            var assembly = typeof(SimulationManager).GetTypeInfo().Assembly;
            SimulationType? simulationType = null;
            foreach (TypeInfo typeInfo in assembly.DefinedTypes)
            {
                simulationType = SimulationAttribute.TryGetSimulationType(typeInfo);
                if (simulationType.HasValue)
                {
                    // Found a simulation class.
                    var meta = new SimulationMeta(simulationType.Value, typeInfo);
                    string groupName = GroupAttribute.GetGroupName(typeInfo);
                    ICollection<SimulationMeta> metas;
                    // Group lookup is a linear search by exact name, so groups appear in the order
                    // their first member type is met, and members within a group follow the order
                    // DefinedTypes yields.
                    if (TryGetGroup(groups, groupName, out metas))
                    {
                        metas.Add(meta);
                    }
                    else
                    {
                        // A new group starts with the meta already in its list, e.g. types A and B
                        // both tagged group X and C untagged give two groups: X with A and B, and
                        // Ungroupped with C.
                        groups.Add(new SimulationGroup
                        {
                            Name = groupName,
                            Simulations = new List<SimulationMeta>() { meta }
                        });
                    }
                }
            }
            simulationGroups = groups.ToArray();
        }

        /// <summary>
        /// Tries to get a simulation group.
        /// </summary>
        /// <param name="groups">The loaded groups.</param>
        /// <param name="groupName">The simulation group name.</param>
        /// <param name="meta">The group metadata.</param>
        /// <returns>True if the group was found otherwise false.</returns>
        private static bool TryGetGroup(List<SimulationGroup> groups, string groupName, out ICollection<SimulationMeta> meta)
        {
            foreach (var group in groups)
            {
                if (group.Name == groupName)
                {
                    meta = group.Simulations;
                    return true;
                }
            }
            meta = null;
            return false;
        }
    }
}
