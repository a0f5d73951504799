/*
 * Sits on the "CameraRatio" object and reads the screen's shape once, as the height and width
 * terms of the nearest ratio that AutoBGSize knows (16:9, 16:10, 5:3, 3:2).
 */
using UnityEngine;

public class GameMgr : MonoBehaviour {

	public int CurHeight;
	public int CurWidth;

	private static readonly int[,] Ratios = { { 16, 9 }, { 16, 10 }, { 5, 3 }, { 3, 2 } };

	void Awake () {
		float screen = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
		float best = float.MaxValue;
		for (int i = 0; i < Ratios.GetLength(0); i++)
		{
			float diff = Mathf.Abs(screen - (float)Ratios[i, 0] / Ratios[i, 1]);
			if (diff < best)
			{
				best = diff;
				CurHeight = Ratios[i, 0];
				CurWidth = Ratios[i, 1];
			}
		}
	}
}
