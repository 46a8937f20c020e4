namespace Fenreria.Interfaces.RawDataSource.Config
{
    /// <summary>
    /// A data source as a finder reports it.
    /// </summary>
    public interface IDataSourceInfo
    {
        string Model { get; }
    }

    public static class DataSourceInfoExtensions
    {
        /// <summary>
        /// Whether the data source plays back files instead of a camera.
        /// </summary>
        public static bool IsFileConsole(this IDataSourceInfo dataSourceInfo)
        {
            return dataSourceInfo.Model == "FileConsole";
        }
    }
}
