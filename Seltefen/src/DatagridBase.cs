/*
 * Base of the objects that feed a data grid from parameters: the parameters whose messages must be
 * polled while the grid is on screen.
 */
using System.Collections.Generic;

namespace Seltefen
{
    public abstract class DatagridBase
    {
        public abstract List<string> BindingParameters { get; }
    }
}
