/*
 * Counts references and calls the overridable GC hook when a release brings the count to exactly
 * zero; a count that goes below zero never triggers it.
 */
using System;

namespace SelbeRix
{
    public class ABRefCounter
    {
        public int Id;
        private int _refCount;
        public ABRefCounter()
        {
            _refCount = 0;
        }

        public void AddRef()
        {
            ++_refCount;
        }

        public void ReleaseRef()
        {
            --_refCount;
            if (_refCount == 0)
            {
                GC();
            }
        }

        public bool IsReferenced
        {
            get { return _refCount > 0; }
        }
        public virtual void GC()
        {

        }
    }
}
