/*
 * Declares an empty class whose only behavior comes from its Singleton base.
 */
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.Globals
{
    public class TimeConfigurator : Singleton<TimeConfigurator>
    {
    }

}
