/*
 * Holds one lecture instruction as an id, a name and a description.
 */
namespace PyTutor.Learning
{
    public class Instruction
    {
        public string Uid { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
