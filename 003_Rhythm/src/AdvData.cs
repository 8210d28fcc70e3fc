/// <summary>
/// Holds scenario steps keyed by dungeon id, type and step number. ReceiveData carries each column
/// as a string, and GetData turns one record into a typed Data, keeping the defaults wherever an
/// optional column is null.
/// </summary>
public class AdvData
{
	public enum CMD
	{
		NO = 0,
		SHOW_LEFT = 100,
		SHOW_RIGHT = 101,
		SHOW_CENTER = 102,
		SHOW_PIC = 103,
		SHOW_MES = 104,
		HIDE_LEFT = 120,
		HIDE_RIGHT = 121,
		HIDE_CENTER = 122,
		HIDE_PICTURE = 123,
		SHAKE_V_LEFT = 200,
		SHAKE_V_RIGHT = 201,
		SHAKE_V_CENTER = 202,
		SHAKE_V_PIC = 203,
		SHAKE_V_BG = 204,
		SHAKE_H_LEFT = 210,
		SHAKE_H_RIGHT = 211,
		SHAKE_H_CENTER = 212,
		SHAKE_H_PIC = 213,
		SHAKE_H_BG = 214,
		BG = 300,
		BGM = 301,
		HIDE_MES_WINDOW = 302,
		MAX = 303
	}

	public enum TYPE
	{
		NO = 0,
		BEFORE_DUNGEON = 1,
		AFTER_DUNGEON = 2,
		MAX = 3
	}

	public class Data
	{
		public int dungeonId;

		public TYPE type;

		public int step;

		public CMD cmd;

		public bool isWaitTap;

		public string charaName = string.Empty;

		public int fontSize = 35;

		public string message = string.Empty;

		public string texture = string.Empty;

		public bool isTexRev;

		public string sound = string.Empty;
	}

	public class ReceiveData
	{
		public string dungeon_id;

		public string type;

		public string step;

		public string command;

		public string wait_tap;

		public string chara_name;

		public string font_size;

		public string message;

		public string texture;

		public string texture_reverse;

		public string sound;

		/// <summary>
		/// The four key columns are parsed without a null check, so int.Parse throws if any of them
		/// is null or not numeric. Casting to TYPE or CMD does not check the value, so "150" yields
		/// an unnamed CMD.
		/// </summary>
		public Data GetData()
		{
			Data data = new Data();
			data.dungeonId = int.Parse(dungeon_id);
			data.type = (TYPE)int.Parse(type);
			data.step = int.Parse(step);
			data.cmd = (CMD)int.Parse(command);
			if (wait_tap != null)
			{
				// Any positive number sets the flag: "2" gives true, while "0" or "-1" gives
				// false.
				data.isWaitTap = int.Parse(wait_tap) > 0;
			}
			if (chara_name != null)
			{
				data.charaName = chara_name;
			}
			if (font_size != null)
			{
				// Without a font_size column the size stays at 35.
				data.fontSize = int.Parse(font_size);
			}
			if (message != null)
			{
				data.message = message;
			}
			if (texture != null)
			{
				data.texture = texture;
			}
			if (texture_reverse != null)
			{
				data.isTexRev = int.Parse(texture_reverse) > 0;
			}
			if (sound != null)
			{
				data.sound = sound;
			}
			return data;
		}
	}
}
