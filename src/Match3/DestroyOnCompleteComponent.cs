/*
 * Destroys its GameObject once destroyTime seconds have passed since Awake. It measures with
 * realtimeSinceStartup, so paused or scaled game time does not delay it.
 */
using UnityEngine;

namespace Match3
{
    public class DestroyOnCompleteComponent : MonoBehaviour
    {
        public float destroyTime;
        private float awakeTime;

        private void Awake() 
        {
            this.awakeTime = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            if (Time.realtimeSinceStartup - this.awakeTime > this.destroyTime) 
            {
                Destroy(this.gameObject);
            }
        }
    }
}
