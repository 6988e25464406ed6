using System;
using System.Collections.Generic;

namespace Valbevex.Domain
{
    public class HelpRequest
    {
        public DateTime? AcknowledgedTime { get; set; }
        /// <summary>
        /// Names of the circle members who were told of the request.
        /// </summary>
        public List<string> NotifiedMembers { get; set; }
    }
}
