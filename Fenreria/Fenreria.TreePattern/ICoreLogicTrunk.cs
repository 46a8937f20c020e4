namespace Fenreria.TreePattern.Interfaces
{
    /// <summary>
    /// A trunk of the logic tree: hands out the interfaces registered on it by name.
    /// </summary>
    public interface ICoreLogicTrunk
    {
        /// <summary>
        /// The interface registered under the name, or null when there is none.
        /// </summary>
        T GetInterface<T>(string name) where T : class;
    }
}
