namespace ThridLibray
{
    /// <summary>
    /// The name of a floating point parameter.
    /// </summary>
    public interface IFloatName
    {
        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        string Name { get; }
    }
}
