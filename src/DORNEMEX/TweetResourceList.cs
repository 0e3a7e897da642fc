/*
 * Editor-creatable asset that holds a resource list of TweetInfo entries, exposed as ITweetInfo.
 */
using UnityEngine;

namespace DORNEMEX
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Tweet List.asset", menuName = "DORNEMEX/Tweet List")]
    public class TweetResourceList : ResourceList<TweetInfo, ITweetInfo>
    {

    }
}
