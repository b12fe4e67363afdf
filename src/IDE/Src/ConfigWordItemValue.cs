/*
 * One selectable value of a config item. The two-argument constructor sets only the name and the
 * value.
 */
namespace IDE.Src
{
    public class ConfigWordItemValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Notice { get; set; }
        public CcsRecordItem CcsRd { get; set; }


        public ConfigWordItemValue()
        {
        }

        public ConfigWordItemValue(string n,string v)
        {
            Name = n;
            Value = v;
        }
    }
}
