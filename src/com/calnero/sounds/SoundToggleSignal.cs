namespace com.calnero.sounds
{
    /// <summary>
    /// Fired by SoundManager when the sound effects setting changes.
    /// </summary>
    public class SoundToggleSignal
    {
        public bool IsSoundOn;

        public SoundToggleSignal(bool isSoundOn)
        {
            IsSoundOn = isSoundOn;
        }
    }
}
