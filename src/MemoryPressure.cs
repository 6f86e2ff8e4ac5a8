using System;
using System.Diagnostics;
using System.Threading;

namespace TorreVio
{
    class MemoryPressure : IDisposable
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="minimumMemSizeThreshold">Minimum Memory Threshold</param>
        /// <param name="maximumMemSizeThreshold">Maximum Memory Threshold</param>
        /// <param name="pInterAllocationThreshold">Inter Allocation Threshold</param>
        /// <param name="pMaxTimeBetweenCollections">Max Time Between Collections</param>
        public MemoryPressure(long minimumMemSizeThreshold, long maximumMemSizeThreshold, TimeSpan pInterAllocationThreshold, TimeSpan pMaxTimeBetweenCollections)
        {
            mk_minimumMemSizeThreshold = minimumMemSizeThreshold;
            mk_maximumMemSizeThreshold = maximumMemSizeThreshold;
            mk_interAllocationThreshold = pInterAllocationThreshold;
            mk_maxTimeBetweenCollections = pMaxTimeBetweenCollections;
            m_pCollectionTimer.Start();
        }
        
        #endregion

        #region Public Functions
        /// <summary>
        /// Method to update accounting records when memory in unmanaged space is
        /// allocated.
        /// if the growth criteria are met (allocation size, interval between allocations,
        /// max time between collections), then this method will perform a collection.
        /// 
        /// </summary>
        /// <param name="bytesAllocated">Bytes allocated in unmanaged space</param>
        public void Add(long bytesAllocated)
        {
            if (bytesAllocated < 0)
                throw new ArgumentOutOfRangeException("bytesAllocated");

            AddToTotal_(bytesAllocated);
            ProcessAdd_();
        }

        public void Remove(long bytesRemoved)
        {
            if (bytesRemoved < 0)
                throw new ArgumentOutOfRangeException("bytesRemoved");
            AddToTotal_(-bytesRemoved);
        }
        #endregion

        #region Private Functions
        private void ReleaseManaged_()
        {
        }

        private void ReleaseUnmanaged_()
        {
        }

        /// <summary>
        /// Internal method to update metrics necessary for allocation measurement
        /// and processes any collection requests.
        /// </summary>
        private void ProcessAdd_()
        {
            bool needsCollection = false;

            // Not exact, but avoids lock if doesn't meet minimum criteria
            if (m_totalMemory >= mk_minimumMemSizeThreshold)
            {
                lock (m_lockObj)
                {
                    if (m_pAllocationTimer.Elapsed >= mk_interAllocationThreshold ||
                        m_pCollectionTimer.Elapsed > mk_maxTimeBetweenCollections ||
                        m_totalMemory >= mk_maximumMemSizeThreshold)
                    {
                        m_pCollectionTimer.Reset();
                        m_pCollectionTimer.Start();
                        needsCollection = true;
                    }
                    m_pAllocationTimer.Reset();
                    m_pAllocationTimer.Start();
                }

                if (needsCollection)
                {
                    Collect_();
                }
            }
        }

        private void Collect_()
        {
            GC.Collect(2);
        }

        private void AddToTotal_(long delta)
        {
            long start, current;
            bool noOverflow, noUnderflow;
            do
            {
                start = m_totalMemory;
                current = start + delta;
                noOverflow = !(delta >= 0 && start >= Int64.MaxValue - delta);
                Debug.Assert(noOverflow); // Check for arithmetic overflow
                noUnderflow = !(current < 0);
                Debug.Assert(noUnderflow); // Check for arithmetic underflow
            } while (start != Interlocked.CompareExchange(ref m_totalMemory, current, start));
        }
        #endregion

        #region Protected Functions
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged_();
            }
            else
            {
                ReleaseUnmanaged_();
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Constant Members
        long mk_minimumMemSizeThreshold;
        long mk_maximumMemSizeThreshold;
        TimeSpan mk_interAllocationThreshold;
        TimeSpan mk_maxTimeBetweenCollections;
        #endregion

        #region Private Data
        object m_lockObj = new object();
        long m_totalMemory;
        private Stopwatch m_pCollectionTimer = new Stopwatch();
        private Stopwatch m_pAllocationTimer = new Stopwatch();
        #endregion
    }
}
