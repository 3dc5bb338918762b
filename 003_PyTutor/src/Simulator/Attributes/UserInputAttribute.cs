/*
 * Marks a property as taking user input, carrying a prompt text and a count.
 */
namespace PyTutor.Simulator.Attributes
{
    using System;

    [AttributeUsage(
        AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = false)]
    public class UserInputAttribute : Attribute
    {
        public string Prompt { get; set; }

        public int Count { get; set; }
    }
}
