/*
 * On a click on the drop's collider, a CookieAnimal1 drop plays FallStop and its sound. Update(0)
 * applies the new state at once instead of waiting for the next frame.
 */
using UnityEngine;

namespace Match3
{
    public class TeacupDropController : DropController
    {
        private void OnMouseDown()
        {
            if (this.model != null)
            {
                if (this.model.type == DropType.CookieAnimal1)
                {
                    this.animator.Play("FallStop");
                    this.animator.Update(0f);

                    AudioPool.Instance.Play(Match3AudioType.TeaCupFall);
                }
            }
        }
    }
}
