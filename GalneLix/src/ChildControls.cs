/*
 * Finds the elements under a window or control: every descendant in the logical tree (which holds
 * the chart's series and axes) and in the visual tree (which holds what templates generate). The
 * depth is the number of nested user controls the search enters: the user controls directly under
 * the parent (panels and borders between them do not count) are returned at depth 0, and their
 * contents need depth 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GalneLix
{
    public class ChildControls
    {
        public List<object> GetChildren(Visual parent, int depth)
        {
            List<object> found = new List<object>();
            Collect(parent, depth, found, new HashSet<DependencyObject> { parent });
            return found;
        }

        /// <summary>The first element under parent named name, or null.</summary>
        public object GetChildControlByName(Visual parent, string name)
        {
            return GetChildControlsByName(parent, name).FirstOrDefault();
        }

        /// <summary>Every element under parent named name, at any depth.</summary>
        public List<object> GetChildControlsByName(Visual parent, string name)
        {
            return GetChildren(parent, int.MaxValue).Where(x => (x as FrameworkElement)?.Name == name).ToList();
        }

        private static void Collect(DependencyObject element, int depth, List<object> found, HashSet<DependencyObject> seen)
        {
            foreach (DependencyObject child in Children(element))
            {
                // An element can be both a logical and a visual descendant: it is taken once.
                if (!seen.Add(child))
                    continue;
                found.Add(child);
                if (!(child is UserControl))
                    Collect(child, depth, found, seen);
                else if (depth > 0)
                    Collect(child, depth - 1, found, seen);
            }
        }

        private static IEnumerable<DependencyObject> Children(DependencyObject element)
        {
            foreach (object o in LogicalTreeHelper.GetChildren(element))
                if (o is DependencyObject d)
                    yield return d;
            if (element is Visual || element is Visual3D)
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                    yield return VisualTreeHelper.GetChild(element, i);
        }
    }
}
