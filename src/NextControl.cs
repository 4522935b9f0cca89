using UnityEngine;

/// <summary>
/// Shows the coming three pieces. Each slot holds one preview per arrBlocks index, in order.
/// </summary>
public class NextControl : MonoBehaviour
{
	public Transform[] arrSlots;

	public void SetBlock(int next, int next2, int next3)
	{
		int[] arrNext = new int[] { next, next2, next3 };

		for (int s = 0; s < arrSlots.Length; s++)
		{
			int i = 0;
			foreach (Transform preview in arrSlots[s])
			{
				preview.gameObject.SetActive(i == arrNext[s]);
				i++;
			}
		}
	}
}
