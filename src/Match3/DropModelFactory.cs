/*
 * Builds a drop model for a type, choosing the subclass and setting its behavior flags by
 * category. Colors can match, shuffle and be selected by rainbow. Power-ups are affected by
 * power-ups and rainbow-selectable but do not match or shuffle. CookieAnimal1 and Almond do none
 * of these. Flags not set here, such as isMovable and isSwapable, keep the DropModel defaults.
 */
namespace Match3
{
    public class DropModelFactory
    {
        public static DropModel Create(DropType dropType)
        {
            // Types without a case leave result null, and null is returned.
            DropModel result = null;
            switch(dropType)
            {
                case DropType.Color1:
                case DropType.Color2:
                case DropType.Color3:
                case DropType.Color4:
                case DropType.Color5:
                case DropType.Color6:
                    {
                        result = new ColorDropModel(dropType);
                        // isMatchable and allowRainbowSelection default to false in DropModel, so
                        // these lines change them; the other three flags restate defaults.
                        result.isMatchable = true;
                        result.affectedByPowerUp = true;
                        result.allowShuffle = true;
                        result.allowRainbowSelection = true;
                        result.isPowerUp = false;
                        break;
                    }

                case DropType.CookieAnimal1:
                    {
                        // CookieAnimal1 is built as a TeacupDropModel, whose IsMatch overloads
                        // always return false.
                        result = new TeacupDropModel(dropType);
                        result.isMatchable = false;
                        result.affectedByPowerUp = false;
                        result.allowShuffle = false;
                        result.allowRainbowSelection = false;
                        result.isPowerUp = false;
                        break;
                    }

                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    {
                        result = new PowerUpDropModel(dropType);
                        result.isMatchable = false;
                        result.affectedByPowerUp = true;
                        result.allowShuffle = false;
                        result.allowRainbowSelection = true;
                        result.isPowerUp = true;
                        break;
                    }
                case DropType.Almond:
                    {
                        result = new AlmondDropModel(dropType);
                        result.isMatchable = false;
                        result.affectedByPowerUp = false;
                        result.allowShuffle = false;
                        result.allowRainbowSelection = false;
                        result.isPowerUp = false;
                        break;
                    }
            }
            return result;
        }
    }
}
