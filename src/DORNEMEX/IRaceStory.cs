/*
 * A race story: its target car index, category, title, effect text and effect.
 */
namespace DORNEMEX
{
    public interface IRaceStory
    {
        int GetTargetCar();
        string GetCategory();
        string GetTitle();
        string GetEffectText();
        RaceStoryEffect GetEffect();
    }
}
