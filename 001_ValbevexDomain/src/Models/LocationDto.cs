/*
 * Holds one location reading: a timestamp with offset, latitude and longitude, and optional
 * altitude, accuracy, speed and course.
 */
using System;
using System.ComponentModel;

namespace Valbevex.Domain.Models
{
    public class LocationDto
    {
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// DefaultValue does not assign anything; Nullable&lt;double&gt; is already null when the
        /// value is not supplied.
        /// </summary>
        [DefaultValue(null)]
        public Nullable<double> Altitude { get; set; }
        [DefaultValue(null)]
        public Nullable<double> Accuracy { get; set; }
        [DefaultValue(null)]
        public Nullable<double> Speed { get; set; }
        [DefaultValue(null)]
        public Nullable<double> Course { get; set; }
    }
}
