using System;

namespace Valbevex.Domain
{
    public class UserLog
    {
        public Guid UserOid { get; set; }
        public UserLogCategory Category { get; set; }
        /// <summary>
        /// UTC.
        /// </summary>
        public DateTime CreatedTime { get; set; }
        public string Details { get; set; }
        /// <summary>
        /// A GpsLocation as JSON, or null.
        /// </summary>
        public string GpsLocationJson { get; set; }
        public Guid? MediaId { get; set; }
    }
}
