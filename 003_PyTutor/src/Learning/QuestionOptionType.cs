/*
 * Enumerates two option styles, Combo and Radio, for learning questions.
 */
namespace PyTutor.Learning
{
    public enum QuestionOptionType
    {
        Combo,
        Radio
    }
}
