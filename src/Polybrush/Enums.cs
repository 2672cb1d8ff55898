/*
 * Enumerations for Polybrush brush, mirroring, painting and mesh-channel settings.
 */
using UnityEngine;

namespace Polybrush
{
	public enum z_ModelSource
	{
		Imported,
		Asset,
		Scene,
		AdditionalVertexStreams
	}

	public enum Culling
	{
		Back = 1,
		Front = 2,
		FrontBack = 4
	}

	public enum z_MirrorCoordinateSpace
	{
		World,
		Camera
	}

	[System.Flags]
	public enum z_BrushMirror
	{
		None = 0,
		X = 1,
		Y = 2,
		Z = 4
	}

	public enum z_Direction
	{
		BrushNormal,
		VertexNormal,
		Up,
		Right,
		Forward
	}

	public enum z_PaintMode
	{
		Brush,
		Fill,
		Flood
	}

	public enum z_ComponentIndexType
	{
		Vector,
		Color,
		Index
	}

	/// <summary>
	/// Colour and vector names share values, so R and X both mean component 0, through A and W at
	/// 3.
	/// </summary>
	public enum z_ComponentIndex
	{
		R = 0,
		X = 0,

		G = 1,
		Y = 1,

		B = 2,
		Z = 2,

		A = 3,
		W = 3
	}

	[System.Flags]
	public enum z_SelectionRenderState
	{
		None = 0,
		Wireframe = 1,
		Outline = 2
	}

	public enum z_PlacementDirection
	{
		SurfaceNormal,
		Up,
		Down,
		Left,
		Right,
		Forward,
		Backward
	}

	[System.Flags]
	public enum z_MeshChannel
	{
		/// <summary>
		/// Null and Position are both 0, so Position can't be tested as a set flag. All sets every
		/// bit of the low byte.
		/// </summary>
		Null		= 0,
		Position 	= 0,
		Normal 		= 1 << 0,
		Color 		= 1 << 1,
		Tangent		= 1 << 2,
		UV0 		= 1 << 3,
		UV2 		= 1 << 4,
		UV3 		= 1 << 5,
		UV4 		= 1 << 6,
		All 		= 255
	}
}
