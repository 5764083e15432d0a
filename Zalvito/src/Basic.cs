namespace Zalvito
{
    public class BasicDataObject<T> where T : new()
    {
        public T Data { get; set; }

        public override string ToString()
        {
            // Throws when Data is null, which happens when a reference-type Data was never
            // assigned.
            return Data.ToString();
        }
    }

    public struct DataRange
    {
        public float MinValue;
        public float MaxValue;

        public DataRange(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public bool Test(float v)
        {
            // Both bounds are inclusive. NaN never passes, and a range with MinValue > MaxValue
            // accepts nothing.
            return v >= MinValue && v <= MaxValue;
        }

        public override string ToString()
        {
            return MinValue.ToString() + " - " + MaxValue.ToString();
        }
    }
}
