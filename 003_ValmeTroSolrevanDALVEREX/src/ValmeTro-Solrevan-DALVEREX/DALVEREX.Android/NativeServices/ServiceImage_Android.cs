using System.IO;
using DALVEREX.Droid.NativeServices;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using VelreTo.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(ServiceImage_Android))]

namespace DALVEREX.Droid.NativeServices
{
    /// <summary>
    /// Draws an icon centred over a background image and returns the result as PNG.
    /// </summary>
    public class ServiceImage_Android : IServiceImage
    {
        public byte[] MergeImages(byte[] imageBack, byte[] imageIcon)
        {
            using (var back = Image.Load<Rgba32>(imageBack))
            using (var icon = Image.Load<Rgba32>(imageIcon))
            using (var output = new MemoryStream())
            {
                var position = new Point((back.Width - icon.Width) / 2, (back.Height - icon.Height) / 2);
                back.Mutate(x => x.DrawImage(icon, position, 1f));
                back.SaveAsPng(output);
                return output.ToArray();
            }
        }
    }
}
