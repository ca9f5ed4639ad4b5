/*
 * Extension helpers for ExchangeData. They look up an exchange's sprite by type and subtype,
 * format its value for display, mark energy values as time spans, and report whether a booster is
 * unlocked through tutorial completion.
 */
using com.calnero.managers.exchangeManager;
using UnityEngine;

public static class ExchangeExtension
{
    private static ExchangeSpriteCollection _spriteCollection;

    public static Sprite GetSprite(this ExchangeData self)
    {
        // The collection is loaded from Resources on the first call, before the null check on
        // self. A null exchange returns null.
        if (_spriteCollection == null) _spriteCollection = Resources.Load<ExchangeSpriteCollection>("ExchangeSpriteCollection");
        if (self == null) return null;
        // Uses the first entry matching both type and subtype. No match gives a null sprite.
        var foundItem = _spriteCollection.ExchangeSprites.Find(s =>
        {
            return s.Type == self.Type && s.SubType == self.SubType;
        });
        return foundItem != null ? foundItem.Sprite : null;
    }

    /// <summary>
    /// Boosters with value 3 give "x3". Energy gives the literal "[[timespan]]". Every other type
    /// gives the plain value, for example "250".
    /// </summary>
    public static string GetValueAsLocalizedKey(this ExchangeData self)
    {
        if (self.Type == ExchangeType.Booster)
        {
            return "x" + self.Value;
        }
        else if (self.IsTimeSpanValue())
        {
            return "[[timespan]]";
        }
        else
        {
            return self.Value.ToString();
        }
    }

    /// <summary>
    /// Only Energy exchanges count as time spans.
    /// </summary>
    public static bool IsTimeSpanValue(this ExchangeData self)
    {
        if (self.Type == ExchangeType.Energy)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each of the five listed booster subtypes is unlocked once its claim tutorial is complete.
    /// Any other booster subtype, and every non-booster type, counts as unlocked.
    /// </summary>
    public static bool IsUnlocked(this ExchangeData self, UnlockManager unlockManager, TutorialManager tutorialManager)
    {
        if (self.Type == ExchangeType.Booster)
        {
            switch (self.SubType)
            {
                case (int)Match3.BoosterType.Hammer:
                    return tutorialManager.IsTutorialComplete(TutorialDataType.BoosterHammerClaim);
                case (int)Match3.BoosterType.Rainbow:
                    return tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowClaim);
                case (int)Match3.BoosterType.RainbowHammer:
                    return tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowHammerClaim);
                case (int)Match3.BoosterType.BombAndFirework:
                    return tutorialManager.IsTutorialComplete(TutorialDataType.BoosterBombFireworkClaim);
                case (int)Match3.BoosterType.DoublePlanes:
                    return tutorialManager.IsTutorialComplete(TutorialDataType.BoosterDoublePlaneClaim);
            }
        }
        return true;
    }
}
