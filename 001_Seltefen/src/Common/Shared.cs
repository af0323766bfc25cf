/*
 * Services of the library shared by the program and the parameters, used through an instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Seltefen.Common
{
    public class Shared
    {
        /// <summary>
        /// The manifest resource of this library whose name ends with name ("res.a" finds
        /// "Seltefen.res.a"), or null when there is none.
        /// </summary>
        public Stream GetResourceStream(string name)
        {
            Assembly asm = typeof(Shared).Assembly;
            string res = asm.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith("." + name, StringComparison.OrdinalIgnoreCase) || x == name);
            return res == null ? null : asm.GetManifestResourceStream(res);
        }
    }
}
