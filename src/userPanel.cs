/*
 * Which form UserControl draws: none, login or register.
 */
using System;

[System.Serializable()]
public enum userPanel {
	None = 0,
	Login = 1,
	Register = 2
}
