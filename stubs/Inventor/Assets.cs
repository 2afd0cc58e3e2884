// Stand-in for Inventor's material and appearance assets (Autodesk Inventor interop): assets held by a document
// or by an asset library opened from a DocumentFile of Type=Library, found by name and copied between them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Inventor
{
    /// <summary>
    /// Keeps assets in memory per document or library. Find returns an asset by type and name,
    /// creating it when missing. Load and Write turn Material= and Appearance= lines into assets
    /// and back. Libraries opened by path are cached and hold read-only assets.
    /// </summary>
    public enum AssetTypeEnum { kAssetTypeAppearance, kAssetTypeMaterial }
    public enum AssetValueTypeEnum { kAssetValueTypeArray, kAssetValueTypeBoolean, kAssetValueTypeChoice, kAssetValueTypeColor, kAssetValueTypeFloat, kAssetValueTypeTexture }
    /// <summary>
    /// This enum has no members here, unlike Inventor's, which names the texture types.
    /// </summary>
    public enum TextureTypeEnum { }

    /// <summary>The asset libraries the host has open; it starts with its own, empty one.</summary>
    public partial class AssetLibraries : Items<AssetLibrary>
    {
        private readonly Application app;

        internal AssetLibraries(Application app)
        {
            this.app = app;
            List.Add(new AssetLibrary(app, "Favorites", ""));
        }

        /// <summary>Opens a library file (Type=Library); an open one is returned as it is.</summary>
        public AssetLibrary Open(string Library)
        {
            string file = Path.GetFullPath(Library);
            AssetLibrary lib = List.FirstOrDefault(l => l.FullFileName == file);
            if (lib == null)
            {
                var lines = DocumentFile.Read(file);
                if (lines.FirstOrDefault(l => l[0] == "Type")?[1] != "Library")
                    throw new ArgumentException("Not an asset library: " + file);
                lib = new AssetLibrary(app, Path.GetFileNameWithoutExtension(file), file);
                foreach (var line in lines)
                    lib.Assets.Load(line[0], line.Skip(1).ToArray());
                List.Add(lib);
            }
            return lib;
        }
    }

    public partial class AssetLibrary
    {
        internal readonly Assets Assets;

        internal AssetLibrary(Application app, string name, string file)
        {
            Assets = new Assets(app, true);
            DisplayName = InternalName = name;
            FullFileName = file;
        }

        public string DisplayName { get; }
        public string InternalName { get; }
        public string FullFileName { get; }
        public bool IsReadOnly => true;
        public AssetsEnumerator AppearanceAssets => Assets.OfType(AssetTypeEnum.kAssetTypeAppearance);
        public AssetsEnumerator MaterialAssets => Assets.OfType(AssetTypeEnum.kAssetTypeMaterial);
    }

    /// <summary>The assets of a document or library.</summary>
    public partial class Assets : Items<Asset>
    {
        private readonly Application app;
        private readonly bool readOnly;

        internal Assets(Application app, bool readOnly = false)
        {
            this.app = app;
            this.readOnly = readOnly;
        }

        /// <summary>Every appearance the stand-in makes has the values of the generic appearance.</summary>
        public Asset Add(AssetTypeEnum AssetType, string Template, string Name, string DisplayName)
        {
            // The Template argument is ignored here, whereas in Inventor it names the asset whose
            // values the new one starts from.
            if (List.Any(a => a.AssetType == AssetType && a.Name == Name))
                throw new ArgumentException("Asset exists: " + Name);
            Asset asset = AssetType == AssetTypeEnum.kAssetTypeMaterial ? new MaterialAsset(app, Name, DisplayName, readOnly) : new Asset(app, AssetType, Name, DisplayName, readOnly);
            List.Add(asset);
            return asset;
        }

        internal AssetsEnumerator OfType(AssetTypeEnum type) => new AssetsEnumerator(List.Where(a => a.AssetType == type));

        internal Asset Find(AssetTypeEnum type, string name)
            => List.FirstOrDefault(a => a.AssetType == type && a.Name == name) ?? Add(type, "Generic", name, name);

        /// <summary>Material=name|appearance name; Appearance=name.</summary>
        internal void Load(string key, string[] f)
        {
            if (key == "Appearance")
                Find(AssetTypeEnum.kAssetTypeAppearance, f[0]);
            else if (key == "Material")
                ((MaterialAsset)Find(AssetTypeEnum.kAssetTypeMaterial, f[0])).AppearanceAsset = f.Length > 1 ? Find(AssetTypeEnum.kAssetTypeAppearance, f[1]) : null;
        }

        internal void Write(List<string> lines)
        {
            foreach (var asset in List)
                lines.Add(asset is MaterialAsset m ? "Material=" + m.Name + (m.AppearanceAsset != null ? "|" + m.AppearanceAsset.Name : "") : "Appearance=" + asset.Name);
        }
    }

    /// <summary>Assets of one type, by name or display name (an unknown name throws).</summary>
    public partial class AssetsEnumerator : Items<Asset>
    {
        internal AssetsEnumerator(IEnumerable<Asset> assets) => List.AddRange(assets);
        public Asset this[string Name] => List.First(a => a.Name == Name || a.DisplayName == Name);
    }

    /// <summary>An asset enumerates its values; an appearance holds the generic colour, glossiness and reflectivity.</summary>
    public partial class Asset : Items<AssetValue>
    {
        internal Asset(Application app, AssetTypeEnum type, string name, string displayName, bool readOnly)
        {
            Application = app;
            AssetType = type;
            Name = name;
            DisplayName = displayName;
            IsReadOnly = readOnly;
            if (type == AssetTypeEnum.kAssetTypeAppearance)
                List.AddRange(new AssetValue[] { new ColorAssetValue("generic_diffuse"), new FloatAssetValue("generic_glossiness"),
                    new FloatAssetValue("generic_reflectivity_at_0deg"), new FloatAssetValue("generic_reflectivity_at_90deg") });
        }

        public Application Application { get; }
        public AssetTypeEnum AssetType { get; }
        public string Name { get; }
        public string DisplayName { get; }
        /// <summary>
        /// CategoryName is always empty and HasTexture always false here, where Inventor reports
        /// the asset's category and whether it has a texture.
        /// </summary>
        public string CategoryName => "";
        public bool HasTexture => false;
        public bool IsReadOnly { get; }
        public AssetValue this[string Name] => List.First(v => v.Name == Name);

        /// <summary>Copies the asset with its values (a material with its appearance, copied too unless the document holds one of its name) into a document and returns the copy.</summary>
        public Asset CopyTo(object Target, bool ReplaceExisting = false)
        {
            Assets assets = ((Document)Target).Assets;
            // ReplaceExisting is ignored here. A target that already holds an asset of this name
            // and type makes Add throw, where Inventor replaces that asset when ReplaceExisting is
            // true.
            Asset copy = assets.Add(AssetType, "Generic", Name, DisplayName);
            copy.List.Clear();
            copy.List.AddRange(List.Select(v => v.Copy()));
            if (this is MaterialAsset m && m.AppearanceAsset != null)
                ((MaterialAsset)copy).AppearanceAsset = assets.List.FirstOrDefault(a => a.AssetType == AssetTypeEnum.kAssetTypeAppearance && a.Name == m.AppearanceAsset.Name) ?? m.AppearanceAsset.CopyTo(Target);
            return copy;
        }
    }

    public partial class MaterialAsset : Asset
    {
        internal MaterialAsset(Application app, string name, string displayName, bool readOnly) : base(app, AssetTypeEnum.kAssetTypeMaterial, name, displayName, readOnly) { }
        public Asset AppearanceAsset { get; internal set; }
    }

    public partial class AssetValue
    {
        internal AssetValue(string name, AssetValueTypeEnum type)
        {
            Name = name;
            ValueType = type;
        }

        public string Name { get; }
        public AssetValueTypeEnum ValueType { get; }
        internal virtual AssetValue Copy() => (AssetValue)MemberwiseClone();
    }

    public partial class ColorAssetValue : AssetValue
    {
        internal ColorAssetValue(string name) : base(name, AssetValueTypeEnum.kAssetValueTypeColor) { }
        public Color Value { get; set; } = new Color { Opacity = 1 };
        internal override AssetValue Copy() => new ColorAssetValue(Name) { Value = Value.Copy() };
    }

    public partial class FloatAssetValue : AssetValue
    {
        internal FloatAssetValue(string name) : base(name, AssetValueTypeEnum.kAssetValueTypeFloat) { }
        public double Value { get; set; }
    }

    public partial class BooleanAssetValue : AssetValue
    {
        internal BooleanAssetValue(string name) : base(name, AssetValueTypeEnum.kAssetValueTypeBoolean) { }
        public bool Value { get; set; }
    }

    public partial class TextureAssetValue : AssetValue
    {
        internal TextureAssetValue(string name) : base(name, AssetValueTypeEnum.kAssetValueTypeTexture) { }
        public AssetTexture Value { get; set; }
    }

    public partial class AssetTexture : Items<AssetValue>
    {
        public TextureTypeEnum TextureType { get; set; }
    }
}
