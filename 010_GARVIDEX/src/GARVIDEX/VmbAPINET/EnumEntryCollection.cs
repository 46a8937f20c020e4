using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Class describing a single entry of an enumeration feature.
    /// </summary>
    public class EnumEntry
    {
        /// <summary>
        /// The current entry value's name.
        /// </summary>
        public string Name
        {
            get
            {
                return ( m_oName );
            }
        }
        /// <summary>
        /// The entry's string and value fields are only read through getters here, never assigned.
        /// </summary>
        private string m_oName;
        
        /// <summary>
        /// The current entry value's display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return ( m_oDisplayName );
            }
        }
        private string m_oDisplayName;
        
        /// <summary>
        /// A descriptive report of the value meaning
        /// </summary>
        public string Description
        {
            get
            {
                return ( m_oDescription );
            }
        }
        private string m_oDescription;
        
        /// <summary>
        /// A text describing a tooltip to show above the display name
        /// </summary> 
        public string Tooltip
        {
            get
            {
                return ( m_oTooltip );
            }
        }
        private string m_oTooltip;

        /// <summary>
        /// The current entry value
        /// </summary>
        public long Value
        {
            get
            {
                return ( m_nInt );
            }
        }
        /// <summary>
        /// Value of the entry as a 64-bit integer.
        /// </summary>
        private long m_nInt;

        /// <summary>
        /// A hint on the minimal feature visibility needed to see this entry
        /// </summary>
        public VmbFeatureVisibilityType Visibility
        {
            get
            {
                return ( m_nVisibility );
            }
        }
        private VmbFeatureVisibilityType m_nVisibility;
        
        /// <summary>
        /// Namespace of Standard Feature Naming Convention (SFNC) that the enum belongs to.
        /// </summary>
        public string SFNCNamespace
        {
            get
            {
                return (m_oSFNCNamespace);
            }
        }
        private string m_oSFNCNamespace;
    }

    /// <summary>
    /// Class for enumerating the enumeration entries in an enumeration entry collection.
    /// </summary>
    public class EnumEntryCollectionEnumerator : IEnumerator
    {
        private EnumEntryCollection m_collection;
        /// <summary>
        /// -1 marks the position before the first entry.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="collection">An enumeration entry collection</param>
        public EnumEntryCollectionEnumerator( EnumEntryCollection collection )
        {
            m_collection = collection;
            m_index = -1;
        }

        /// <summary>
        /// Advances to the next object contained in the collection.
        /// This operation modifies the enumerators current position.
        /// </summary>
        /// <returns>True if there is a new object and the call succeeded </returns>
        public virtual bool MoveNext()
        {
            int index = m_index;
            // The index is capped at Count, so repeated MoveNext calls after the end stay false.
            if ( index < m_collection.Count )
            {
                m_index = index + 1;
            }
            // Example: an empty collection gives index 0 on the first call and returns false
            // straight away.
            return ( m_index < m_collection.Count ? true : false );
        }

        /// <summary>
        /// Reset the enumerator to its initial position
        /// </summary> 
        public virtual void Reset()
        {
            m_index = -1;
        }

        /// <summary>
        /// Returns the object at the current position.
        /// </summary>
        /// <returns>An EnumEntry</returns>
        public virtual object Current
        {
            get
            {
                // Reading Current before MoveNext or after the end passes -1 or Count to the
                // indexer.
                return ( m_collection[m_index] );
            }                
        }
    }

    /// <summary>
    /// Collection of the entries of an enumeration feature.
    /// </summary>
    public class EnumEntryCollection
    {
        private List<EnumEntry> m_oEntries = new List<EnumEntry>();

        /// <summary>
        /// The number of entries in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return ( m_oEntries.Count );
            }
        }

        /// <summary>
        /// The entry at the given position.
        /// </summary>
        public EnumEntry this[int index]
        {
            get
            {
                return ( m_oEntries[index] );
            }
        }
    }
}
