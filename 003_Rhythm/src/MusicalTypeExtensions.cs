/*
 * Extension methods on the performance type: cycling to the next selectable type, and the heading
 * text for each type's selection screen.
 */
using System;
using UnityEngine;

public static class MusicalTypeExtensions
{
	// 次の演目形態へ.
	public static MusicalData.Type Next( this MusicalData.Type _type )
	{
		// EXTRA steps to MAX and wraps to NORMAL. NO also steps to NORMAL.
		var typeInt = (int)_type + 1;
		var nextType = (MusicalData.Type)typeInt;
		if (MusicalData.Type.MAX == nextType)
		{
			nextType = MusicalData.Type.NORMAL;
		}
		return nextType;
	}

	// 演目形態から名称取得.
	public static string ToName( this MusicalData.Type _type )
	{
		switch ( _type )
		{
		case MusicalData.Type.NORMAL:
			return "通常演目選択";
		case MusicalData.Type.SPECIAL:
			return "特別演目選択";
		case MusicalData.Type.EVENT:
			return "イベント演目選択";
		case MusicalData.Type.EXTRA:
			return "EXTRA演目選択";
		}
		// NO and MAX have no heading.
		return string.Empty;
	}
}
