/*
 * The configuration database as the program sees it; DataRepositoryFile implements it over the
 * embedded data set.
 */
using System.Collections.Generic;
using System.Linq;
using Seltefen.Models;

namespace Seltefen.Interface
{
    public interface IDataRepository
    {
        IQueryable<Superset> GetAllSupersets();
        List<EnumParameterType> GetAllEnumParameterTypes();
    }
}
