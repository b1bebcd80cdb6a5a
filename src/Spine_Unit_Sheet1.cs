/*
 * Serializable ScriptableObject holding converted table data: named sheets, each a list of rows
 * with an id, scale, x/y position and motion name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace dataconvert
{
	/// <summary>
	/// Spineユニットのデータシート (Excelから変換, Resources/Spine/xls/spine_data_unit)
	/// sheets[1] は敵: 画像IDごとの大きさ、表示位置、モーション。
	/// </summary>
	public class Spine_Unit_Sheet1 : ScriptableObject
	{
		public List<Sheet> sheets = new List<Sheet>();

		[System.Serializable]
		public class Sheet
		{
			public string name = string.Empty;
			public List<Param> list = new List<Param>();
		}

		[System.Serializable]
		public class Param
		{
			public int id;
			public float scale;
			public float x;
			public float y;
			public string motion;
		}
	}
}
