namespace GarleRex.Validations
{
    public class IntIsWithinRangeRule : IValidationRule<string>
    {
        private readonly int _min;
        private readonly int _max;

        public IntIsWithinRangeRule(int min, int max)
        {
            _min = min;
            _max = max;
        }

        public string ValidationMessage { get; set; }

        /// <summary>
        /// The text must be a whole number from min to max, both included.
        /// </summary>
        public bool Check(string value)
        {
            return int.TryParse(value, out int number) && number >= _min && number <= _max;
        }
    }
}
