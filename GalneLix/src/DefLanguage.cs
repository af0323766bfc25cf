/*
 * The language of the user interface: the translation codes of the yes and no answers, and the
 * culture WPF formats bound values with.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace GalneLix
{
    public static class DefLanguage
    {
        public const string YES = "btn_yes";
        public const string NO = "btn_no";

        /// <summary>
        /// Bound numbers and dates follow the PC's culture (WPF's own default is en-US). Called
        /// once, when the main window is built.
        /// </summary>
        public static void Init()
        {
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
    }
}
