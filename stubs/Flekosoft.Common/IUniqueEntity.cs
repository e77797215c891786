// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;

namespace Flekosoft.Common
{
    public interface IUniqueEntity
    {
        Guid Guid { get; }
    }
}
