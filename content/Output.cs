using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;

namespace ContentBuilder
{
    /// <summary>
    /// Writes compiled assets (.xnb, DesktopGL, HiDef, uncompressed) into the content folder.
    /// </summary>
    class Output
    {
        readonly ContentCompiler compiler = new ContentCompiler();

        /// <summary>
        /// The content folder, ending in a separator.
        /// </summary>
        public readonly string Root;

        public int Count;

        public Output(string root)
        {
            Root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root)) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Root);
        }

        /// <summary>
        /// Writes asset name (which may hold a folder, e.g. "shaders/x").
        /// </summary>
        public void Write(string name, object content)
        {
            string path = Path.Combine(Root, name + ".xnb");
            string folder = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(path))
            {
                // External references (the DrawModel effect) are written relative to the folder.
                compiler.Compile(stream, content, TargetPlatform.DesktopGL, GraphicsProfile.HiDef, false, Root, folder);
            }
            Count++;
        }
    }
}
