namespace Fenreria.Interfaces.DataSourceManager
{
    public enum DataSourceStatus
    {
        STOPPED,
        ACQUIRING
    }

    /// <summary>
    /// Starts and stops the acquisition of the current data source.
    /// </summary>
    public interface IDataSourceStartStop
    {
        DataSourceStatus Status { get; }

        void Start();

        void Stop();
    }
}
