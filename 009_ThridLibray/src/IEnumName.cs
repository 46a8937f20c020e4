namespace ThridLibray
{
    /// <summary>
    /// The name of an enumeration parameter.
    /// </summary>
    public interface IEnumName
    {
        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        string Name { get; }
    }
}
