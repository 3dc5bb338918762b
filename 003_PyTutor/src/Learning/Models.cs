/*
 * Plain data classes for course content, with no logic. A Course holds lessons and a capstone,
 * each Lesson holds lectures and a quiz, each Lecture holds instructions and a template, and a
 * Quiz holds a duration and questions. System is imported for TimeSpan.
 */
using System;

namespace PyTutor.Learning
{
    public class Course
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Lesson[] Lessons { get; set; }
        public Capstone Capstone { get; set; }
    }

    public class Lesson
    {
        public string Uid { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Lecture[] Lectures { get; set; }
        public Quiz Quiz { get; set; }
    }

    public class Lecture
    {
        public string Uid { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Instruction[] Instructions { get; set; }
        public string Template { get; set; }
    }

    public class Quiz
    {
        public string Uid { get; set; }
        public TimeSpan Duration { get; set; }
        public Question[] Questions { get; set; }
    }

    public class Question
    {
        public string Uid { get; set; }
        /// <summary>
        /// The question text.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Stored as a string, not as an index into Options.
        /// </summary>
        public string CorrectOption { get; set; }
        public QuestionOptionType OptionType { get; set; }

        public string[] Options { get; set; }
    }
}
