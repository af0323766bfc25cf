/*
 * Empty DataTemplateSelector subclass that adds nothing to the base selection behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public class BaseDataTemplateSelector : DataTemplateSelector
    {
        public BaseDataTemplateSelector()
        {
        }
    }
}
