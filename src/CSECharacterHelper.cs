/*
 * Lists character names and their animation entries by loading resources under "Characters".
 * GetAnimationListOfCharacter briefly instantiates the named prefab so its Animator's state
 * behaviours can be read, then destroys that copy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CSECharacterHelper {

    public struct CSECharacterAnimData
    {
        public string name;
        public bool isLoopable;
    }

    public static List<string> GetCharacterList()
    {
        Character[] chs = Resources.LoadAll<Character>("Characters");

        List<string> chList = new List<string>();
        foreach (var item in chs)
        {
            chList.Add(item.name);
        }

        return chList;
    }

    public static List<CSECharacterAnimData> GetAnimationListOfCharacter(string name)
    {
        List<CSECharacterAnimData> animNames = new List<CSECharacterAnimData>();

        GameObject charObj = GameObject.Instantiate(Resources.Load<GameObject>("Characters/" + name));
        Animator animator = charObj.GetComponent<Animator>();

        List<GenericAnimationStateBehaviour> behaviours = new List<GenericAnimationStateBehaviour>();

        foreach (GenericAnimationStateBehaviour behaviour in animator.GetBehaviours<GenericAnimationStateBehaviour>())
        {
            // Behaviours with a null or empty EnterParameter are skipped. isLoopable is true only
            // for the LoopableAnimationStateBehaviour subtype.
            if(!string.IsNullOrEmpty(behaviour.EnterParameter))
            animNames.Add(new CSECharacterAnimData { name = behaviour.EnterParameter, isLoopable = behaviour is LoopableAnimationStateBehaviour });
        }

        // Unity's Destroy is deferred to the end of the frame, so the temporary copy exists until
        // then.
        GameObject.Destroy(charObj);

        return animNames;
    }

}
