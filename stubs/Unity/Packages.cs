// Stand-in for the Unity engine packages the game uses (not part of the game): Tilemaps, the 2D
// render pipeline's lights and volumes, and Localization; plain values, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public Vector3 cellSize = Vector3.one;
        /// <summary>
        /// Only the position is used here, so rotation, scale and the z axis are ignored and the
        /// cell's z is always 0, unlike Unity, which converts through the grid's full transform.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 p) =>
            new Vector3Int(Mathf.FloorToInt((p.x - transform.position.x) / cellSize.x), Mathf.FloorToInt((p.y - transform.position.y) / cellSize.y), 0);
        public Vector3 CellToWorld(Vector3Int c) =>
            transform.position + new Vector3(c.x * cellSize.x, c.y * cellSize.y, 0);
        public Vector3 GetCellCenterWorld(Vector3Int c) => CellToWorld(c) + new Vector3(cellSize.x / 2, cellSize.y / 2, 0);
    }

    /// <summary>The engine's Grid component (the game has a class of the same name of its own).</summary>
    public class Grid : GridLayout { }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Tilemap : GridLayout
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        public Color color = Color.white;

        GridLayout Layout => GetComponentInParent<Grid>() is Grid g && g != null ? g : this;
        public new Vector3Int WorldToCell(Vector3 p) => Layout == this ? base.WorldToCell(p) : Layout.WorldToCell(p);
        public new Vector3 GetCellCenterWorld(Vector3Int c) => Layout == this ? base.GetCellCenterWorld(c) : Layout.GetCellCenterWorld(c);
        public new Vector3 CellToWorld(Vector3Int c) => Layout == this ? base.CellToWorld(c) : Layout.CellToWorld(c);

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position); else tiles[position] = tile;
        }
        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);

        /// <summary>The smallest box that holds every tile (max exclusive).</summary>
        public BoundsInt cellBounds
        {
            // Worked out from the tiles on each read, so the box shrinks as soon as tiles are
            // removed, unlike Unity, whose cellBounds only shrinks after CompressBounds.
            get
            {
                if (tiles.Count == 0) return new BoundsInt(Vector3Int.zero, Vector3Int.zero);
                int minX = tiles.Keys.Min(k => k.x), minY = tiles.Keys.Min(k => k.y), maxX = tiles.Keys.Max(k => k.x), maxY = tiles.Keys.Max(k => k.y);
                return new BoundsInt(new Vector3Int(minX, minY, 0), new Vector3Int(maxX - minX + 1, maxY - minY + 1, 1));
            }
        }
    }

    public class TilemapRenderer : Renderer { }

    /// <summary>A collider made of the tilemap's cells.</summary>
    public class TilemapCollider2D : Collider2D
    {
        Tilemap Map => GetComponent<Tilemap>();
        /// <summary>
        /// A point anywhere in a cell that holds a tile counts as inside, whatever the tile's
        /// sprite shape, unlike Unity, which builds the collider from each tile's collider type.
        /// </summary>
        public override bool OverlapPoint(Vector2 p) => Map != null && Map.HasTile(Map.WorldToCell(p));
        public override Bounds bounds
        {
            get
            {
                var b = Map.cellBounds;
                var min = Map.CellToWorld(b.min);
                var max = Map.CellToWorld(b.max);
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        public T value;
        public VolumeParameter(T value) { this.value = value; }
    }

    /// <summary>
    /// min and max are ignored, so the value is never clamped, unlike the render pipeline's class,
    /// which keeps it within them.
    /// </summary>
    public class ClampedFloatParameter : VolumeParameter<float> { public ClampedFloatParameter(float value, float min, float max) : base(value) { } }
    public class ColorParameter : VolumeParameter<Color> { public ColorParameter(Color value) : base(value) { } }

    public abstract class VolumeComponent : ScriptableObject { public bool active = true; }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
        public float weight = 1f;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ColorParameter color = new ColorParameter(Color.black);
    }

    public class Light2D : MonoBehaviour
    {
        public enum LightType { Parametric, Freeform, Sprite, Point, Global }
        public LightType lightType = LightType.Point;
        public float intensity = 1f;
        public Color color = Color.white;
        public float falloffIntensity = 0.5f;
        public float pointLightOuterRadius = 1f, pointLightInnerRadius;
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public string LocaleName { get; }
        public Locale(string name) { LocaleName = name; }
    }

    /// <summary>A reference to an entry of a string table; it tells its subscribers the entry's text when the locale changes.</summary>
    [Serializable]
    public class LocalizedString
    {
        internal static readonly List<LocalizedString> watched = new List<LocalizedString>();
        public string TableReference { get; set; }
        public string TableEntryReference { get; set; }
        Action<string> changed;
        public event Action<string> StringChanged
        {
            // Adding a handler here never calls it at once; only a later change of SelectedLocale
            // does, unlike the Localization package, which also raises StringChanged the first
            // time a handler is added.
            add { changed += value; if (!watched.Contains(this)) watched.Add(this); }
            remove { changed -= value; }
        }
        public string GetLocalizedString() => Settings.LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference);
        internal void Refresh() => changed?.Invoke(GetLocalizedString());
    }
}

namespace UnityEngine.Localization.Settings
{
    /// <summary>The locales, from Resources/Localization/Locales.json (a list of names).</summary>
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(
            System.IO.File.ReadAllText(System.IO.Path.Combine(Resources.root, "Localization", "Locales.json"))).Select(n => new Locale(n)).ToList();
    }

    /// <summary>String tables, one file a table under Resources/Localization: {locale: {entry: text}}.</summary>
    public class LocalizedStringDatabase
    {
        public string GetLocalizedString(string table, string entry)
        {
            var file = System.IO.Path.Combine(Resources.root, "Localization", table + ".json");
            var texts = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(System.IO.File.ReadAllText(file));
            return texts[LocalizationSettings.SelectedLocale.LocaleName][entry];
        }
    }

    public static class LocalizationSettings
    {
        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();
        /// <summary>
        /// The first listed locale is chosen at start-up, unlike the package, which picks the
        /// starting locale through its startup selectors.
        /// </summary>
        static Locale selected = AvailableLocales.Locales[0];
        public static Locale SelectedLocale
        {
            get => selected;
            set { selected = value; foreach (var s in LocalizedString.watched.ToList()) s.Refresh(); }
        }
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }
}
