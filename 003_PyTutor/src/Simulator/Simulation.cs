/*
 * Base for stepwise simulations holding a script; Next and Back do nothing unless overridden.
 */
namespace PyTutor.Simulator
{
    using System;

    public class Simulation
    {
        public string Script { get; protected set; }

        public virtual void Next()
        {
        }

        public virtual void Back()
        {
        }

        public Simulation Load(SimulationMeta meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            // Builds a fresh instance of the meta's class through its parameterless constructor.
            return (Simulation)Activator.CreateInstance(meta.ClassType);
        }
    }
}
