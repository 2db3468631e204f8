using UnityEngine;
using System;

/** 
 * The states the game can be in.
 * **/
public enum GameState {
	Menu,
	Loading,
	Pause,
	Action,
	Advert,
	LevelEnd,
	Dialog,
	Cutscene,
}

/** 
 * The screens of the menu.
 **/
public enum MenuState {
	Title,
	Home,
	LevelSelect,
	Options,
	Rate,
}

/**
 * Each play level has a set of properties that must be set in the inspector. */
[System.Serializable]
public struct Level{
	public string levelName; //name of the level for the label
	public string sceneName; //scene name
	/// <summary>
	/// A level record also names a container.
	/// </summary>
	public string container;
	public Sprite image; //image to show on the level select screen
}

public enum CaptionPosition {Center, CenterTop, CenterBottom}
