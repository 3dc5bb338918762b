/*
 * Distinguishes simulations of algorithms from simulations of data structures by kind.
 */
namespace PyTutor.Simulator
{
    public enum SimulationType
    {
        Algorithm,
        DataStructure
    }
}
