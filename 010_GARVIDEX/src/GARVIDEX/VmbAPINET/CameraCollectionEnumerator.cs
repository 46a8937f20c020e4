using System;
using System.Collections;
using System.Collections.Generic;

namespace GARVIDEX.VmbAPINET
{

    /// <summary>
    /// Managed class representing an enumerator over a collection of cameras.
    /// </summary>
    public class CameraCollectionEnumerator : IEnumerator
    {
        private CameraCollection m_collection;
        /// <summary>
        /// -1 means before the first element; Current is not valid until MoveNext returns true.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="collection">The collection to create the enumerator from</param>
        public CameraCollectionEnumerator( CameraCollection collection )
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
            // Index stops at Count, so calling MoveNext again past the end keeps returning false
            // instead of overflowing.
            if ( index < m_collection.Count )
            {
                m_index = index + 1;
            }
            // Example: with Count 2, calls give index 0, 1, 2 and results true, true, false.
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
        /// <returns>A Camera</returns> 
        public virtual object Current
        {
            get
            {
                // Indexing at -1 or Count is passed to the collection indexer unchecked.
                return ( m_collection[m_index] );
            }                
        }
    }
}
