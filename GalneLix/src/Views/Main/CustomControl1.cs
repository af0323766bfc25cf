/*
 * Custom control whose static constructor makes WPF look up its default style by its own type
 * instead of Control's.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix.Views.Main
{
    public class CustomControl1 : Control
    {
        static CustomControl1()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomControl1), new FrameworkPropertyMetadata(typeof(CustomControl1)));
        }
    }
}
