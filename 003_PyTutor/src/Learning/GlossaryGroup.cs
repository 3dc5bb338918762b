/*
 * Groups an array of glossary items under one id and name.
 */
namespace PyTutor.Learning
{
    public class GlossaryGroup
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public GlossaryItem[] Items { get; set; }
    }
}
