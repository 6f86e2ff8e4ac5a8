using System;

namespace TorreVio
{
    /// <summary>What a query searches: the data store, the search, its type and the search's criteria.</summary>
    public class QueryParams
    {
        private string m_dataStoreUuid;
        private QuerySearch m_search;
        private QueryType m_type;
        private DateTime m_startTime;
        private DateTime m_endTime;
        private string m_deviceId;
        private EventType m_eventType;
        private EventCategory m_eventCategory;
        private string m_textSourceId;

        public string DataStoreUuid { get { return m_dataStoreUuid; } set { m_dataStoreUuid = value; } }
        public QuerySearch Search { get { return m_search; } set { m_search = value; } }
        public QueryType Type { get { return m_type; } set { m_type = value; } }
        /// <summary>Earliest event time; the default places no bound.</summary>
        public DateTime StartTime { get { return m_startTime; } set { m_startTime = value; } }
        /// <summary>Latest event time; the default places no bound.</summary>
        public DateTime EndTime { get { return m_endTime; } set { m_endTime = value; } }
        public string DeviceId { get { return m_deviceId; } set { m_deviceId = value; } }
        public EventType EventType { get { return m_eventType; } set { m_eventType = value; } }
        public EventCategory EventCategory { get { return m_eventCategory; } set { m_eventCategory = value; } }
        public string TextSourceId { get { return m_textSourceId; } set { m_textSourceId = value; } }
    }
}
