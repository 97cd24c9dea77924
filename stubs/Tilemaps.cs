// Stand-in for Unity: tilemaps with unit cells, tiles and their data.
using System.Collections.Generic;
using System.Linq;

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

        internal Bounds CellBounds()
        {
            if (tiles.Count == 0) return new Bounds(transform.position, Vector3.zero);
            int minX = tiles.Keys.Min(k => k.Item1), maxX = tiles.Keys.Max(k => k.Item1) + 1;
            int minY = tiles.Keys.Min(k => k.Item2), maxY = tiles.Keys.Max(k => k.Item2) + 1;
            return new Bounds(transform.position + new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f), new Vector3(maxX - minX, maxY - minY));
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
