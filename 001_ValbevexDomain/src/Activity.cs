namespace Valbevex.Domain
{
    public class Activity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool HighRisk { get; set; }
        /// <summary>
        /// In minutes.
        /// </summary>
        public int Duration { get; set; }
    }
}
