/*
 * Drop model subclasses. ColorDropModel keeps the base type-equality match, while the almond,
 * power-up and teacup models override both IsMatch overloads to return false, so they match
 * nothing.
 */
using UnityEngine;

namespace Match3
{
    public class AlmondDropModel : DropModel
    {
        public AlmondDropModel(DropType type) : base(type)
        {

        }

        /// <summary>
        /// Both overloads are overridden, so neither the type path nor the model path can match.
        /// </summary>
        public override bool IsMatch(DropType dropType)
        {
            return false;
        }

        public override bool IsMatch(DropModel dropModel)
        {
            return false;
        }
    }
    /// <summary>
    /// Adds nothing; the factory uses it for the six color types.
    /// </summary>
    public class ColorDropModel : DropModel
    {
        public ColorDropModel(DropType type) : base(type)
        {

        }
    }

    public class PowerUpDropModel : DropModel
    {
        public PowerUpDropModel(DropType type) : base(type)
        {

        }

        public override bool IsMatch(DropType dropType)
        {
            return false;
        }

        public override bool IsMatch(DropModel dropModel)
        {
            return false;
        }
    }

    public class TeacupDropModel : DropModel
    {
        public TeacupDropModel(DropType type) : base(type)
        {

        }

        public override bool IsMatch(DropType dropType)
        {
            return false;
        }

        public override bool IsMatch(DropModel dropModel)
        {
            return false;
        }
    }
}
