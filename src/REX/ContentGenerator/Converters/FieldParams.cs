namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Settings of one description field: its unit type and power, whether it belongs to the
    /// identity or the template of a family, and its default.
    /// </summary>
    public class FieldParams
    {
        public string name;
        public string unitName;
        public double power = 1.0;
        public bool template;
        public bool identity;
        public string defaultString = "";
    }
}
