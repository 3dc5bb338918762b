/*
 * Holds one glossary entry: id, name, description and example text.
 */
namespace PyTutor.Learning
{
    public class GlossaryItem
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Example { get; set; }
    }
}
