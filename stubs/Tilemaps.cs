// Stand-in for Unity: tilemaps with unit cells, tiles and their data.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component
    {
        Dictionary<(int, int), TileBase> tiles = new Dictionary<(int, int), TileBase>();
        public Color color = Color.white;

        /// <summary>Puts a tile into a cell (the scene builder's brush).</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            tiles = new Dictionary<(int, int), TileBase>(tiles) { [(position.x, position.y)] = tile };
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue((position.x, position.y), out var tile) ? tile : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;

        /// <summary>
        /// Cells here are always one unit wide: the cell comes from flooring the offset from the
        /// tilemap's position and drops z, while Unity's conversion follows the grid's cell size
        /// and the transform's rotation and scale.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 world)
        {
            var local = world - transform.position;
            return new Vector3Int(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y));
        }

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.y);

        internal bool HasColliderAt(Vector3Int cell)
        {
            var tile = GetTile(cell);
            if (tile == null) return false;
            var data = new TileData();
            tile.GetTileData(cell, new ITilemap(), ref data);
            return data.colliderType != Tile.ColliderType.None;
        }
    }

    public class TilemapRenderer : Behaviour { }

    public class ITilemap { }

    public struct TileData
    {
        public Sprite sprite;
        public Tile.ColliderType colliderType;
    }

    public abstract class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
    }

    public class Tile : TileBase
    {
        public enum ColliderType { None, Sprite, Grid }
    }
}
