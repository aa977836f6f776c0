// Stand-in for Xamarin.FFImageLoading.Forms (not served by any registry here): CachedImage, a view showing an image
// source with an aspect, transformations and a cache duration. Nothing is drawn or downloaded here: the device program
// prints the image by its Source. CachedImageRenderer.Init is the Android head's set-up call.
using System;
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create("Aspect", typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create("Transformations", typeof(List<ITransformation>), typeof(CachedImage), null,
            defaultValueCreator: b => new List<ITransformation>());
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create("CacheDuration", typeof(TimeSpan?), typeof(CachedImage), null);

        public CachedImage()
        {
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        public List<ITransformation> Transformations
        {
            get { return (List<ITransformation>)GetValue(TransformationsProperty); }
            set { SetValue(TransformationsProperty, value); }
        }

        public TimeSpan? CacheDuration
        {
            get { return (TimeSpan?)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        // Nothing to register here: no renderer draws the image.
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
