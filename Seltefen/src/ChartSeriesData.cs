/*
 * One line of the scope: a parameter recorded by the Scope, with how it is drawn (colour, offset,
 * visibility). The list of them is saved with each recording and as the user's colour settings
 * (XmlSerializer of a BindingList).
 */
namespace Seltefen
{
    public class ChartSeriesData
    {
        public string ParameterName { get; set; }
        /// <summary>The parameter's TAG: its chart group and its order (#SCOPEORDnn).</summary>
        public string TAG { get; set; }
        public string Translation { get; set; }
        public bool ShowInList { get; set; }
        public bool Visible { get; set; }
        public double Offset { get; set; }

        /// <summary>The colour the user chose; empty means the line's default colour.</summary>
        public string ColorLine { get; set; }

        /// <summary>The colour the line is drawn in ("#AARRGGBB").</summary>
        public string ColorString
        {
            get { return string.IsNullOrEmpty(ColorLine) ? DefaultColor : ColorLine; }
            set { ColorLine = value; }
        }

        internal string DefaultColor { get; set; }

        /// <summary>Drawn from the samples of a recording.</summary>
        public bool Loaded { get; set; }
        /// <summary>Its settings were taken from a recording being loaded.</summary>
        public bool Loading { get; set; }
        /// <summary>False only while a file is being loaded into the scope; markers are redrawn when it is true.</summary>
        public bool LoadedFromFile { get; set; } = true;
    }
}
