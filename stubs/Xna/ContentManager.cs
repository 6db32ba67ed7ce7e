// Stand-in for XNA 3.1 (see README): ContentManager over <exe folder>/<RootDirectory>/<asset>.xml, any letter case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        /// <summary>
        /// XNA throws ArgumentNullException for a null service provider; here null is accepted and
        /// GraphicsDevice then gives null.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; }
        public string RootDirectory { get; set; }

        internal GraphicsDevice GraphicsDevice =>
            (ServiceProvider?.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService)?.GraphicsDevice;

        public virtual T Load<T>(string assetName) => (T)Load(assetName, typeof(T));

        internal object Load(string assetName, Type type)
        {
            lock (loaded)
            {
                // A null asset name fails here with a NullReferenceException from Replace, where
                // XNA's Load throws ArgumentNullException.
                string key = assetName.Replace('\\', '/').ToLowerInvariant();
                if (!loaded.TryGetValue(key, out object asset))
                {
                    string file = ContentPath.Find(Path.Combine(RootDirectory, assetName) + ".xml")
                        ?? throw new ContentLoadException("Content not found: " + Path.Combine(RootDirectory, assetName) + ".xml");
                    loaded[key] = asset = ContentXml.ReadAsset(file, type, this);
                }
                if (!type.IsInstanceOfType(asset))
                    throw new ContentLoadException($"Asset {assetName} is a {asset.GetType().FullName}, not a {type.FullName}.");
                return asset;
            }
        }

        public virtual void Unload()
        {
            // Only the cache is emptied: unlike XNA's Unload, no loaded asset is disposed, and the
            // next Load reads the file again.
            lock (loaded) loaded.Clear();
        }

        public void Dispose() => Unload();
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ContentSerializerAttribute : Attribute
    {
        /// <summary>
        /// Only ElementName is kept. XNA's attribute also has Optional, AllowNull, SharedResource
        /// and CollectionItemName, and the reader here honours none of them.
        /// </summary>
        public string ElementName { get; set; }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    // Relative paths start at the exe's folder; each part matches in any letter case.
    internal static class ContentPath
    {
        public static string Find(string path)
        {
            string dir = Path.IsPathRooted(path) ? Path.GetPathRoot(path) : AppDomain.CurrentDomain.BaseDirectory;
            string[] parts = path.Substring(Path.IsPathRooted(path) ? dir.Length : 0).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length && dir != null; i++)
            {
                bool last = i == parts.Length - 1;
                string exact = Path.Combine(dir, parts[i]);
                if (last ? File.Exists(exact) : Directory.Exists(exact)) dir = exact;
                else dir = (last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
                    .FirstOrDefault(p => string.Equals(Path.GetFileName(p), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            return dir;
        }

        public static string Require(string path) => Find(path) ?? throw new FileNotFoundException("File not found: " + path, path);
    }
}
