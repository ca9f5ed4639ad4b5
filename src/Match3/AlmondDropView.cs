/*
 * A DropView subclass with no members of its own, so base behavior applies.
 */
using UnityEngine;

namespace Match3
{
    public class AlmondDropView : DropView
    {
    }
}
