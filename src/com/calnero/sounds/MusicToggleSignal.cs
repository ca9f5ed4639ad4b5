namespace com.calnero.sounds
{
    /// <summary>
    /// Fired by SoundManager when the music setting changes.
    /// </summary>
    public class MusicToggleSignal
    {
        public bool IsMusicOn;

        public MusicToggleSignal(bool isMusicOn)
        {
            IsMusicOn = isMusicOn;
        }
    }
}
