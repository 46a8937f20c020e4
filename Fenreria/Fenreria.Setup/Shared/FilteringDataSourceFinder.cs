/*
 * Wraps another finder and passes on its results in their order. Each data source whose model is
 * in the list that ModelFilter returns is dropped and logged.
 */
using System.Collections.Generic;
using BeamStack.Diagnostics;
using Fenreria.Interfaces.DataSource;
using Fenreria.Interfaces.RawDataSource.Config;

namespace Fenreria.Shared
{
    /// <summary>
    /// Hands on what the wrapped finder finds, less the data sources whose model ModelFilter names.
    /// </summary>
    public abstract class FilteringDataSourceFinder : IDataSourceFinder
    {
        private readonly IDataSourceFinder _dataSourceFinder;
        private readonly IAppLogger _logger;

        protected FilteringDataSourceFinder(IDataSourceFinder dataSourceFinder, IAppLogger logger)
        {
            _dataSourceFinder = dataSourceFinder;
            _logger = logger;
        }

        /// <summary>
        /// The models to leave out.
        /// </summary>
        public abstract IList<string> ModelFilter();

        public IList<IDataSourceInfo> FindDataSources()
        {
            // The filter is fetched on each search, so a derived finder can change it between
            // calls.
            var modelsToIgnore = ModelFilter();
            // A new list, so the caller never gets the wrapped finder's own list.
            var found = new List<IDataSourceInfo>();
            foreach (var dataSource in _dataSourceFinder.FindDataSources())
            {
                if (modelsToIgnore.Contains(dataSource.Model))
                {
                    // With a null logger the skip happens silently.
                    _logger?.Log("Data source model " + dataSource.Model + " is ignored");
                    continue;
                }
                found.Add(dataSource);
            }
            return found;
        }
    }
}
