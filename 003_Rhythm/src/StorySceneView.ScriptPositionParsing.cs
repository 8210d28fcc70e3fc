using UnityEngine;

public partial class StorySceneView
{
	// スクリプトの座標のセル。どれもセルを読み進め、数字でないセルがあれば false を返す

	// x,y の2セル(zは0)
	bool ParsePos(string[] _s, ref int _count, out Vector3 _pos)
	{
		Vector2 xy;
		bool ret = ParseXY(_s, ref _count, out xy);
		_pos = xy;
		return ret;
	}

	// ParsePos と同じ。空欄は「今の位置のまま」の指定として呼び出し側が扱う
	bool TryParsePos(string[] _s, ref int _count, out Vector3 _pos)
	{
		return ParsePos(_s, ref _count, out _pos);
	}

	// 背景の座標も x,y の2セル
	bool ParsePosBG(string[] _s, ref int _count, out Vector3 _pos)
	{
		return ParsePos(_s, ref _count, out _pos);
	}

	bool ParseXY(string[] _s, ref int _count, out Vector2 _xy)
	{
		// Using & rather than && parses both cells and assigns both outputs even when the first
		// cell fails.
		bool ret = float.TryParse(_s[_count], out _xy.x) & float.TryParse(_s[_count + 1], out _xy.y);
		// _count advances even on failure, so later cells stay aligned. Fewer than two cells left
		// throws.
		_count += 2;
		return ret;
	}

	bool ParseXYZ(string[] _s, ref int _count, out Vector3 _xyz)
	{
		bool ret = float.TryParse(_s[_count], out _xyz.x) & float.TryParse(_s[_count + 1], out _xyz.y) & float.TryParse(_s[_count + 2], out _xyz.z);
		_count += 3;
		return ret;
	}
}
