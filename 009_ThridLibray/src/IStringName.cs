namespace ThridLibray
{
    /// <summary>
    /// The name of a string parameter.
    /// </summary>
    public interface IStringName
    {
        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        string Name { get; }
    }
}
