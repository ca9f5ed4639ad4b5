/*
 * Lets one Character hold the locator at a time. Reserve claims it only while free, and Relase
 * frees it only for the current holder; otherwise each logs an error and leaves state unchanged.
 */
using UnityEngine;
using Zenject;

public class ReservableMapLocator : MapLocator
{
    bool _reserved;
    Character _character;

    public Character GetCharacter()
    {
        return _character;
    }

    public void Reserve(Character character)
    {
        if (_reserved == false)
        {
            _reserved = true;
            _character = character;
        }
        else
        {
            // The first holder keeps the spot.
            Debug.LogError("this seat taken by " + _character.name);
        }
    }

    public void Relase(Character character)
    {
        if (character == _character)
        {
            _reserved = false;
            _character = null;
        }
        else
        {
            Debug.LogError("this is not your seat:" + character.name + "owner of this seat is:" + _character.name);
        }
    }

    public bool IsReserved()
    {
        return _reserved;
    }
}
