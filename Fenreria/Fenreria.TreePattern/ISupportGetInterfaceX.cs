namespace Fenreria.TreePattern.Interfaces
{
    /// <summary>
    /// An object that hands out interfaces by name without the caller knowing their type.
    /// </summary>
    public interface ISupportGetInterfaceX
    {
        /// <summary>
        /// The interface known under the name, or null when there is none.
        /// </summary>
        object GetInterfaceX(string interfaceX);
    }
}
