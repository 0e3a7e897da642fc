/*
 * Supplies the default, advanced and AI garage setups as GarageSetup values.
 */
using NHostData;

public interface ID2DCarSetups
{
    GarageSetup GetDefaultSetup();
    GarageSetup GetAdvancedSetup();
    GarageSetup GetAISetup();
}
