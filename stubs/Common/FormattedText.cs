// Stand-in for the maker's Common.FormattedText: a format string with settable parameters.
namespace Common
{
    public class FormattedText
    {
        private readonly string format;
        private readonly object[] parameters;

        public FormattedText(string format, int parameterCount)
        {
            this.format = format;
            parameters = new object[parameterCount];
        }

        public void SetParameter(int index, object value)
        {
            parameters[index] = value;
        }

        public override string ToString()
        {
            return string.Format(format, parameters);
        }
    }
}
