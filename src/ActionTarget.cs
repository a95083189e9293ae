/*
 * Declares a serializable class with no fields or methods.
 */
using UnityEngine;
using Game;
using Game.GameData;

[System.Serializable]
public class ActionTarget
{    
}
