/*
 * Tile asset, created from the asset menu, that gives every tilemap cell using it the same sprite
 * and collider type regardless of position or neighbors.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Zenvarex.Environment.Tilemap
{
	[CreateAssetMenu(menuName = "Zenvarex/Blocks/Basic")]
	public class BasicBlock : TileBase
	{
		#region Private members
		
		[SerializeField] 
		protected Tile.ColliderType colliderType = default;
		
		[SerializeField] 
		protected Sprite sprite = default;
		#endregion
		
		#region Inherited members
		
		public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
		{
			tileData.colliderType = colliderType;
			tileData.sprite = sprite;
		}
		#endregion
	}
}
