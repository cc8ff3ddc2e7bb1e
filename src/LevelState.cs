/*
 * Four level stages, from transition through ended, numbered 0 to 3.
 */
using System;

[System.Serializable()]
public enum LevelState {
	transition = 0,
	introduction = 1,
	initiated = 2,
	ended = 3
}
