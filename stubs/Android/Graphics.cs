// Stand-in for Mono.Android's graphics and resources: sizes and names, no pixels (a renderer is not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xff000000) | red << 16 | green << 8 | blue);
        public static Color ParseColor(string text) => new Color(unchecked((int)Convert.ToUInt32(text.TrimStart('#').PadLeft(8, 'f'), 16)));
        public static explicit operator int(Color color) => color.argb;
        public override string ToString() => "#" + argb.ToString("x8");
    }

    public class RectF
    {
        /// <summary>
        /// The coordinates are dropped here; Android's RectF keeps left, top, right and bottom.
        /// </summary>
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Shader
    {
        public enum TileMode { Clamp = 0, Repeat = 1, Mirror = 2 }
    }

    public class BitmapShader : Shader
    {
        public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY) { }
    }

    public class Paint
    {
        public bool AntiAlias { get; set; }
        /// <summary>
        /// This returns the shader without keeping it; Android's Paint also stores it for later
        /// drawing.
        /// </summary>
        public Shader SetShader(Shader shader) => shader;
    }

    public class Canvas
    {
        public Canvas(Bitmap bitmap) { }
        /// <summary>
        /// This draws nothing; on Android it paints the rounded rectangle into the canvas's bitmap.
        /// </summary>
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
    }

    /// <summary>A bitmap's size; compressing it writes a blank PNG of that size.</summary>
    public class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            // A zero or negative width or height passes this check here, whereas Android throws
            // for sizes that are not above zero.
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height) throw new ArgumentException("x + width must be <= bitmap.width()");
            return x == 0 && y == 0 && width == source.Width && height == source.Height ? source : new Bitmap(width, height);
        }

        /// <summary>
        /// This only sets the flag; Android also frees the pixel memory.
        /// </summary>
        public void Recycle() { IsRecycled = true; }

        /// <summary>
        /// Format and quality are ignored and the pixels are blank; Android encodes the bitmap's
        /// real pixels in the given format.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            void Chunk(string type, byte[] body)
            {
                var head = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(body.Length));
                var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
                uint crc = 0xffffffff;
                foreach (var b in typed)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
                }
                stream.Write(head.Concat(typed).Concat(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((int)~crc))).ToArray());
            }
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk("IHDR", BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(Width)).Concat(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(Height))).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                for (int row = 0; row < Height; row++) zlib.Write(new byte[1 + Width * 4]);
            Chunk("IDAT", pixels.ToArray());
            Chunk("IEND", new byte[0]);
            return true;
        }

        public class Config
        {
            public static Config Argb8888 { get; } = new Config();
        }

        public class CompressFormat
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal string Name;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Name = color.ToString(); }
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's resources: ids from its Resource class, values and files from its Resources folder.</summary>
    public class Resources
    {
        static readonly Dictionary<string, string> folders = new Dictionary<string, string>
        {
            { "Layout", "layout" }, { "Menu", "menu" }, { "Drawable", "drawable" }, { "Mipmap", "mipmap" }, { "Animation", "anim" }
        };
        readonly string folder;
        readonly Dictionary<int, (string kind, string name)> names = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string, string), int> ids = new Dictionary<(string, string), int>();
        readonly Dictionary<(string, string), XElement> values = new Dictionary<(string, string), XElement>();

        internal Resources(Type resource, string folder)
        {
            this.folder = folder;
            foreach (var kind in resource.GetNestedTypes())
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    names[id] = (kind.Name, field.Name);
                    ids[(kind.Name, field.Name)] = id;
                }
            names[Android.Resource.Id.Home] = ("Id", "home");
            foreach (var file in Directory.GetFiles(Path.Combine(folder, "values"), "*.xml"))
                foreach (var value in XDocument.Load(file).Root.Elements())
                    values[(value.Name.LocalName, (string)value.Attribute("name"))] = value;
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public string GetString(int id) => (string)Value(id, "string");
        public string[] GetStringArray(int id) => Value(id, "string-array").Elements("item").Select(i => Text(i.Value)).ToArray();
        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.ParseColor(Value(id, "color").Value);

        /// <summary>
        /// Drawables that are not colours carry only a name here, whereas Android loads the
        /// drawable itself.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) =>
            names.TryGetValue(id, out var n) && n.kind == "Color" ? new Android.Graphics.Drawables.ColorDrawable(GetColor(id)) : new Android.Graphics.Drawables.Drawable { Name = Name(id) };

        XElement Value(int id, string element) =>
            names.TryGetValue(id, out var n) && values.TryGetValue((element, n.name), out var value) ? value : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));

        /// <summary>The resource's name; a file resource must have its file.</summary>
        internal string Name(int id)
        {
            if (!names.TryGetValue(id, out var n)) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (folders.ContainsKey(n.kind)) File(n.kind, n.name);
            return n.name;
        }

        internal string File(string kind, string name) =>
            Directory.GetFiles(Path.Combine(folder, folders[kind])).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
            ?? throw new NotFoundException("Resource " + folders[kind] + "/" + name + " has no file");

        internal XDocument Xml(int id) => XDocument.Load(File(names[id].kind, Name(id)));

        /// <summary>The id of "@+id/name", "@id/name", "@drawable/name" and the like.</summary>
        internal int Id(string reference)
        {
            var parts = reference.TrimStart('@', '+').Split('/');
            var kind = parts[0] == "anim" ? "Animation" : char.ToUpper(parts[0][0]) + parts[0].Substring(1);
            if (parts[0] == "android:id") return Android.Resource.Id.Home;
            return ids.TryGetValue((kind, parts[1]), out var id) ? id : throw new NotFoundException("No resource " + reference);
        }

        internal string Reference(string reference) => Name(Id(reference));

        /// <summary>A literal text, or the value of "@string/name".</summary>
        internal string Text(string text) => text != null && text.StartsWith("@string/") ? GetString(Id(text)) : text;

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
