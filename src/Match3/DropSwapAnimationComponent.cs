/*
 * Adds no members to AnimationCompleteComponent; it is a separate component type.
 */
using UnityEngine;

namespace Match3
{
    public class DropSwapAnimationComponent : AnimationCompleteComponent
    {
        
    }
}
