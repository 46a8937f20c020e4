namespace ThridLibray
{
    /// <summary>
    /// The name of an integer parameter.
    /// </summary>
    public interface IIntegerName
    {
        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        string Name { get; }
    }
}
