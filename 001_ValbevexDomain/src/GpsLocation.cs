namespace Valbevex.Domain
{
    public class GpsLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
