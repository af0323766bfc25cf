/*
 * A lamp that is lit while its value (LEDvalue, bound to a parameter) is not zero. Bordo is the
 * lamp's rim; the template's Bordo1 ring is the highlight a panel may bind.
 */
using System.Windows;
using System.Windows.Media;

namespace GalneLix
{
    public partial class ucLed : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty LEDvalueProperty =
            DependencyProperty.Register("LEDvalue", typeof(double), typeof(ucLed), new PropertyMetadata(0d, LEDvalue_Changed));

        public ucLed()
        {
            InitializeComponent();
        }

        public double LEDvalue
        {
            get { return (double)GetValue(LEDvalueProperty); }
            set { SetValue(LEDvalueProperty, value); }
        }

        private static void LEDvalue_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ucLed)d).Lamp.Fill = (double)e.NewValue != 0 ? Brushes.LimeGreen : Brushes.DarkGray;
        }
    }
}
