/*
 * A named group holding the metadata of the simulations listed under it.
 */
namespace PyTutor.Simulator
{
    using System.Collections.Generic;

    public class SimulationGroup
    {
        public string Name { get; set; }

        public ICollection<SimulationMeta> Simulations { get; set; }
    }
}
