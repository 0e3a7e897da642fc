/*
 * Supplies all race story definitions and all categories as lists.
 */
using System.Collections.Generic;

namespace DORNEMEX
{
    public interface IRaceStoryAssetManager
    {
        IList<IRaceStoryDefinition> GetStoryDefs();
        IList<IRaceStoryCategory> GetCategories();
    }
}
