/*
 * Tints listed particle systems to match a drop's color. Each drop type Color1 to Color6 maps to
 * one of the six color fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropColorParticleComponent : MonoBehaviour
    {
        public List<ParticleSystem> particleSystemsToColor = new List<ParticleSystem>();

        public Color color1;
        public Color color2;
        public Color color3;
        public Color color4;
        public Color color5;
        public Color color6;

        /// <summary>
        /// Applies the same start color to every system in the list, e.g. Color3 sets color3 on
        /// each. Any other drop type leaves every system unchanged, and an empty list does nothing.
        /// </summary>
        public void SetColor(DropType dropType)
        {
            foreach (ParticleSystem particleSystem in this.particleSystemsToColor)
            {
                switch (dropType)
                {
                    case DropType.Color1:
                        particleSystem.startColor = this.color1;
                        break;
                    case DropType.Color2:
                        particleSystem.startColor = this.color2;
                        break;
                    case DropType.Color3:
                        particleSystem.startColor = this.color3;
                        break;
                    case DropType.Color4:
                        particleSystem.startColor = this.color4;
                        break;
                    case DropType.Color5:
                        particleSystem.startColor = this.color5;
                        break;
                    case DropType.Color6:
                        particleSystem.startColor = this.color6;
                        break;
                }
            }
        }
    }
}
