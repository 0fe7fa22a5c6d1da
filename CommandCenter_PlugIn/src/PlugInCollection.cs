/*
 * Typed list of ICommandCenterPlugIn built on CollectionBase. Items are cast on their way out of
 * the untyped inner List. Add, Insert and both AddRange overloads perform no duplicate check, so
 * the same plug-in can appear twice. FindbyName scans in order and returns the first match or
 * null. GetEnumerator hides the base version so that foreach yields typed items through a thin
 * wrapper over the base enumerator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace GarriVel.CC_PlugIn
{
    public class PlugInCollection : CollectionBase
    {
        /// <summary>
        /// The typed Current casts each item, and the explicit IEnumerator members simply forward
        /// to the inner enumerator.
        /// </summary>
        public class PlugInCollectionEnumerator : IEnumerator
        {
            private IEnumerator _enumerator;
            private IEnumerable _temp;

            /// <summary>
            /// Because _temp is typed as IEnumerable, this call goes to CollectionBase's enumerator
            /// rather than the hiding typed GetEnumerator, so it does not recurse.
            /// </summary>
            public PlugInCollectionEnumerator(PlugInCollection mappings)
            {
                _temp = (mappings);
                _enumerator = _temp.GetEnumerator();
            }

            public ICommandCenterPlugIn Current
            {
                get { return (ICommandCenterPlugIn)_enumerator.Current; }
            }

            object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            bool IEnumerator.MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            void IEnumerator.Reset()
            {
                _enumerator.Reset();
            }

        }

        /// <summary>
        /// Read-only indexer. An index outside 0 to Count-1 throws from the inner list.
        /// </summary>
        public ICommandCenterPlugIn this[int index]
        {
            get { return ((ICommandCenterPlugIn)(List[index])); }
        }

        public PlugInCollection()
        {
        }

        /// <summary>
        /// Copies the plug-in references, not the plug-ins, so both collections share the same
        /// objects.
        /// </summary>
        public PlugInCollection(PlugInCollection value)
        {
            AddRange(value);
        }

        public PlugInCollection(ICommandCenterPlugIn[] value)
        {
            AddRange(value);
        }

        public int Add(ICommandCenterPlugIn value)
        {
            return (List.Add(value));
        }

        public void AddRange(ICommandCenterPlugIn[] value)
        {
            // A null array throws when value.Length is read. An empty array adds nothing.
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                Add(value[i]);
            }
        }

        /// <summary>
        /// Reads value.List directly, which is allowed because the protected list belongs to the
        /// same class.
        /// </summary>
        public void AddRange(PlugInCollection value)
        {
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                Add(((ICommandCenterPlugIn)(value.List[i])));
            }
        }

        public bool Contains(ICommandCenterPlugIn value)
        {
            return (List.Contains(value));
        }

        public void CopyTo(ICommandCenterPlugIn[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// The array is sized to Count, so an empty collection gives an empty array.
        /// </summary>
        public ICommandCenterPlugIn[] ToArray()
        {
            ICommandCenterPlugIn[] arr = new ICommandCenterPlugIn[Count];
            CopyTo(arr, 0);
            return arr;
        }

        public int IndexOf(ICommandCenterPlugIn value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, ICommandCenterPlugIn value)
        {
            List.Insert(index, value);
        }

        public void Remove(ICommandCenterPlugIn value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// CompareTo uses a culture-sensitive, case-sensitive comparison, so "alpha" does not find
        /// a plug-in named "Alpha". A null name never matches a non-null PlugInName. With
        /// duplicates, the earliest one wins.
        /// </summary>
        public ICommandCenterPlugIn FindbyName(string name)
        {
            foreach (ICommandCenterPlugIn plugin in this)
            {
                if (plugin.PlugInName.CompareTo(name) == 0)
                {
                    return plugin;
                }
            }

            return null;
        }

        /// <summary>
        /// Declared with new, so only callers typed as PlugInCollection get the typed enumerator.
        /// </summary>
        public new PlugInCollectionEnumerator GetEnumerator()
        {
            return new PlugInCollectionEnumerator(this);
        }

    }
}
