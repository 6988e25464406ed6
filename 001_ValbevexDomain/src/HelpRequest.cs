using System;
using System.Collections.Generic;

namespace Valbevex.Domain
{
    public class HelpRequest
    {
        public Guid Id { get; set; }
        public Guid UserOid { get; set; }
        public DateTime StartTime { get; set; }
        public GpsLocation GpsLocation { get; set; }
        public DateTime? AcknowledgedTime { get; set; }
        public Guid? AcknowledgedByOid { get; set; }
        /// <summary>
        /// Names of the circle members who were told of the request.
        /// </summary>
        public List<string> NotifiedMembers { get; set; }
    }
}
