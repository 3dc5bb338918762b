/*
 * Holds a course capstone: its id, name, description and template text.
 */
namespace PyTutor.Learning
{
    public class Capstone
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Template { get; set; }
    }
}
