/*
 * Serializable data for one character: identity, ordering and unlock flags, plus profile text.
 */
using System;
using com.calnero.quests;
using FluxCore;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

[Serializable]
public class CharacterInfo
{
    /// <summary>
    /// Key of CharacterInfoCollection.CharacterDic and the id used for unlock checks.
    /// </summary>
    public string Id;
    public string Name;
    public string TemplateName;
    public int Order;
    public bool IsUnlockable;
    public bool IsCustomer;

    public int Age;
    public string Job;
    public string Zodiac;
    public string Likes;
    public string Dislikes;
    public string Motto;
    public string Description;
}
