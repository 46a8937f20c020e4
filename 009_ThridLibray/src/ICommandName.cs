namespace ThridLibray
{
    /// <summary>
    /// The name of a command parameter.
    /// </summary>
    public interface ICommandName
    {
        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        string Name { get; }
    }
}
