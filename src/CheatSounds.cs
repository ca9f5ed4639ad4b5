/*
 * Cheat with one button per sound index from 1 to 18. Each button is labelled with that sound's
 * asset name and plays the sound when clicked.
 */
using com.calnero.managers.cheatManager;
using com.calnero.sounds;
using Zenject;

public class CheatSounds : BaseCheat
{
    [Inject]
    private SoundManager _soundManager;

    public override void ApplyCheat()
    {
    }

    public override void Prepare()
    {
        for (int i = 1; i < 19; i++)
        {
            // The string is declared inside the loop, so each button's closure keeps its own
            // index. Two sounds with the same asset name would share one button key, and the later
            // callback would replace the earlier one.
            string soundIndex = i.ToString();
            CheatArgumentHelper.SetButtonArgument(this, _soundManager.GetSoundAsset(soundIndex).assetName, () => { _soundManager.PlaySound(soundIndex, false); });
        }
    }
}
