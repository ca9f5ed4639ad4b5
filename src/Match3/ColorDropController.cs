/*
 * Adds no members; all behaviour comes from DropController.
 */
using UnityEngine;

namespace Match3
{
    public class ColorDropController : DropController
    {
    }
}
