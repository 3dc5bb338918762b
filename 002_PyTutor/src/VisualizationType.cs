namespace PyTutor
{
    /// <summary>
    /// How the traces server lays out the program state it returns.
    /// </summary>
    public enum VisualizationType
    {
        ObjectGraph
    }
}
