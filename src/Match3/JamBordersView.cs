/*
 * Keeps one JamBorderView per board position, keyed by position.hash. UpdateBordersAt re-runs
 * SetBorder on an existing piece, or else creates one half a unit up and right of the square's
 * world position, gives it the position, and stores it. ClearBorders destroys every piece and
 * empties the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class JamBordersView : MonoBehaviour
	{
		public GameObject borderPrefab;
		public Transform borderRoot;
		private int offset = 1;

		private Dictionary<int, JamBorderView> borders = new Dictionary<int, JamBorderView>();
		
		public void UpdateBordersAt(SquarePosition position)
		{
			if (borders.ContainsKey(position.hash))
			{
				var border = borders[position.hash];
				border.SetBorder();
			}
			else
			{
				var pos = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);				
				Vector3 offset = new Vector3(pos.x + 0.5f,pos.y + 0.5f);

				var border = Instantiate(borderPrefab, offset, Quaternion.identity, borderRoot);
				var borderView = border.GetComponent<JamBorderView>();
				borderView.SetPos(position);
				borderView.SetBorder();
				borders.Add(position.hash, borderView);
			}
		}

		public void ClearBorders()
		{
			foreach (var jamBorderView in borders.Values)
			{
				Destroy(jamBorderView.gameObject);
			}
			
			borders.Clear();
		}
	}
}
