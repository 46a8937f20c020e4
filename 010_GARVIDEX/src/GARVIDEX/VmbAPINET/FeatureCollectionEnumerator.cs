using System;
using System.Collections;
using System.Collections.Generic;

namespace GARVIDEX.VmbAPINET
{

    /// <summary>
    /// Managed class representing an enumerator over a collection of features.
    /// </summary>
    public class FeatureCollectionEnumerator : IEnumerator
    {
        private FeatureCollection m_collection;
        /// <summary>
        /// -1 until the first MoveNext.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="collection">The collection to create the enumerator from</param>
        public FeatureCollectionEnumerator( FeatureCollection collection )
        {
            m_collection = collection;
            m_index = -1;
        }

        /// <summary>
        /// Advances to the next object contained in the collection.
        /// This operation modifies the enumerators current position.
        /// </summary>
        /// <returns>True if there is a new object and the call succeeded</returns>
        public virtual bool MoveNext()
        {
            int index = m_index;
            // The index never goes past Count, so extra MoveNext calls keep returning false.
            if ( index < m_collection.Count )
            {
                m_index = index + 1;
            }
            return ( m_index < m_collection.Count ? true : false );
        }

        /// <summary>
        /// Reset the enumerator to its initial position.
        /// </summary>
        public virtual void Reset()
        {
            m_index = -1;
        }

        /// <summary>
        /// Returns the object at the current position.
        /// </summary>
        /// <returns>A Feature</returns>
        public virtual object Current
        {
            get
            {
                // The index goes to the collection indexer unchecked; out-of-range reads depend on
                // it.
                return ( m_collection[m_index] );
            }                
        }
    }
}
