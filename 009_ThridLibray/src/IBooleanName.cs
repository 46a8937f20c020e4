namespace ThridLibray
{
    /// <summary>
    /// The name of a boolean parameter.
    /// </summary>
    public interface IBooleanName
    {
        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        string Name { get; }
    }
}
