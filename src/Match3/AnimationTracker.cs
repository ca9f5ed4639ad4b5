/*
 * Tracks animations in progress as a set of string keys so other code can wait until the board
 * goes idle. Callers register a key when an animation starts and unregister the same key when it
 * ends, and IsAnyPlaying or the count tells whether any remain. maxCount keeps the largest count
 * seen, and Reset does not clear it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class AnimationTracker : MonoBehaviour
    {
        private static readonly string space = " ";

        public static AnimationTracker Instance;

        public HashSet<string> registeredAnimations = new HashSet<string>();

        private int maxCount;

        private void Awake()
        {
            Instance = this;
        }

        public void Reset()
        {
            registeredAnimations.Clear();
        }

        /// <summary>
        /// Registering a key already in the set leaves it unchanged, so duplicate registrations
        /// collapse into one entry that a single unregister removes. The key is returned so the
        /// caller can pass it to the matching UnregisterAnimation.
        /// </summary>
        public string RegisterAnimation(string key)
        {
            if (!registeredAnimations.Contains(key))
            {
                registeredAnimations.Add(key);
            }

            if (GetRegisteredAnimaitonCount() > maxCount)
            {
                maxCount = GetRegisteredAnimaitonCount();
            }

            return key;
        }

        public string RegisterAnimation(GameObject animationObj, string label)
        {
            // The key joins the object's instance id and the label with a space, e.g. id 1234 and
            // label "Move" give "1234 Move", so different labels on one object stay separate.
            string key = animationObj.GetInstanceID() + space + label;
            return RegisterAnimation(key);
        }

        public void UnregisterAnimation(string key)
        {
            if (registeredAnimations.Contains(key))
            {
                registeredAnimations.Remove(key);
            }
        }

        public bool IsAnyPlaying()
        {
            return registeredAnimations.Count != 0;
        }

        public int GetRegisteredAnimaitonCount()
        {
            return registeredAnimations.Count;
        }

        public int GetMaxCount()
        {
            return maxCount;
        }

        /// <summary>
        /// Logs each key and also returns them joined with newlines; an empty set gives an empty
        /// string.
        /// </summary>
        public string PrintAnimations()
        {
            string report = string.Empty;
            foreach (string key in registeredAnimations)
            {
                Debug.Log(key);
                report += key + System.Environment.NewLine;
            }

            return report;
        }

    }
}
