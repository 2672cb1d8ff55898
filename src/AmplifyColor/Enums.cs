/*
 * Declares enums for quality levels and tonemapping modes.
 */
using UnityEngine;

namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}

	public enum Tonemapping
	{
		/// <summary>
		/// As the first member, Disabled is the default value.
		/// </summary>
		Disabled,
		Photographic,
		FilmicHable,
		FilmicACES
	}
}
