using System.Collections.Generic;
using Fenreria.Interfaces.Applications;
using Fenreria.Interfaces.RawDataSource.Config;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Interfaces.DataSource
{
    /// <summary>
    /// Names under which a data source's parts are registered on its trunk.
    /// </summary>
    public enum DataSourceInterfaces
    {
        AutoX,
        License
    }

    /// <summary>
    /// Finds the data sources (cameras) that can be used.
    /// </summary>
    public interface IDataSourceFinder
    {
        IList<IDataSourceInfo> FindDataSources();
    }

    /// <summary>
    /// The state of the current data source, set from a setup.
    /// </summary>
    public interface IDataSourceStateSupport : IStateSupport
    {
        /// <summary>
        /// The trunk of the current data source, or null when there is none.
        /// </summary>
        ISupportGetInterfaceX RawDataSourceTrunk { get; }

        IDataSourceInfo DataSourceInfo { get; }
    }

    /// <summary>
    /// The automatic adjustment of a data source.
    /// </summary>
    public interface IAutoX
    {
        bool AutoXOn { get; }

        void ToggleStart();
    }

    /// <summary>
    /// The licence of a data source.
    /// </summary>
    public interface IDataSourceLicense
    {
        bool IsLicensed { get; }
    }
}
