/*
 * Queries keys as held or hit, and can mute the keyboard.
 */
namespace DORNEMEX.Input
{
    public interface IMGIKeyboard
    {
        void SetMuted( bool b );

        bool GetKeyDown( DORNEMEXKeyCode k );
        bool GetKeyHit( DORNEMEXKeyCode k );
    }
}
