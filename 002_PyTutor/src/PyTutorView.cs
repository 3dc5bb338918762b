namespace PyTutor
{
    /// <summary>
    /// The two kinds of window the app opens: the Python shell and the tutor.
    /// </summary>
    public enum PyTutorView
    {
        Shell,
        Tutor
    }
}
