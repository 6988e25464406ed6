using System;

namespace Valbevex.Domain
{
    /// <summary>
    /// A running activity timer; times are UTC.
    /// </summary>
    public class ActivityTimer
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime EndTime { get; set; }
    }
}
