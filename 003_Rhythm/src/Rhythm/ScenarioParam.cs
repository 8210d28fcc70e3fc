/*
 * Holds one scenario entry: its id, the id that follows it, its type and optional values.
 */
using UnityEngine;


namespace Rhythm
{
	internal class ScenarioParam
	{
		public int id;
		public int nextid;
		public ScenarioType type;
		public int[] val;
		public ScenarioParam(int i, int ni, ScenarioType t, int[] v = null)
		{
			id = i;
			nextid = ni;
			type = t;
			val = v;
		}
	};
}
