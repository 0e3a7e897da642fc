/*
 * Delays the on-transition until the net game's connection is gone, then runs the base transition.
 * With no net game model nothing happens, and off-transitions run at once. The base transition
 * advances one step per frame, with its yielded values replaced by null.
 */
using Overlay;
using System.Collections;
using DORNEMEX.GameState;

public class VSLostConnection : VisualComponent
{
    bool should_be_visible(INetGameModel ng)
    {
       return ng.Connection() == null;
    }

    public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
    {
        INetGameModel ng = GSProxy.gameState.GetNetGameModel();

        if (ng == null)
        {
            yield break;
        }

        if (v == Vis.On)
        {
            while (!should_be_visible(ng))
            {
                yield return null;
            }
        }

        var e = base.StartTransition(v, tt);
        while (e.MoveNext())
        {
            yield return null;
        }
    }
}
